/*
 * Queues analytics log entries through APICallHandler and uploads them in batches, one subclass
 * per LogType. Subclasses build a tracker node with CreateTrackerJSONRootNode, add fields to its
 * content node, and pass the JSON string to AddLogAndCheckToSendLogsToServer.
 * CheckAndSendLogsToServer chooses pending entry IDs within the min and max batch sizes from
 * PLLogAnalyticsDetails, marks them InProgress, and sends them as one contentList body. On
 * success, entries are marked SentToServer and cleared, and any overflow batch is sent next; on
 * failure they are set back to NotYetSent. The isSendingLogsToServer flag allows only one upload
 * at a time for each instance.
 */
using System.Collections.Generic;
using SimpleJSON;
using Dallatix;
using UnityEngine;
using Dallatix.Core;

public abstract class PLLogAnalyticsBase<T> : Singleton<T> where T : LogableMonoBahaviour
{
    private const string ContantListParamKey = "contentList";
    private const string UserIdParamKey = "userId";
    private const string ContentParamKey = "content";
    private const string TimestampParamKey = "timestamp";
    private const string LevelIdParamKey = "level_id";
    private const string StageIdParamKey = "stage_id";
    private const string QuestionIdParamKey = "question_id";

    /// <summary>
    /// Guards the reads and status updates on APICallHandler's log store for this instance.
    /// </summary>
    protected object lockObj = new object();
    protected bool isSendingLogsToServer = false;

    void Awake()
    {
        // Resets this log type's InProgress entries when the component wakes, before any new batch
        // is taken.
        lock (lockObj)
        {
            print("Reset Log : PLLogType = " + GetLogType());
            APICallHandler.Instance.ResetInProgressPLLogs(GetLogType());
        }
    }

    protected void AddLogAndCheckToSendLogsToServer(string logString)
    {
        // Each entry is stored as NotYetSent before the batch check, so entries below the minimum
        // batch size wait for later calls.
        APICallHandler.Instance.AddPLLog(GetLogType(), logString, APICallHandler.SendToServerStatus.NotYetSent);
        CheckAndSendLogsToServer();
    }

    public void CheckAndSendLogsToServer(bool isNeedToCheckMinBatch = true)
    {
        // Every return path below clears this flag; a path that left it set would block all later
        // uploads for this instance.
        if (isSendingLogsToServer)
        {
            print("Already sending logs to server. Wait for next time.");
            return;
        }

        PLLogAnalyticsDetails.LogType logType = GetLogType();

        isSendingLogsToServer = true;

        List<int> idList = new List<int>();
        List<string> pLLogContentStrList = new List<string>();
        bool isNeedToSendNextBatch = false;

        lock (lockObj)
        {
            idList = APICallHandler.Instance.GetNotYetSentPLLogIdList(logType);

            if (idList == null || idList.Count == 0)
            {
                isSendingLogsToServer = false;
                return;
            }
            else if (isNeedToCheckMinBatch && idList.Count < PLLogAnalyticsDetails.APIMinBatchSizeDict[logType])
            {
                isSendingLogsToServer = false;
                return;
            }

            // Caps the batch at the first max-size IDs. For example, 45 pending MicroBehaviour
            // entries (max 30) send 30 now, and the follow-up call sends the other 15 because 15
            // reaches the minimum of 10.
            if (idList.Count > PLLogAnalyticsDetails.APIMaxBatchSizeDict[logType])
            {
                idList = idList.GetRange(0, PLLogAnalyticsDetails.APIMaxBatchSizeDict[logType]);
                isNeedToSendNextBatch = true;
            }

            pLLogContentStrList = APICallHandler.Instance.GetPLLogContentJSONStrList(logType, idList);
            // Marking the batch InProgress inside the lock keeps these IDs out of the NotYetSent
            // list that a later call would read.
            APICallHandler.Instance.UpdatePLLogsStatus(logType, idList, APICallHandler.SendToServerStatus.InProgress);
        }

        if (pLLogContentStrList == null || pLLogContentStrList.Count == 0)
        {
            Debug.LogWarning("No matched contents are found.");
            isSendingLogsToServer = false;
            return;
        }

        List<JSONNode> trackerJSONNodeList = new List<JSONNode>();

        foreach (string itemStr in pLLogContentStrList)
        {
            // Each stored string is parsed back into a node so it can be placed into the body's
            // array.
            trackerJSONNodeList.Add(JSONNode.Parse(itemStr));
        }

        System.Action onSuccess = () =>
        {
            print("Succes to sent " + logType.ToString() + " to server.");

            // The captured idList is the capped batch, so only these entries change status.
            APICallHandler.Instance.UpdatePLLogsStatus(logType, idList, APICallHandler.SendToServerStatus.SentToServer);
            APICallHandler.Instance.ClearSentPLLogs(logType);

            print("Succes to clear sent " + logType.ToString() + " logs.");

            isSendingLogsToServer = false;

            // The follow-up keeps the caller's min-batch setting, so a leftover below the minimum
            // stays queued, for example 5 of 35 MicroBehaviour entries.
            if (isNeedToSendNextBatch)
                CheckAndSendLogsToServer(isNeedToCheckMinBatch);
        };

        System.Action onFailure = () =>
        {
            Debug.LogWarning("Fail to sent  " + logType.ToString() + " log to server.");

            // Setting the batch back to NotYetSent makes these entries eligible for the next call;
            // no retry is started here.
            APICallHandler.Instance.UpdatePLLogsStatus(logType, idList, APICallHandler.SendToServerStatus.NotYetSent);

            Debug.LogWarning("Rolled back the " + logType.ToString() + " logs to \"NotYetSent\"");

            isSendingLogsToServer = false;
        };

        SendLogsToServer(trackerJSONNodeList, onSuccess, onFailure);
    }

