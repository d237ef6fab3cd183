/*
 * Settings screen view that drives a base panel with main, language and logout sub-panels, sound
 * toggles, language buttons, user details and a sent-email pop-up. InitUI is meant to come first:
 * it shows only the supported language buttons, subscribes once to LanguageManager's change event
 * and applies localized text. ShowMainPanel then fills the toggles, selection and account details
 * from AccountManager and opens the main panel. SwitchPanel and HideAll move between panels. The
 * hasAddedLangChangeEvent flag is shared by InitUI and OnDestroy so the handler is added only once
 * and removed on destroy.
 */
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class LCSettingsPanelView : SettingsPanelViewBase
{
    public GameObject settingsBasePanel;
    public GameObject settingsMainPanel;
    public GameObject settingsLanguagePanel;
    public GameObject settingsLogoutPanel;
    public Text serverText;

    /// <summary>
    /// Each button carries its own langType; the same list is used both to show or hide buttons by
    /// support and to mark the current selection.
    /// </summary>
    public List<LanguageButtonBase> languageButtonList;

    public GameObject bgmOnButton;
    public GameObject bgmOffButton;
    public GameObject sfxOnButton;
    public GameObject sfxOffButton;

    public GameObject logoutButtonObject;

    // User details
    [Header("User Details")]
    public GameObject userDetailsObject;
    public GameObject emailNotVerifiedObject;
    public Text usernameText;
    public Text userEmailText;
    public Text userIdText;

    // Resend email sending panel
    [Header("Resend Email")]
    public GameObject sentEmailPanelObj;


    #region Localization

    [Header("Localization")]
    public Text mainPanelTitleText;

    public Text usernameTitleText;
    public Text userIdTitleText;
    public Text userEmailTitleText;

    public Text bgmTitleText;
    public Text sfxTitleText;
    public Text languageTitleText;

    public Text languageBtnText;
    public Text aboutUsBtnText;
    public Text getSupportBtnText;

    public Text languagePanelTitleText;

    public Text logoutPanelTitleText;
    public Text logoutPanelContentText;
    public Text logoutPanelComfirmBtnText;
    public Text logoutPanelCancelBtnText;

    public Text emailNotVerifiedText;
    public Text tncBtnText;

    // UI for sent email pop-up
    [Space(5f)]
    public Text sentEmailTitleText;
    public Text sentEmailContentText;
    public Text sentEmailBtnText;

    #endregion

    private const string VersionAndBaseURLDisplayFormat = "v{1} {2}";
    private const string SettingsPanelShowMainPanelAnimString = "SettingsPanelShowMain";
    private const string SettingsPanelHideMainPanelAnimString = "SettingsPanelHideMain";

    public override void InitUI(string versionString, string baseURLString, List<LanguageManager.LangType> supportedLangTypeList)
    {
        // Fills the server label by passing the version string and an empty second value to
        // GameUtil.CPStringReplace with the format constant.
        serverText.text = GameUtil.CPStringReplace(VersionAndBaseURLDisplayFormat, new[] { versionString, "" });

        foreach (LanguageButtonBase button in languageButtonList)
        {
            // Buttons whose language is not in the supported list are hidden instead of removed,
            // so SetLanguageDisplay can still mark them.
            if (supportedLangTypeList.Contains(button.langType))
                button.gameObject.SetActive(true);
            else
                button.gameObject.SetActive(false);
        }

        // Add lang change event
        if (!hasAddedLangChangeEvent)
        {
            // LanguageManager.onLangChangeEvent is static, so a second subscription from a
            // repeated InitUI would apply the texts twice per change; the flag prevents that.
            LanguageManager.onLangChangeEvent += OnLangChanged;
            hasAddedLangChangeEvent = true;
        }

        // Applies the current language at once instead of waiting for the next change event.
        OnLangChanged();
    }

    public override void ShowMainPanel(bool isBGMOn, bool isSFXOn, LanguageManager.LangType currentLang, bool isShowLogout, bool isShowEmailNotVerified, params object[] additionalInfo)
    {
        SetBGMDisplay(isBGMOn);
        SetSFXDisplay(isSFXOn);
        SetLanguageDisplay(currentLang);

        // Show user details
        if (AccountManager.Instance.GetHasToken() && AccountManager.Instance.IsGuestAccount == 0)
        {
            // The user ID is turned into a string by concatenating it with "", and an empty or
            // null email is shown as "-".
            SetUserDetailsDisplay(AccountManager.Instance.DisplayName, AccountManager.Instance.UserId + "", string.IsNullOrEmpty(AccountManager.Instance.UserEmail) ? "-" : AccountManager.Instance.UserEmail);
            userDetailsObject.SetActive(true);
        }
        else
            userDetailsObject.SetActive(false);

        // Show logout button
        logoutButtonObject.SetActive(isShowLogout);

        SwitchPanel(SettingsPanelModel.PanelType.Main, false);
        settingsBasePanel.SetActive(true);

        // The not-verified notice is hidden whenever there is no email, whatever the caller passes
        // in.
        emailNotVerifiedObject.SetActive(string.IsNullOrEmpty(AccountManager.Instance.UserEmail) ? false : isShowEmailNotVerified);
    }

    public override void SwitchPanel(SettingsPanelModel.PanelType targetPanel, bool isWithAnim = true)
    {
        // Language and Logout leave the other of the two in its current state; only None and Main
        // set all three sub-panels.
        switch (targetPanel)
        {
            case SettingsPanelModel.PanelType.None:
                {
                    settingsMainPanel.SetActive(false);
                    settingsLanguagePanel.SetActive(false);
                    settingsLogoutPanel.SetActive(false);
                }
                break;

            case SettingsPanelModel.PanelType.Main:
                settingsMainPanel.SetActive(true);
                settingsLanguagePanel.SetActive(false);
                settingsLogoutPanel.SetActive(false);
                break;

            case SettingsPanelModel.PanelType.Language:
                settingsMainPanel.SetActive(false);
                settingsLanguagePanel.SetActive(true);
                break;

            case SettingsPanelModel.PanelType.Logout:
                settingsMainPanel.SetActive(false);
                settingsLogoutPanel.SetActive(true);
                break;
        }
    }

    public override void HideAll()
    {
        // Only the base panel is deactivated, so the sub-panels keep their active states for the
        // next time it is shown.
        settingsBasePanel.SetActive(false);
    }

    public override void SetBGMDisplay(bool isCurrentOn)
    {
        bgmOnButton.SetActive(isCurrentOn);
        bgmOffButton.SetActive(!isCurrentOn);
    }

    public override void SetSFXDisplay(bool isCurrentOn)
    {
        sfxOnButton.SetActive(isCurrentOn);
        sfxOffButton.SetActive(!isCurrentOn);
    }

    public override void SetLanguageDisplay(LanguageManager.LangType selectedLangType)
    {
        foreach (LanguageButtonBase btn in languageButtonList)
        {
            if (btn.langType == selectedLangType)
                btn.SetSelected(true);
            else
                btn.SetSelected(false);
        }
    }

    public override void SetUserDetailsDisplay(string username, string userId, string userEmail)
    {
        // Update username
        usernameText.text = username;
        // Update userId
        userIdText.text = userId;
        // Update email
        userEmailText.text = userEmail;
    }

    #region Lang display settings

    private bool hasAddedLangChangeEvent = false;
    /// <summary>
    /// Unsubscribes so the static event does not keep calling into a destroyed view.
    /// </summary>
    private void OnDestroy()
    {
        if (hasAddedLangChangeEvent)
            LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    private void OnLangChanged()
    {
        // Maps each Text field to a localization key that LanguageManager.SetWord applies.
        // Dictionary keys must be distinct, so each field needs its own Text object or the
        // initializer throws on a duplicate key.
        Dictionary<Text, string> langDict = new Dictionary<Text, string>()
        {
            {mainPanelTitleText, "SETTINGS" },
            {usernameTitleText, "USERNAME" },
            {userIdTitleText, "USER_ID" },
            {userEmailTitleText, "EMAIL" },
            {bgmTitleText, "MUSIC" },
            {sfxTitleText, "SOUND" },
            {languageTitleText, "LANGUAGE" },
            {languageBtnText, "LANG_TITLE" },
            {aboutUsBtnText, "ABOUT_US" },
            {getSupportBtnText, "GET_SUPPORT" },

            {languagePanelTitleText, "LANGUAGE" },
            {logoutPanelTitleText, "SETTINGS" },
            {logoutPanelContentText, "ARE_YOU_SURE_LOGOUT" },
            {logoutPanelComfirmBtnText, "LOGOUT" },
            {logoutPanelCancelBtnText, "CANCEL" },
            {emailNotVerifiedText, "EMAIL_NOT_VERIFIED" },
            {tncBtnText, "TNC_TITLE" },

            {sentEmailTitleText, "LK_HAVE_SENT_EMAIL" },
            {sentEmailContentText, "LK_PLEASE_VERIFY_ACCOUNT" },
            {sentEmailBtnText, "OK" },
        };

        Singleton<LanguageManager>.instance.SetWord(langDict);
    }
    #endregion

    #region Resend email sending panel

    public void ShowSentEmailPanel()
    {
        sentEmailPanelObj.SetActive(true);
        // Forces an immediate layout pass on the newly activated pop-up so its sizes are correct
        // in the same frame rather than after Unity's next layout update.
        LayoutRebuilder.ForceRebuildLayoutImmediate(sentEmailPanelObj.GetComponent<RectTransform>());
    }

    public void HideSentEmailPanel()
    {
        sentEmailPanelObj.SetActive(false);
    }

    #endregion
}
