/*
 * Holds the identifiers, batch size and server URL that PLLog writes into each row and uses for
 * its uploads. Commit overwrites all six fields at once.
 */
using UnityEngine;

public class PLLoggerSetting {

	public string AppID;
	public string AppVer;
	public string DevID;
	public string UserID;
	public int UploadRecordFrequency;
	public string ServerURL;

	public void Commit(string appID, string AppVer, string devID, string userID, int frequency, string url) {
		this.AppID = appID;
		this.AppVer = AppVer;
		this.DevID = devID;
		this.UserID = userID;
		this.UploadRecordFrequency = frequency;
		this.ServerURL = url;
	}
}
