/*
 * Controls the start screen shown while app data is verified: a loading screen, a version update
 * popup, and a main panel with a login button and user details. Callers pick a state through the
 * public Switch methods. These pack their arguments into an object array, which SwitchToPanel
 * unpacks by position before calling one setter for each of the three parts. InitUI should run
 * first: it subscribes to language changes once, applies the localized texts, shows loading, and
 * moves the cameras to suit the screen aspect. OnDestroy drops the language subscription.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class VerifyAppDataUIManager : MonoBehaviour
{
    public GameObject mainPanel;
    public GameObject loginPanelBtnObject;
    public GameObject flyingAvatarObject;
    public GameObject userDetailsPanel;
    public Image userRoleImage;
    public Image userGenderImage;
    public Text userDisplayNameText;
    public Text userIdText;
    public RollingTextController userDisplayNameRollingText;
    public Camera spacemenCam;
    public Camera tempSpacemenCam;
    public GameObject qrScannerButton;
    public GameObject inAppReportButton;
    public GameObject intranetCollabButton;
    public GameObject intranetCollabButtonBadge;
    [Header("Program Buttons")]
    public GameObject programBtnCanvasObj;
    [Header("User Details Sprites")]
    public Sprite teacherTypeSprite;
    public Sprite studentTypeSprite;
    public Sprite maleSprite;
    public Sprite femaleSprite;
    [Header("Localization")]
    public Text loginBtnText;
    public Text selectProgramTitleText;
    public Text edmodoLoginBtnText;
    public Text googleLoginBtnText;
    public Text orText;
    public Text timeToExploreTitleText;
    public Text timeToExploreDescriptionText;
    public Text timeToExploreProgramNameText;
    [Header("Coding Party")]
    public GameObject codingPartyEntry;
    enum ShowPanel
    {
        Loading,
        VersionUpdate,
        Main
    }

    const string UserIdDisplayFormat = "ID: {1}";
    bool hasAddedLangChangeEvent = false;
    public void InitUI()
    {
        if(!hasAddedLangChangeEvent)
        {
            // The flag keeps repeated InitUI calls from subscribing twice, which would apply the
            // texts twice on every change.
            LanguageManager.onLangChangeEvent += OnLangChanged;
            hasAddedLangChangeEvent = true;
        }
        // Applies the current language right away instead of waiting for the first change.
        OnLangChanged();

        SwitchToLoadingPanel();

        // move camera to align more left
        spacemenCam.rect = new Rect(0.5f * (1.33333334f / ((float)Screen.width/ (float)Screen.height) - 1), 0, 1, 1);

        // temporary adjust background cam
        float ratio = (float)Screen.width/(float)Screen.height;
        // The viewport x offset above is 0.5 × (4/3 ÷ aspect − 1). At 16:9 that is 0.5 × (0.75 −
        // 1) = −0.125, which shifts the view left by an eighth of the screen, and at 4:3 it is 0.
        float spacemenFreeRatio = 0.05f;
        // The band runs from about 1.283 to just below 1.728. So 4:3 (1.333) or 3:2 (1.5) puts the
        // camera at x = -1, while 16:9 (1.778) is past the upper edge and gets 1.4.
        if(ratio >= 4/3f - spacemenFreeRatio && ratio < 16/9f - spacemenFreeRatio)
        {
            tempSpacemenCam.transform.localPosition = new Vector3(-1f, tempSpacemenCam.transform.localPosition.y, tempSpacemenCam.transform.localPosition.z);
        }
        else
        {
            tempSpacemenCam.transform.localPosition = new Vector3(1.4f, tempSpacemenCam.transform.localPosition.y, tempSpacemenCam.transform.localPosition.z);
        }

        // The coding party entry starts hidden until SetCodingPartyEntryActive shows it.
        SetCodingPartyEntryActive(false);
    }

    void OnDestroy()
    {
        // Unsubscribes only if InitUI subscribed. Otherwise the static event would keep calling
        // into this destroyed component.
        if(hasAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }

    public void SwitchToMainPanel(bool isShowLoginPanelBtn, bool isShowUserDetails, LCEnum.UserRole userRole = LCEnum.UserRole.Undefined, AccountManager.Gender gender = AccountManager.Gender.Undefined, string displayName = "", string userIdString = "")
    {
        // The argument order must match the positions that SwitchToPanel reads for the Main case.
        this.SwitchToPanel(ShowPanel.Main, isShowLoginPanelBtn, isShowUserDetails, userRole, gender, displayName, userIdString);
    }

    public void SwitchToVersionUpdatePanel(bool isShowSkipButton, Action onUpdateBtnClick = null, Action onSkipBtnClick = null)
    {
        // The same applies here: the skip flag comes first, then the update callback, then the
        // skip callback.
        this.SwitchToPanel(ShowPanel.VersionUpdate, isShowSkipButton, onUpdateBtnClick, onSkipBtnClick);
    }

    public void HideLoadingAndPopupNetworkErrorMessage(Action onRetry, bool canClose = false)
    {
        // With zero delay frames the hide coroutine finishes inside this call, so loading is gone
        // before the error popup opens.
        this.SetLoadingScreenActive(false);
        GameUtil.Instance.HideLoadingCanvas();
        GameManager.PopupGeneralNetworkErrorPanel(canClose, true, onRetry);
    }

    public void SwitchToLoadingPanel()
    {
        // A params call with no arguments passes an empty array, not null, and the Loading case
        // never reads it.
        this.SwitchToPanel(ShowPanel.Loading);
    }

    void OnLangChanged()
    {
        // Add throws on a duplicate or null key, so each of these Text fields must be assigned and
        // distinct.
        Dictionary<Text, string> dict = new Dictionary<Text, string>();
        dict.Add(this.loginBtnText, "BTN_LOGIN");
        dict.Add(this.selectProgramTitleText, "CODING_GALAXY_CLASSROOM");
        dict.Add(this.edmodoLoginBtnText, "EDMODO");
        dict.Add(this.googleLoginBtnText, "GOOGLE");
        dict.Add(this.orText, "OR");
        dict.Add(this.timeToExploreTitleText, "TIME_TO_EXPLORE_TITLE");
        dict.Add(this.timeToExploreDescriptionText, "TIME_TO_EXPLORE_DESCRIPTION");
        dict.Add(this.timeToExploreProgramNameText, "EXPLORER_PROGRAM");
        LanguageManager.instance.SetWord(dict);
    }

    /// <summary>
    /// Every call sets all three parts, so choosing one panel turns off the pieces of the others.
    /// The version popup is the exception, because its setter only ever opens it.
    /// </summary>
    void SwitchToPanel(ShowPanel panel, params object[] additionalInfo)
    {
        // Loading Panel parameters
        bool isShowLoadingPanel = false;
        int delayFrameToHideLoadingPanel = 0;

        // VersionUpdate Panel parameters
        bool isShowVersionUpdatePanel = false;
        bool isShowSkipButton = false;
        Action onUpdateBtnClick = null;
        Action onSkipBtnClick = null;

        // Main Panel parameters
        bool isShowMainPanel = false;
        bool isShowLoginPanelBtn = false;
        bool isShowUserDetails = false;
        LCEnum.UserRole userRole = LCEnum.UserRole.Undefined;
        AccountManager.Gender gender = AccountManager.Gender.Undefined;
        string displayName = "";
        string userIdString = "";

        switch (panel)
        {
            case ShowPanel.Loading:
                isShowLoadingPanel = true;
                break;
            case ShowPanel.VersionUpdate:
                isShowVersionUpdatePanel = true;
                // This case needs three entries: a shorter array throws on indexing, and each
                // boxed value must match its cast type exactly.
                if(additionalInfo != null)
                {
                    isShowSkipButton = (bool)additionalInfo[0];
                    onUpdateBtnClick = (Action)additionalInfo[1];
                    onSkipBtnClick = (Action)additionalInfo[2];
                }
                break;
            case ShowPanel.Main:
                isShowMainPanel = true;
                // Zero frames means loading is hidden as soon as the main panel is shown.
                delayFrameToHideLoadingPanel = 0;
                if(additionalInfo != null)
                {
                    isShowLoginPanelBtn = (bool)additionalInfo[0];
                    isShowUserDetails = (bool)additionalInfo[1];
                    userRole = (LCEnum.UserRole) additionalInfo[2];
                    gender = (AccountManager.Gender) additionalInfo[3];
                    displayName = (string) additionalInfo[4];
                    userIdString = (string) additionalInfo[5];
                }
                break;
        }

        SetLoadingScreenActive(isShowLoadingPanel, delayFrameToHideLoadingPanel);
        SetVersionUpdatePanelActive(isShowVersionUpdatePanel, isShowSkipButton, onUpdateBtnClick, onSkipBtnClick);
        SetMainPanelActive(isShowMainPanel, isShowLoginPanelBtn, isShowUserDetails, userRole, gender, displayName, userIdString);
    }

    void SetLoadingScreenActive(bool isActive, int delayFrame = 0)
    {
        if(isActive)
        {
            GeneralLoadingScreen.instance.ShowLoadingScreen();
            return;
        }

        // Hiding goes through a coroutine so callers can wait some frames first, while showing
        // happens at once.
        StartCoroutine(HideLoadingScreenCoroutine(delayFrame));
    }

    IEnumerator HideLoadingScreenCoroutine(int delayFrame)
    {
        // Each iteration waits for one end of frame. A delay of 1 hides the loading screen at the
        // end of the current frame, and 0 hides it at once.
        for(int frame = 0; frame < delayFrame; frame++)
        {
            yield return new WaitForEndOfFrame();
        }
        GeneralLoadingScreen.instance.HideLoadingScreen();
    }

    void SetVersionUpdatePanelActive(bool isActive, bool isShowSkipButton, Action onUpdateBtnClick = null, Action onSkipBtnClick = null)
    {
        // An inactive call leaves things as they are, so nothing here closes an open version
        // popup.
        if(!isActive)
        {
            return;
        }

        GameManager.PopupVersionUpdatePanel(isShowSkipButton, onUpdateBtnClick, onSkipBtnClick);
    }

    void SetMainPanelActive(bool isActive, bool isShowLoginPanelBtn, bool isShowUserDetails, LCEnum.UserRole userRole = LCEnum.UserRole.Undefined, AccountManager.Gender gender = AccountManager.Gender.Undefined, string displayName = "", string userIdString = "")
    {
        // The login button and user details are set even when the main panel is off. The Loading
        // case passes false for both, so they get hidden.
        loginPanelBtnObject.SetActive(isShowLoginPanelBtn);
        SetUserDetailsActive(isShowUserDetails, userRole, gender, displayName, userIdString);
        mainPanel.SetActive(isActive);
        programBtnCanvasObj.SetActive(isActive);
        flyingAvatarObject.SetActive(isActive);
    }

    void SetUserDetailsActive(bool isActive, LCEnum.UserRole userRole = LCEnum.UserRole.Undefined, AccountManager.Gender gender = AccountManager.Gender.Undefined, string displayName = "", string userIdString = "")
    {
        // Texts and sprites are refreshed only when the details are shown, and hiding them leaves
        // the old values in place.
        if(isActive)
        {
            SetUserRole(userRole);
            SetUserGender(gender);
            userDisplayNameText.text = displayName;
            userIdText.text = GameUtil.CPStringReplace(UserIdDisplayFormat, userIdString);
        }
        userDetailsPanel.SetActive(isActive);
        // The QR scanner button is hidden on every call, whatever isActive is.
        qrScannerButton.SetActive(false);

        // Reset on every call so the rolling effect restarts with the current name.
        userDisplayNameRollingText.ResetRollingEffect();
    }

    public void SetInAppReportBtnActive(bool isActive)
    {
        inAppReportButton.SetActive(isActive);
    }

    void SetUserRole(LCEnum.UserRole userRole)
    {
        Sprite userTypeSprite;
        switch(userRole)
        {
            case LCEnum.UserRole.Teacher:
                userTypeSprite = teacherTypeSprite;
                break;
            case LCEnum.UserRole.Student:
                userTypeSprite = studentTypeSprite;
                break;
            // Undefined and any other role fall back to the student sprite.
            default:
                userTypeSprite = studentTypeSprite;
                break;
        }

        this.userRoleImage.sprite = userTypeSprite;
    }

    void SetUserGender(AccountManager.Gender gender)
    {   
        Sprite userGenderSprite;
        switch(gender)
        {
            case AccountManager.Gender.Male:
                userGenderSprite = maleSprite;
                break;
            case AccountManager.Gender.Female:
                userGenderSprite = femaleSprite;
                break;
            // Undefined and any other value fall back to the male sprite.
            default:
                userGenderSprite = maleSprite;
                break;
        }

        this.userGenderImage.sprite = userGenderSprite;
    }

    public void SetCodingPartyEntryActive(bool isActive)
    {
        this.codingPartyEntry.SetActive(isActive);
    }
}
