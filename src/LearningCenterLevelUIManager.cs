/*
 * Drives the learning-center level screen's UI from the selected program type and from calls made
 * by other screen code. InitUI stores the type, sets the level-selection, explorer title and
 * full-version panels for that type, subscribes once to the language-change event and fills all
 * localized texts right away; OnDestroy removes that subscription. OnLangChanged and
 * SetTrialRemainingTime pass Text-to-key maps, with optional format arguments, to the language
 * manager, so running them again after a language switch rewrites every managed label. The
 * remaining public methods each toggle one element: certificate buttons, chapter arrows, the
 * collaboration panel, the explorer welcome popup or the coding-party enroll button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

//The LearningCenterLevelUIManager class is a comprehensive UI management system for a learning center application. 
//It controls the user interface elements based on the selected program type (FullVersion, Explorer, HourOfCode, CodingParty). 
//The class manages various UI panels, buttons, certificates, and text elements, with support for localization changes. 
//It handles user name display, program-specific welcome messages, collaboration features, and certificate management. 
//The manager ensures proper UI state management and provides methods for showing/hiding elements, updating text content, and handling user interactions across different learning programs.
public class LearningCenterLevelUIManager : MonoBehaviour {

    public GameObject levelSelectionPanel;
    public GameObject explorerProgramTitlePanel;
    public GameObject missionPanelPrefab_Single;
    public GameObject missionPanelPrefab_Collaboration;
    public GameObject collaborationPanel;
    public GameObject chapterArrows;
    public GameObject fullVersionLearnMorePanel;
    public GameObject hocCertBtnObject;
    public GameObject hocCertBtnObjectLight;
    public GameObject hocCertBtnTextObject;
    public Image hocCertBtnImage;
    public Sprite hocCertBtnSprite_Locked;
    public Sprite hocCertBtnSprite_Unlocked;
    public GameObject cpCertBtnObject;
    public GameObject cpCertBtnObjectLight;
    public GameObject cpCertBtnTextObject;
    public Image cpCertBtnImage;
    public Sprite cpCertBtnSprite_Locked;
    public Sprite cpCertBtnSprite_Unlocked;
    public GameObject InAppReportButton;
    public Image backgroundAuraImg;
    public Color[] backgroundAuraColorsDrawer;

    [Space(5)]
    public GameObject userDetailPanel;
    public Text userDisplayNameText;
    public RollingTextController userDisplayNameRollingText;

    [Header("Localization")]
    public Text explorerProgramTitleText;
    public Text explorerProgramRemainingTimeText;
    public Text startCollaborationTitleText;
    public Text startCollaborationDescriptionText;
    public Text fullVersionLearnMoreBtnText;
    public Text hocGetCertBtnText;
    public Text cannotGetHoCCertPanelTitleText;
    public Text cannotGetHoCCertPanelContentText;
    public Text canGetHoCCertPanelTitleText;
    public Text canGetHoCCertPanelContentText;
    public Text canGetHoCCertPanelBtnText;

    [Header("Explorer Program welcome message")]
    public GameObject explorerProgramWelcomeMessageObject;
    public Text explorerProgramWelcomeTitleText;
    public Text explorerProgramWelcomeMessageText;
    public Text explorerProgramWelcomeStartBtnText;
    public Text explorerProgramWelcomeLearnMoreBtnText;
    public Text explorerProgramWelcomeClassMindURLText;

    [Header("Coding Party")]
    public GameObject enrollCodingPartyPanel;
    public InputField schoolNameField;
    public InputField studentNameField;
    public CustomBtnBase enrollCodingPartyBtn;

    bool hasAddedLangChangeEvent = false;
    LCEnum.ProgramType programType;

    #region Initialization

    /// <summary>
    /// Records the program type, sets panel visibility for that type and runs the first
    /// localization pass. Calling it again adds no second language handler, because the
    /// subscription is guarded by hasAddedLangChangeEvent. An unknown type only logs a warning and
    /// leaves the three main panels in their current state.
    /// </summary>
    public void InitUI(LCEnum.ProgramType programType, bool isShowGetFullVersionPanel, bool isShowInAppReportBtn, bool isShowCollabClassroomUI)
    {
        this.programType = programType;

        switch (programType)
        {
            case LCEnum.ProgramType.FullVersion:
                levelSelectionPanel.SetActive(true);
                explorerProgramTitlePanel.SetActive(false);
                fullVersionLearnMorePanel.SetActive(isShowGetFullVersionPanel);

                // The user detail panel is touched only when the collaborative classroom UI is
                // requested; otherwise it keeps whatever active state the scene gave it. The name
                // comes from the collaborative student stored in GameDataCtx, and the rolling text
                // effect is reset after the name changes.
                if (isShowCollabClassroomUI)
                {
                    userDetailPanel.SetActive(isShowCollabClassroomUI);
                    userDisplayNameText.text = GameDataCtx.selectedCollaborativeStudent.name;
                    userDisplayNameRollingText.ResetRollingEffect();
                }
                break;
            case LCEnum.ProgramType.Explorer:
                levelSelectionPanel.SetActive(false);
                DateTime explorerProgramExpiryDateTime = Singleton<AccountManager>.Instance.GetExplorerProgramExpiryDateTime();
                // Days left until the explorer program expires, measured against the local clock.
                // The title panel shows only at or under the 1095-day threshold that
                // SetTrialRemainingTime also uses. An expiry 10 days ahead gives about 10 and
                // shows the panel; an expiry already past gives a negative value and shows it too.
                double totalDays = (explorerProgramExpiryDateTime - DateTime.Now).TotalDays;
                explorerProgramTitlePanel.SetActive(totalDays <= 1095);
                fullVersionLearnMorePanel.SetActive(isShowGetFullVersionPanel);
                break;
            case LCEnum.ProgramType.HourOfCode:
                levelSelectionPanel.SetActive(false);
                explorerProgramTitlePanel.SetActive(false);
                fullVersionLearnMorePanel.SetActive(false);
                break;
            case LCEnum.ProgramType.CodingParty:
                levelSelectionPanel.SetActive(false);
                explorerProgramTitlePanel.SetActive(false);
                fullVersionLearnMorePanel.SetActive(false);
                break;
            default:
                Debug.LogWarning("program type UI initialization has not been defined. ProgramType : " + programType.ToString());
                break;
        }
        
        // Subscribes only once per instance, so repeated InitUI calls don't make OnLangChanged run
        // several times for each language switch.
        if (hasAddedLangChangeEvent == false)
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            hasAddedLangChangeEvent = true;
        }
        // Fills every localized label now, because the event fires only on later language changes.
        OnLangChanged();
        InAppReportButton.SetActive(isShowInAppReportBtn);
        // The enroll button starts disabled on each InitUI and stays that way until
        // SetEnrollCodingPartyBtnInteractable(true) is called.
        SetEnrollCodingPartyBtnInteractable(false);
    }

    /// <summary>
    /// Unsubscribes from the static language event so it no longer holds this destroyed manager;
    /// skipped when InitUI never ran and nothing was added.
    /// </summary>
    void OnDestroy()
    {
        if (hasAddedLangChangeEvent == true)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }
    #endregion

    /// <summary>
    /// colorIndex must lie inside backgroundAuraColorsDrawer, otherwise the array access throws
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetBackgroundAuraColor(int colorIndex)
    {
        backgroundAuraImg.color = backgroundAuraColorsDrawer[colorIndex];
    }

    #region Certificate buttons

    /// <summary>
    /// When isActive is true, canGetCert chooses between two states: the unlocked sprite with the
    /// light and text children shown, or the locked sprite with both hidden. When isActive is
    /// false, only the button root is hidden, and its children and sprite keep their last state.
    /// </summary>
    public void SetHOCCertBtnActive(bool isActive, bool canGetCert = false)
    {
        if (isActive)
        {
            hocCertBtnObjectLight.SetActive(canGetCert);
            hocCertBtnTextObject.SetActive(canGetCert);

            if (canGetCert)
                hocCertBtnImage.sprite = hocCertBtnSprite_Unlocked;
            else
                hocCertBtnImage.sprite = hocCertBtnSprite_Locked;
        }

        hocCertBtnObject.SetActive(isActive);
    }

    /// <summary>
    /// Same pattern as SetHOCCertBtnActive, applied to the coding-party certificate button, light,
    /// text and sprites.
    /// </summary>
    public void SetCPCertBtnActive(bool isActive, bool canGetCert = false)
    {
        if (isActive)
        {
            cpCertBtnObjectLight.SetActive(canGetCert);
            cpCertBtnTextObject.SetActive(canGetCert);

            if (canGetCert)
                cpCertBtnImage.sprite = cpCertBtnSprite_Unlocked;
            else
                cpCertBtnImage.sprite = cpCertBtnSprite_Locked;
        }

        cpCertBtnObject.SetActive(isActive);
    }
    #endregion

    /// <param name="isActive">Sets chapter arrows active</param>
    public void SetChapterPanelComponentsActive(bool isActive)
    {
        chapterArrows.SetActive(isActive);
    }

    /// <summary>
    /// Non-collaboration requests always get the single-mission prefab, whatever the program type.
    /// Collaboration requests get the collaboration prefab for Explorer, HourOfCode and
    /// CodingParty. They get null for FullVersion or any other type, so callers need to check for
    /// null.
    /// </summary>
    public GameObject GetMissionPanelTemplate(LCEnum.ProgramType programType, bool isCollaboration)
    {
        if (isCollaboration == false)
            return missionPanelPrefab_Single;

        switch (programType)
        {
            case LCEnum.ProgramType.FullVersion:
                return null;
            case LCEnum.ProgramType.Explorer:
            case LCEnum.ProgramType.HourOfCode:
            case LCEnum.ProgramType.CodingParty:
                return missionPanelPrefab_Collaboration;
            default:
                Debug.LogWarning("Mission panel template has not been defined. ProgramType : " + programType + " , isCollaboration : " + isCollaboration);
                return null;
        }
    }

    public void ShowCollaborationPanel()
    {
        collaborationPanel.SetActive(true);
    }

    public void HideCollaborationPanel()
    {
        collaborationPanel.SetActive(false);
    }

    /// <summary>
    /// Builds one Text-to-key map and hands it to the language manager in a single SetWord call.
    /// Dictionary.Add throws on a null key or a repeated key, so each listed Text field has to be
    /// assigned and has to be a distinct object.
    /// </summary>
    void OnLangChanged()
    {
        Dictionary<Text, string> textDict = new Dictionary<Text, string>();

        textDict.Add(fullVersionLearnMoreBtnText, "GET_FULL_VERSION");

        // Reads the selected program from the account manager, not the type stored by InitUI. The
        // explorer-only labels are added only when that selected program is Explorer.
        LCEnum.ProgramType programType = Singleton<AccountManager>.Instance.LCSelectedProgramType;

        if (programType == LCEnum.ProgramType.Explorer)
        {
            textDict.Add(explorerProgramTitleText, "EXPLORER_PROGRAM");
            textDict.Add(startCollaborationTitleText, "START_COLLABORATION_PANEL_TITLE");
            textDict.Add(startCollaborationDescriptionText, "START_COLLABORATION_PANEL_DESCRIPTION");
        }

        textDict.Add(hocGetCertBtnText, "HOC_GET_CERT");
        textDict.Add(cannotGetHoCCertPanelTitleText, "HOC_CANNOT_GET_CERT_PANEL_TITLE");
        textDict.Add(cannotGetHoCCertPanelContentText, "HOC_CANNOT_GET_CERT_PANEL_CONTENT");
        textDict.Add(canGetHoCCertPanelTitleText, "HOC_CAN_GET_CERT_PANEL_TITLE");
        textDict.Add(canGetHoCCertPanelContentText, "HOC_CAN_GET_CERT_PANEL_CONTENT");
        textDict.Add(canGetHoCCertPanelBtnText, "OK");

        LanguageManager.instance.SetWord(textDict);
        
        // The remaining-time label combines a localized phrase with a formatted date, so it is
        // rebuilt on every language change as well.
        SetTrialRemainingTime(Singleton<AccountManager>.Instance.GetExplorerProgramExpiryDateTime());
    }

    /// <summary>
    /// Writes the explorer remaining-time label. It does nothing for other selected programs or
    /// when more than 1095 days remain, and in those cases the label keeps its previous text.
    /// </summary>
    public void SetTrialRemainingTime(DateTime expiryDateTime)
    {
        if (Singleton<AccountManager>.Instance.LCSelectedProgramType != LCEnum.ProgramType.Explorer)
        {
            return;
        }

        TimeSpan timeSpan = expiryDateTime - DateTime.Now;
        double totalDays = timeSpan.TotalDays;
        if (totalDays > 1095) return; // do not show remaining time when it is more than 1095 days

        string fullCommand = "";
        Dictionary<Text, string[]> textArgListDict = null;

        // A future expiry gets a localized time string as its format argument. The converter's
        // return value chooses the key: TIME_LEFT when it succeeds, TIME_UNTIL otherwise, and the
        // string is passed either way. For an expiry 2 days ahead, totalDays is 2 and this branch
        // runs. For an expiry yesterday, totalDays is about -1, so TRIAL_EXPIRED is used and
        // textArgListDict stays null.
        if (totalDays > 0)
        {
            string expirtyDateTimeString;
            if (GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out expirtyDateTimeString, expiryDateTime, timeSpan, GameManager.DateTimeDisplayUnit.Hour, false, "#FED130"))
            {
                fullCommand = "TIME_LEFT";
            }
            else
            {
                fullCommand = "TIME_UNTIL";
            }

            textArgListDict = new Dictionary<Text, string[]>
            {
                { explorerProgramRemainingTimeText, new string[] { expirtyDateTimeString } }
            };
        }
        else
        {
            fullCommand = "TRIAL_EXPIRED";
        }

        LanguageManager languageManager = Singleton<LanguageManager>.Instance;
        Dictionary<UnityEngine.UI.Text, string> keyPhraseDict = new Dictionary<Text, string> { { explorerProgramRemainingTimeText, fullCommand } };
        languageManager.SetWord(keyPhraseDict, textArgListDict);
    }

    /// <summary>
    /// Shows the explorer welcome popup. Its texts are rebuilt only when isUpdateContent is true
    /// and an expiry is given; otherwise the popup opens with the content from its last update.
    /// </summary>
    public void ShowExplorerProgramWelcomePopup(bool isUpdateContent, DateTime? expiryDateTime)
    {
        if (isUpdateContent && expiryDateTime.HasValue)
        {
            string welcomeMessageKey = "";
            Dictionary<Text, string[]> textArgListDict = null;

            // For this login kind the message key takes no date, so textArgListDict stays null.
            // Other logins get the formatted expiry string as the argument, and the converter's
            // success chooses between the LEFT and UNTIL message keys.
            if (Singleton<AccountManager>.Instance.IsEdmodoLogin)
            {
                welcomeMessageKey = "EDMODO_EXPLORER_PROGRAM_WELCOME_DESCRIPTION";
            }
            else
            {
                string expirtyDateTimeString;
                if (GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out expirtyDateTimeString, expiryDateTime.Value, true, DateTime.Now, GameManager.DateTimeDisplayUnit.Hour))
                {
                    welcomeMessageKey = "EXPLORER_PROGRAM_WELCOME_DESCRIPTION_LEFT";
                }
                else
                {
                    welcomeMessageKey = "EXPLORER_PROGRAM_WELCOME_DESCRIPTION_UNTIL";
                }

                textArgListDict = new Dictionary<Text, string[]>
                {
                    { explorerProgramWelcomeMessageText, new string[] { expirtyDateTimeString } }
                };
            }

            LanguageManager languageManager = Singleton<LanguageManager>.Instance;
            Dictionary<UnityEngine.UI.Text, string> keyPhraseDict = new Dictionary<Text, string>
            {
                { explorerProgramWelcomeTitleText, "EXPLORER_PROGRAM_WELCOME_TITLE" },
                { explorerProgramWelcomeMessageText, welcomeMessageKey },
                { explorerProgramWelcomeStartBtnText, "GET_STARTED" },
                { explorerProgramWelcomeLearnMoreBtnText, "LEARN_MORE" }
            };
            languageManager.SetWord(keyPhraseDict, textArgListDict);

            explorerProgramWelcomeClassMindURLText.text = "learning-portal.example";
        }
        // Runs outside the update branch, so the popup becomes visible on every call.
        explorerProgramWelcomeMessageObject.SetActive(true);
    }
    public void HideExplorerProgramWelcomePopup()
    {
        explorerProgramWelcomeMessageObject.SetActive(false);
    }

    #region Coding Party
    public void SetEnrollCodingPartyBtnInteractable(bool isInteractable)
    {
        enrollCodingPartyBtn.SetIsInteractable(isInteractable);
    }
    #endregion
}
