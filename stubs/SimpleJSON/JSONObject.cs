// Stand-in for the Unity "JSONObject" library's JSONObject class (global namespace), as src calls it:
// new JSONObject(text), Count, [int] and ToString(). It reads and writes JSON through the SimpleJSON
// stand-in next to it. As in that library: text that does not parse gives a null-type object, a
// non-container has Count -1, [int] out of range gives null (on an object, [int] is the i-th field's
// value), and ToString() prints compact JSON (a null stays null).
// The conversions to and from SimpleJSON's nodes let DownloadAssetManagerBase.cs:95-98 (where this
// global type hides SimpleJSON's object type) take `detailsNode.AsObject` as a JSONObject and pass it
// on as a JSONNode.
using System;
using SimpleJSON;

public class JSONObject
{
    private readonly JSONNode node;

    public JSONObject(string str)
    {
        try
        {
            node = JSONNode.Parse(str);
        }
        catch (FormatException)
        {
            node = null;
        }
    }

    private JSONObject(JSONNode node, bool wrap)
    {
        this.node = node;
    }

    public int Count
    {
        get { return node is JSONArray || node is JSONClass ? node.Count : -1; }
    }

    public JSONObject this[int index]
    {
        get { return index >= 0 && index < Count ? new JSONObject(node[index], true) : null; }
    }

    public override string ToString()
    {
        return node is null ? "null" : node.ToJSON(true);
    }

    public static implicit operator JSONObject(JSONClass obj)
    {
        return obj is null ? null : new JSONObject(obj, true);
    }

    public static implicit operator JSONNode(JSONObject obj)
    {
        return obj is null ? null : obj.node;
    }
}
