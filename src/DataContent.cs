/*
 * Holds one event's fields and converts them into a SimpleJSON object, with TouchEvent written as
 * a string.
 */
using SimpleJSON;

class DataContent
{
	public string Event;
	public int TouchEvent;
	public string Category;
	public string Label;


    public JSONNode ToJSON()
	{
		return new JSONClass()
		{
			["Event"] = Event,
			["TouchEvent"] = "" + TouchEvent,
			["Category"] = Category,
			["Label"] = Label
		};
	}
}
