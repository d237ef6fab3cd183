/*
 * Supplies the key names and action strings that CodingAnalyticsManager writes into a log's
 * content node. "action" gets the text of a GeneralActionType, and "action_text" gets a fixed
 * label or one numbered by popup.
 */
using System.Collections.Generic;
using SimpleJSON;
using Dallatix.Core;

public class CodingAnalyticsAPINotation {

    public const string ActionParamKey = "action";
    public const string ActionTextParamKey = "action_text";

    private static Dictionary<CodingAnalyticsEnum.GeneralActionType, string> GeneralActionTypeStrDict = new Dictionary<CodingAnalyticsEnum.GeneralActionType, string>() {
        { CodingAnalyticsEnum.GeneralActionType.Default, "Default" },
        { CodingAnalyticsEnum.GeneralActionType.Click, "Click" }
    };

    #region ActionText
    public const string ClickGetFullVersionBtnActionText = "visit_CGApp_GetFullVersion";

    private const string SelectGetFullVersionUpsellPopupActionText = "visit_CGApp_GetFullVersionPopup{1}";
    /// <summary>
    /// Hands the template and the popup number as text to GameUtil.CPStringReplace and returns its
    /// result, so each popup gets its own action text.
    /// </summary>
    public static string GetSelectGetFullVersionUpsellPopupActionText(int popupNo) {
        string actionText = GameUtil.CPStringReplace(SelectGetFullVersionUpsellPopupActionText, popupNo.ToString());
        return actionText;
    }
    #endregion

    #region GetMethod
    /// <summary>
    /// Looks up the mapped name and falls back to the enum's ToString, so Click gives "Click" and
    /// an unmapped value cast from 5 gives "5".
    /// </summary>
    public static string GetGeneralActionTypeStr(CodingAnalyticsEnum.GeneralActionType actionType) {
        if (GeneralActionTypeStrDict.ContainsKey(actionType))
            return GeneralActionTypeStrDict[actionType];
        else
            return actionType.ToString();
    }
    #endregion
}
