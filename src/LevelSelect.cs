/*
 * Shows one level's number and name in a level-selection list and, when the level is chosen, logs
 * the choice and tells LearningCenterLevelManager to load that level's stages. SetLevelDetail
 * supplies the data, OnEnable subscribes to language changes once and refreshes the labels, and
 * OnDestroy removes the subscription.
 */
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    int levelOrder;
    public Text levelNumber;
    public Text levelName;
    public GameObject separator;
    LCLevelDetails levelDetails;
    LearningCenterLevelManager learningCenterLevelManager;
    /// <summary>
    /// Stops OnLangChanged from being subscribed more than once across repeated enables.
    /// </summary>
    private bool isAddedLangChangeEvent;

    // Guest Level
    private const string ChooseLevelTrackerString_User 
        = "choose_FullVersion_level{1}";
    /// <summary>
    /// Templates for the analytics command; the level order string is passed to CPStringReplace as
    /// the only replacement value.
    /// </summary>
    private const string ChooseLevelTrackerString_Guest
        = "choose_FullVersionGuest_level{1}";
    private const string ChooseLevelTrackerCategoryString_User
        = "Full Version";
    private const string ChooseLevelTrackerCategoryString_Guest
        = "Full Version Guest";

    /// <summary>
    /// Only stores the data; the labels are refreshed by OnLangChanged, which runs on enable and on
    /// each language change.
    /// </summary>
    public void SetLevelDetail(int levelOrder, bool isShowSeparator, LCLevelDetails levelDetails)
    {
        this.levelDetails = levelDetails;
        this.levelOrder = levelOrder;
        separator.SetActive(isShowSeparator);
    }
    
    private void OnEnable()
    {
        if (!isAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            isAddedLangChangeEvent = true;
        }
        // Reads levelDetails, so SetLevelDetail needs to have run before the object is enabled.
        OnLangChanged();
    }

    public void ChooseLevel()
    {
        string command = "";
        string category = "";
        // Only the Full Version program produces a tracking command; for other types the command
        // stays empty and nothing is logged.
        if (Singleton<AccountManager>.Instance.LCSelectedProgramType
            == LCEnum.ProgramType.FullVersion)
        {
            if (!Singleton<AccountManager>.Instance.GetHasToken() 
                || Singleton<AccountManager>.Instance.IsGuestAccount == 1)
            {
                command = Dallatix.Core.GameUtil.CPStringReplace(
                    ChooseLevelTrackerString_Guest,
                    new string[]{levelOrder.ToString()});
                category = ChooseLevelTrackerCategoryString_Guest;
            }
            else
            {
                command = Dallatix.Core.GameUtil.CPStringReplace(
                    ChooseLevelTrackerString_User,
                    new string[]{levelOrder.ToString()});
                category = ChooseLevelTrackerCategoryString_User;
            }
        }

        if (!string.IsNullOrEmpty(command))
        {
            Singleton<PLLogManager>.instance.logEvent(
                "Button", 
                PLLog.TouchEventType.TouchEventTypeTouchUp, 
                category, command);
        }

        if (learningCenterLevelManager == null)
        {
            // Looked up on the first choice and cached for later ones.
            learningCenterLevelManager = FindObjectOfType<LearningCenterLevelManager>();
        }

        // show current level without game plan
        if (Singleton<AccountManager>.instance.ChosenLevelId == levelDetails.id)
        {
            // Choosing the level that is already chosen only closes the selection and skips
            // reloading stages.
            learningCenterLevelManager.OnClickCloseLevelSelection();
            return;
        }

        // The new id is stored before the stage request is issued.
        Singleton<AccountManager>.instance.ChosenLevelId = levelDetails.id;
        learningCenterLevelManager.GetStageList_LC(true, levelDetails.id, levelOrder.ToString(), false);
        learningCenterLevelManager.UpdateLevelFrameDetail(levelOrder, levelDetails);
    }

    private void OnDestroy()
    {
        if (isAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }   
    }

    private void OnLangChanged()
    {
        levelNumber.text = "Lv " + levelOrder;

        // A null value for the current language falls back to the root language for both the text
        // and the font.
        string levelNameStr = levelDetails.levelName.GetCurrentLangValue();
        string[] splittedLevelName;

        if (levelNameStr != null)
        {
            levelName.font = Singleton<LanguageManager>.instance.GetFont();
            splittedLevelName = levelNameStr.Split(new string[] { "-" }, System.StringSplitOptions.None);
        }
        else
        {
            levelName.font = Singleton<LanguageManager>.instance.GetFont(GameSetting.GetRootLanguage());
            splittedLevelName = levelDetails.levelName.GetValue(GameSetting.GetRootLanguage()).Split(new string[] { "-" }, System.StringSplitOptions.None);
        }

        // Shows only the part after the last dash, trimmed; for example, "Level 3 - Shapes" shows
        // "Shapes", and a name with no dash is shown whole.
        levelName.text = splittedLevelName[splittedLevelName.Length - 1].Trim();
    }
}
