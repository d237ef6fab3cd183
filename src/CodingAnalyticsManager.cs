/*
 * Records coding-analytics events as JSON logs through the PLLogAnalyticsBase machinery. Each
 * public Add...Log method passes a LogType and its extra arguments to AddLog. AddLog builds a root
 * node and takes its content node, lets ConstructContentNodeDetails fill in "action" and
 * "action_text" for that LogType, and hands the serialized root to
 * AddLogAndCheckToSendLogsToServer. Nothing is built when GameConfig.AnalyticsType is None.
 */
using UnityEngine;
using SimpleJSON;

public class CodingAnalyticsManager : PLLogAnalyticsBase<CodingAnalyticsManager> {
    #region enum
    public enum LogType {
        ClickGetFullVersionBtn,
        SelectGetFullVersionUpsellPopup
    }
    #endregion

    #region override virtual method
    protected override PLLogAnalyticsDetails.LogType GetLogType() {
        return PLLogAnalyticsDetails.LogType.CodingAnalytics;
    }
    #endregion


    #region paublic method
    public void AddClickGetFullVersionBtnLog() {
        AddLog(CodingAnalyticsManager.LogType.ClickGetFullVersionBtn);
    }

    /// <summary>
    /// The argument order here is the order ConstructContentNodeDetails reads back:
    /// additionalInfo[0] as the bool and additionalInfo[1] as the int.
    /// </summary>
    public void AddSelectGetFullVersionUpsellPopupLog(bool isManuallySelect, int popupNo) {
        AddLog(CodingAnalyticsManager.LogType.SelectGetFullVersionUpsellPopup, isManuallySelect, popupNo);
    }
    #endregion

    #region private method
    /// <summary>
    /// Use to construct the requestJson content node details
    /// </summary>
    private void ConstructContentNodeDetails(JSONNode jsonNode, CodingAnalyticsManager.LogType logType, params System.Object[] additionalInfo) {
        switch (logType) {
            case CodingAnalyticsManager.LogType.ClickGetFullVersionBtn:
                ConstructClickGetFullVersionBtnNodeDetails(jsonNode);
                break;
            case CodingAnalyticsManager.LogType.SelectGetFullVersionUpsellPopup:
                // Unboxes by position, so an element of the wrong type throws InvalidCastException
                // and a shorter array throws IndexOutOfRangeException. A LogType with no case here
                // leaves the content node untouched.
                ConstructSelectGetFullVersionUpsellPopupNodeDetails(jsonNode, (bool)additionalInfo[0], (int)additionalInfo[1]);
                break;
        }
    }

    private void ConstructClickGetFullVersionBtnNodeDetails(JSONNode contentNode) {
        AddActionToNode(contentNode, CodingAnalyticsEnum.GeneralActionType.Click);
        AddActionTextToNode(contentNode, CodingAnalyticsAPINotation.ClickGetFullVersionBtnActionText);
    }

    private void ConstructSelectGetFullVersionUpsellPopupNodeDetails(JSONNode contentNode, bool isManuallySelect, int popupNo) {
        // A manual selection is logged as a Click and an automatic one as Default, so the same
        // popup number can show up under either action.
        if (isManuallySelect)
            AddActionToNode(contentNode, CodingAnalyticsEnum.GeneralActionType.Click);
        else
            AddActionToNode(contentNode, CodingAnalyticsEnum.GeneralActionType.Default);
        AddActionTextToNode(contentNode, CodingAnalyticsAPINotation.GetSelectGetFullVersionUpsellPopupActionText(popupNo));
    }

    #region add specific json element to node
    private void AddActionToNode(JSONNode jsonNode, CodingAnalyticsEnum.GeneralActionType actionType) {
        jsonNode[CodingAnalyticsAPINotation.ActionParamKey] = CodingAnalyticsAPINotation.GetGeneralActionTypeStr(actionType);
    }

    private void AddActionTextToNode(JSONNode jsonNode, string actionText) {
        jsonNode[CodingAnalyticsAPINotation.ActionTextParamKey] = actionText;
    }
    #endregion

    /// <summary>
    /// Returns before any JSON is built when analytics are off, so no log is queued or sent.
    /// </summary>
    private void AddLog(LogType logType, params System.Object[] additionalInfo) {
        if (GameConfig.AnalyticsType == GameConfigEnum.AnalyticsType.None)
            return;

        //create JSON node and encapsulate request json within root node
        JSONNode jsonRootNode = CreateTrackerJSONRootNode(false);

        //get content node from root node
        JSONNode contentNode = GetContentNodeFromRootNode(jsonRootNode);

        //construct request content json details
        ConstructContentNodeDetails(contentNode, logType, additionalInfo);

        AddLogAndCheckToSendLogsToServer(jsonRootNode.ToString());
    }
    #endregion
}
