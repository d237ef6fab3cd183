/*
 * Owns the login panel's widgets: it shows and hides the panel, reads the input fields, toggles
 * the failure message and the shared loading canvas, and localizes the labels. InitUI must be
 * called before the panel is used. It subscribes to language changes once and applies the current
 * language, and OnDestroy removes that subscription.
 */
using Dallatix.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LCLoginUIManager : MonoBehaviour
{
    // Login Panel
    [Header("Login Panel")]
    public GameObject loginPanel;
    public GameObject loginFailedMessageObject;
    public InputField usernameField;
    public InputField passwordField;
    public GameObject externalLoginObject;
    public GameObject orLineObject;

    [Header("Localization")]
    public Text usernamePlaceholder;
    public Text passwordPlaceholder;
    public Text loginBtnText;
    public Text forgotPasswordText;
    public Text loginFailedText;
    public Text loginWithText;

    /// <summary>
    /// Guards against a double subscription if InitUI runs more than once, and tells OnDestroy
    /// whether there is anything to remove.
    /// </summary>
    private bool hasAddedLangChangeEvent = false;

    // =========================================== Start & Destroy ===========================================
    public void InitUI(bool isEnableExternalLogin)
    {
        this.SetExternalLogin(isEnableExternalLogin);

        if (!this.hasAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent += this.OnLangChanged;
            this.hasAddedLangChangeEvent = true;
        }

        // Applied at once so the labels match the current language without waiting for a change
        // event.
        this.OnLangChanged();
    }

    private void OnDestroy()
    {
        if (this.hasAddedLangChangeEvent)
        {
            LanguageManager.onLangChangeEvent -= this.OnLangChanged;
        }
    }

    // =========================================== Public Interface ===========================================
    public void ShowLoginPanel(bool isClearDisplay)
    {
        this.SetLoginPanelActive(true, isClearDisplay);
    }

    public void HideLoginPanel()
    {
        this.SetLoginPanelActive(false, false);
    }

    public string GetInputUsername()
    {
        return this.usernameField.text;
    }

    public string GetInputPassword()
    {
        return this.passwordField.text;
    }

    /// <summary>
    /// Any failure message from an earlier attempt is hidden when a new attempt starts.
    /// </summary>
    public void ShowLoginInProgress()
    {
        Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);
        this.SetLoginFailedMessageActive(false);
    }

    public void ShowLoginProgressFinished()
    {
        Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
    }

    /// <summary>
    /// Also hides the loading canvas, so callers need not call ShowLoginProgressFinished first.
    /// </summary>
    public void ShowLoginFailed()
    {
        Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
        this.SetLoginFailedMessageActive(true);
    }

    // =========================================== Login Panel Control ===========================================
    private void SetLoginPanelActive(bool isActive, bool isClearDisplay)
    {
        this.loginPanel.SetActive(isActive);

        // Hiding always passes false, so closing the panel keeps typed text; only an explicit
        // clearing show wipes both fields and the failure message.
        if (isClearDisplay)
        {
            this.usernameField.text = "";
            this.passwordField.text = "";

            this.SetLoginFailedMessageActive(false);
        }
    }

    private void SetLoginFailedMessageActive(bool isActive)
    {
        this.loginFailedMessageObject.SetActive(isActive);
    }

    private void OnLangChanged()
    {
        // Maps each label to its localization key; SetWord writes the translated text into every
        // Text listed.
        Dictionary<Text, string> dictionary = new Dictionary<Text, string>
        {
            { this.usernamePlaceholder, "LK_LOGIN_USERNAME_FIELD" },
            { this.passwordPlaceholder, "PASSWORD" },
            { this.loginBtnText, "BTN_LOGIN" },
            { this.forgotPasswordText, "FORGOT_PASSWORD" },
            { this.loginFailedText, "INCORRECT_LOGIN" },
            { this.loginWithText, "LOGIN_WITH" },
        };

        Singleton<LanguageManager>.instance.SetWord(dictionary, null, false);
    }

    // ============================================== External Login ==============================================
    private void SetExternalLogin(bool isShow)
    {
        // The external-login block and its "or" divider are always shown or hidden together.
        this.externalLoginObject.SetActive(isShow);
        this.orLineObject.SetActive(isShow);
    }
    
}