    private void SendLogsToServer(List<JSONNode> trackerJSONNodeList, System.Action onSuccess, System.Action onFailure)
    {
        string bodyString = ConstructAPIBody(trackerJSONNodeList);

        // An empty body is reported through onFailure, which sets the batch back to NotYetSent.
        if (bodyString == null || bodyString == "")
        {
            Debug.LogWarning("Empty body string. Return fail.");

            if (onFailure != null)
                onFailure();

            return;
        }

        System.Action<ServerResponse> onSuccessResponse = (ServerResponse serverResponse) =>
        {
            if (serverResponse.serverResponseCode != null)
            {
                JSONNode responseJSONNode = null;
                try
                {
                    responseJSONNode = JSON.Parse(serverResponse.serverResponseCode);
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("Fail to parse response : " + e.Message);
                }

                // The send counts as a success only if the response text is present, parses as
                // JSON, and has a true "success" field; anything else calls onFailure.
                if (responseJSONNode != null && responseJSONNode["success"].AsBool)
                {
                    print("API success.");

                    if (onSuccess != null)
                        onSuccess();
                }
                else
                {
                    print("API failed. serverResponse.serverResponseCode = " + serverResponse.serverResponseCode);

                    if (onFailure != null)
                        onFailure();
                }
            }
            else
            {
                print("API failed. serverResponse.serverResponseCode == null");

                if (onFailure != null)
                    onFailure();
            }
        };

        System.Action<ErrorResponse> onErrorResponse = (ErrorResponse errorResponse) =>
        {
            print("Server error : " + errorResponse.message);

            if (onFailure != null)
                onFailure();
        };

        print(bodyString);

        // The log type is passed along to APICallHandler.PostPLLog with the body and both
        // callbacks.
        APICallHandler.Instance.PostPLLog(GetLogType(), bodyString, onSuccessResponse, onErrorResponse);
    }

    private string ConstructAPIBody(List<JSONNode> trackerJSONNodeList)
    {
        if (trackerJSONNodeList == null || trackerJSONNodeList.Count == 0)
        {
            return "";
        }

        JSONNode bodyJSONNode = new JSONClass();
        for (int i = 0; i < trackerJSONNodeList.Count; i++)
        {
            // Produces {"contentList":[...]} with the nodes in list order; SimpleJSON creates the
            // array on the first indexed set.
            bodyJSONNode[ContantListParamKey][i] = trackerJSONNodeList[i];
        }

        return bodyJSONNode.ToString();
    }

    protected JSONNode CreateTrackerJSONRootNode(bool isNeedInGameDetailsLog)
    {
        // Shape: {"userId":n,"content":{"timestamp":"ms", ...}}; the optional fields go inside
        // content, not at the root.
        JSONNode trackerJSONRootNode = new JSONClass();
        trackerJSONRootNode[UserIdParamKey].AsInt = AccountManager.Instance.UserId;

        JSONNode contentJSONNode = new JSONClass();
        AddCurrentTimestampToNode(contentJSONNode);

        if (isNeedInGameDetailsLog)
        {
            // The server's level_id, stage_id and question_id take ChosenLevelId, ChosenChapterId
            // and ChosenStageId in that order.
            AddLevelIdToNode(contentJSONNode, AccountManager.Instance.ChosenLevelId);
            AddStageIdToNode(contentJSONNode, AccountManager.Instance.ChosenChapterId);
            AddQuestionIdToNode(contentJSONNode, AccountManager.Instance.ChosenStageId); // I didnt change the variable name (ChosenStageId->ChosenQuestionId) because the server use question_id to store stage_id
        }

        trackerJSONRootNode.Add(ContentParamKey, contentJSONNode);

        return trackerJSONRootNode;
    }

    protected void AddCurrentTimestampToNode(JSONNode jsonNode)
    {
        // The millisecond timestamp from GameUtil, based on local DateTime.Now, is stored as a
        // string.
        jsonNode[TimestampParamKey] = GameUtil.ConvertDateTimeToTimestampMillisecondLong(System.DateTime.Now).ToString();
    }

    protected void AddLevelIdToNode(JSONNode jsonNode, int levelId)
    {
        jsonNode[LevelIdParamKey].AsInt = levelId;
    }

    protected void AddStageIdToNode(JSONNode jsonNode, int stageId)
    {
        jsonNode[StageIdParamKey].AsInt = stageId;
    }

    protected void AddQuestionIdToNode(JSONNode jsonNode, int questionId)
    {
        jsonNode[QuestionIdParamKey].AsInt = questionId;
    }

    protected JSONNode GetContentNodeFromRootNode(JSONNode rootNode)
    {
        // Returns the content node stored in the root, so fields that subclasses add to it appear
        // in the serialized root.
        return rootNode[ContentParamKey];
    }

    protected abstract PLLogAnalyticsDetails.LogType GetLogType();
}
