/*
 * Stores touch events as rows of a local SQLite table and uploads them to a server in batches.
 * initWithUserInfo must run first, because until it sets plLogSetting, logEvent and
 * CheckContentCountAndUpload return at once. Each logEvent inserts one row and then checks whether
 * the oldest UploadRecordFrequency rows are all present. If so, UploadContent posts them as one
 * JSON batch, and on success DeleteContent removes that many rows. The isUploading flag allows
 * only one post at a time.
 */
using System.Collections.Generic;
using System.Data;
using SimpleJSON;
using UnityEngine;

public class PLLog : Singleton<PLLog> {
	public enum TouchEventType : int {
		TouchEventTypeTouchUp,
		TouchEventTypeTouchDown,
		TouchEventTypeDragBegin,
		TouchEventTypeDragEnd,
		TouchEventTypeUnknown,
	}

	/// <summary>
	/// Indexed by the int value of a TouchEventType, so its entries must stay in the enum's order
	/// and count.
	/// </summary>
	public static string[] TouchEventTypeString = new string[]{
		"TouchEventTypeTouchUp",
		"TouchEventTypeTouchDown",
		"TouchEventTypeDragBegin",
		"TouchEventTypeDragEnd",
		"TouchEventTypeUnknown",
	};

	/// <summary>
	/// Names of the UI elements that an event comes from, passed as the event string.
	/// </summary>
	public static class Element {
		public const string Button = "Button";
	}

	/// <summary>
	/// Passed as the upload frequency of initWithUserInfo: a forced session sends every event at
	/// once, a graceful one waits for a batch of 10.
	/// </summary>
	public enum SessionClosingMode : int {
		SessionClosingModeForced = 1,
		SessionClosingModeGraceful = 10,
	}

	PLLoggerSetting plLogSetting = null;
	SqliteDatabase sqlDB = null;
	private NetworkManager networkManager;
	private bool isUploading = false;

	// Use this for initialization
	void Awake () {

		// Runs the setup only once, because the network component and the database handle are
		// created together while networkManager is still null.
		if (networkManager == null) {
			networkManager = gameObject.AddComponent(typeof(NetworkManager)) as NetworkManager;

			sqlDB = new SqliteDatabase ("PLLog.db");
		}

	}

	void LinkToDataBase() {
	}

	protected PLLog () {
		LinkToDataBase ();
	}

	public SqliteDatabase GetPLLogDB () {
		return sqlDB;
	}

	public string GetPLLogVersionNumber() {
		return "0.0.1";
	}


#region External control

	public void ForceUploadAllRecord() {
	}

	public void logEvent (string Event , TouchEventType touchEvent , string category , string label) {

		if (plLogSetting == null) return;

		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
		// Seconds elapsed since epochStart, with the fraction dropped by the cast.
		ulong timestamp = (ulong) (System.DateTime.UtcNow - epochStart).TotalSeconds;

		// String values go through EscapeJsonValue so quotes and backslashes keep the data column
		// valid JSON.
		string data = "{\"Event\" : \""+EscapeJsonValue (Event) + "\", \"TouchEvent\" : \""+(int)touchEvent+"\", \"Category\" : \""+EscapeJsonValue (category)+"\", \"Label\" : \""+EscapeJsonValue (label)+"\"}";
		// EscapeSqlValue doubles single quotes so each value stays inside its quoted literal, and
		// a null value concatenates as empty text.
		string insertExeCmd = "INSERT INTO DB_Logger (app_id ,app_ver,created_at,data,dev_id,user_id) VALUES ('" 
			+ EscapeSqlValue (plLogSetting.AppID) +"' , '" 
			+ EscapeSqlValue (plLogSetting.AppVer) +"', '" 
			+ timestamp +"', '" 
			+ EscapeSqlValue (data) + "', '" 
			+ EscapeSqlValue (plLogSetting.DevID) +"', '" 
			+ EscapeSqlValue (plLogSetting.UserID) +"')";

		sqlDB.ExecuteNonQuery(insertExeCmd);

		CheckContentCountAndUpload ();
	}

#endregion

	static string EscapeSqlValue (string value) {
		return value == null ? null : value.Replace ("'", "''");
	}

	static string EscapeJsonValue (string value) {
		// Escapes backslashes and double quotes for a JSON string literal; null stays null.
		return value == null ? null : value.Replace ("\\", "\\\\").Replace ("\"", "\\\"");
	}

	void CheckContentCountAndUpload () {
		if (plLogSetting == null)
			return;

		// Reads at most UploadRecordFrequency of the oldest rows. With a frequency of 10, nine
		// stored rows cause no upload and the tenth triggers one.
		string queryExeCmd = "SELECT * FROM DB_LOGGER ORDER BY ROWID ASC LIMIT "+plLogSetting.UploadRecordFrequency;

		DataTable table = sqlDB.ExecuteQuery (queryExeCmd);
		Debug.Log ("CheckContentCountAndUpload");
		if (table.Rows.Count >= plLogSetting.UploadRecordFrequency) {
			UploadContent (table.Rows);
		}
	}

	void UploadContent (List<DataRow> rows) {
		// When a post is already in flight this batch is skipped, and its rows stay in the table
		// to be picked up by a later check.
		if (isUploading) 
			return;
		
		JSONNode JSONobj = new JSONClass ();
		JSONArray JSONbatch = new JSONArray ();


		foreach(DataRow row in rows){
			JSONNode batchobj = new JSONClass ();
			JSONNode body = new JSONClass ();

			body.Add("app_id", ""+row["app_id"]);
			body.Add("app_ver", ""+row["app_ver"]);
			body.Add("created_at", ""+row["created_at"]);
			// The stored data text is parsed into a DataContent and re-serialized with its ToJSON.
			body.Add("data", JsonUtility.FromJson<DataContent> (""+row["data"]).ToJSON());
			body.Add("dev_id", ""+row["dev_id"]);
			body.Add("user_id", ""+row["user_id"]);
			body.Add("os_id", ""+row["Editor"]);
			body.Add("os_ver", SystemInfo.operatingSystem);
			batchobj.Add ("body", body);
			JSONbatch.Add (batchobj);
		}

		JSONobj.Add("batch", JSONbatch );
		Debug.Log (JSONobj.ToString());

		isUploading = true;
		networkManager.PostRequest (GameDataConstant.ManagerType.Unknown,
			plLogSetting.ServerURL,
			JSONobj.ToString (),
			null,
			(ServerResponse serverResponse) => {
				Debug.Log("serverRe:::::"+serverResponse.serverResponseCode);
				Debug.Log("DeleteContent");
				// delete uploaded data in database
				DeleteContent();
				isUploading = false;
			}, (ErrorResponse ErrorResponse) => {
				Debug.Log("error on upload content");
				isUploading = false;
			}, true);
	}

	void DeleteContent(){
		// Deletes up to UploadRecordFrequency rows chosen by the subquery, the same count that was
		// read for the batch.
		string deleteExeCmd = "DELETE FROM DB_LOGGER WHERE ROWID IN (SELECT ROWID FROM DB_LOGGER LIMIT "+plLogSetting.UploadRecordFrequency+");";

		sqlDB.ExecuteNonQuery (deleteExeCmd);
	}

	public void initWithUserInfo(string appID, string appVer, string devID, string userID, int frequency , string url) {
		Debug.Log ("initWithUserInfo");
		plLogSetting = new PLLoggerSetting ();
		plLogSetting.Commit (appID, appVer, devID, userID, frequency, url);
	}







}
