/*
 * Holds the data of a network response. ErrorResponse carries the status, headers and message of a
 * failed call. ServerResponse stores the raw body and the fields parsed from its JSON.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using Dallatix;

public class ErrorResponse
{
    public bool result;
    public string message;
    public string type;
    public int statusCode;
    public Dictionary<string, List<string>> headers;

}


public class ServerResponse
{
    public string serverResponseCode;
    public Dictionary<string, List<string>> headers;
    public int statusCode;

    //json data
	public JSONArray error;
    public JSONArray messages;
    public JSONArray result;

	public object result_info;
	public bool success;

	/// <summary>
	/// Parses with SimpleJSON. Any exception is swallowed, so fields after the failing step keep
	/// their earlier values.
	/// </summary>
	public void setServerResponse(string jsonString)
	{
		Debug.Log("jsonString:"+jsonString);

        JSONNode root = null;

		try
		{
            root = JSON.Parse(jsonString);
			// The raw JSON text is kept in serverResponseCode, which NetworkManager logs.
			this.serverResponseCode = jsonString;
            this.error = root["errors"].AsArray;
			this.messages = root["messages"].AsArray;
			this.result_info = root["result_info"];
			this.success = root["success"].AsBool;
			this.result = root["result"].AsArray;

		}
		catch (Exception)
		{
            
		}
        
	}
}
