/*
 * Runs the panels that let a guest player bind their progress to an account: log in to an existing
 * account, create a new one, or use a web-view login that returns an access token. Each path first
 * pushes local data with AccountManager.TrySyncDataToServer, and only that call's success callback
 * starts the login or register request. A shared failure callback tells the two stages apart
 * through a captured hasSynchronizedData flag. Success hides the form and shows either the
 * bound-success panel or, for an email sign-up, the sent-email panel. Closing the bound-success
 * panel raises BindAccConfirmedSuccessEvent with the isJustBindedExistingAcc flag that the last
 * successful path set.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using AlertPopupButtonDetails = Dallatix.UI.AlertPopup.AlertPopupButtonDetails;
using AlertPopupDetails = Dallatix.UI.AlertPopup.AlertPopupDetails;
using AlertPopupTextDetails = Dallatix.UI.AlertPopup.AlertPopupTextDetails;

public class LKAccountBindingController : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners can subscribe without a reference to this component.
    /// OnBoundSuccessOKBtnClick raises it with true after Login or EdmodoLogin succeeds, and with
    /// false after a sign-up.
    /// </summary>
    public static Action<bool> BindAccConfirmedSuccessEvent = null;

    /// <summary>
    /// Vertical spacing of the existing-account layout. InitBindingAccPanel picks 30 when the
    /// external login row is visible and 60 when it is hidden, so the remaining rows spread over
    /// the freed space.
    /// </summary>
    private static readonly float ExistingAccObjectSpacing_WithExternalLogin = 30f;
    private static readonly float ExistingAccObjectSpacing_WithoutExternalLogin = 60f;

    public GameObject backgroundOverlayObj;
    public Button bindingAndLoginBtn;

    [Header("Base panel")]
    public GameObject bindingAccountPanelObj;
    public GameObject externalLoginObject;
    public VerticalLayoutGroup existingAccObjectVerticalLayoutGroup;

    [Header("Login Account panel")]
    public GameObject loginAndBindAccountPanelObj;
    public InputField logingUserName;
    public InputField logingPassword;
    public GameObject loginFailObj;

    [Header("New Account panel")]
    public GameObject newAccountPanelObj;
    public InputField newAccountUserName;
    public InputField newAccountPassword;
    public InputField newAccountConfirmPassword;
    public GameObject newAccountUsernameFailObj;
    public GameObject newAccountPasswordFailObj;
    public GameObject newAccountConfirmPasswordFailObj;

    [Header("Bound success")]
    public GameObject boundSuccessPanelObj;

    [Header("Sent Email")]
    public GameObject sentEmailPanelObj;
    public ResendEmailTimerController resendEmailTimerController;

    [Header("Localization")]
    public Text bindAccountWithTxt;
    public Text existingAccountBtnTxt;
    public Text newAccountBtnTxt;
    public Text alsoBindWithTxt;
    public Text edmodoLoginBtnText;
    public Text googleLoginBtnText;
    public Text bindLearningKitTxt;
    public Text allowTransferTxt;
    [Space(5f)]
    public Text loginWithTxt;
    public Text loginUsernameFieldTxt;
    public Text loginPasswordFieldTxt;
    public Text loginErrorTxt;
    public Text loginForgetPassword;
    public Text loginSubmitBtnTxt;
    [Space(5f)]
    public Text createAndBindTxt;
    public Text newAccountUsernameFieldTxt;
    public Text newAccountUsernameErrorTxt;
    public Text newAccountPasswordFieldTxt;
    public Text newAccountPasswordErrorTxt;
    public Text newAccountConfirmPasswordFieldTxt;
    public Text newAccountConfirmPasswordErrorTxt;
    public Text newAccountSubmitBtnTxt;
    [Space(5f)]
    public Text boundSuccessTxt;
    public Text hasBeenBoundTxt;
    public Text bindSuccessOKBtnTxt;
    [Space(5f)]
    public Text haveSentTxt;
    public Text userEmailTxt;
    public Text pleaseFollowTxt;

    /// <summary>
    /// Filled by OnLangChange from the language manager and read only when a message is shown, so
    /// they always hold the current language's wording.
    /// </summary>
    private string sendAgainString;
    private string usernameLengthErrorString;
    private string emailAddressAlreadyUsedErrorString;
    private string usernameAlreadyUsedErrorString;
    private string emailAddressInvalidErrorString;
    private string usernameContainsSpaceOrSpecialErrorString;
    private string usernameStartWithNumOrSpecialErrorString;
    private string passwordLengthErrorString;
    private string passwordNotMatchErrorString;
    /// <summary>
    /// Set by the web-view callback in OnEdmodoLoginBtnClick before EdmodoLogin runs. EdmodoLogin
    /// takes no arguments, so its network-error retry reuses this stored token.
    /// </summary>
    private string edmodoAccessToken;

    /// <summary>
    /// Minimum length for the password and for a username without "@". For example, "abcdefgh" (8
    /// chars) passes and "abcdefg" (7) fails.
    /// </summary>
    private const int inputFieldMiniLength = 8;

    /// <summary>
    /// Records which path completed last, so the OK handler on the bound-success panel can report
    /// it. Sign-up sets it to false; both login paths set it to true.
    /// </summary>
    private bool isJustBindedExistingAcc;

    /// <summary>
    /// The event subscriptions come first so an activation or language change is never missed. The
    /// closing OnLangChange call fills every label and cached error string before the player can
    /// open a panel.
    /// </summary>
    private void Start()
    {
        LanguageManager.onLangChangeEvent += OnLangChange;
        LKActivationController.ActivationSuccessEvent += OnActivationSuccess;
        InitBindingAccPanel();
        CheckConditionAndShowBindAccountBtn();
        resendEmailTimerController.Init("LK_SEND_AGAIN");
        OnLangChange();
    }

    /// <summary>
    /// Both events are static, so this unsubscribe stops them from calling back into a destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= OnLangChange;
        LKActivationController.ActivationSuccessEvent -= OnActivationSuccess;
    }

    /// <summary>
    /// The three error labels and the email label get their text from code, not through SetWord.
    /// Their font is set here by hand so they match the new language.
    /// </summary>
    private void OnLangChange()
    {
        Font font = Singleton<LanguageManager>.Instance.GetFont();
        newAccountUsernameErrorTxt.font = font;
        newAccountPasswordErrorTxt.font = font;
        newAccountConfirmPasswordErrorTxt.font = font;
        userEmailTxt.font = font;

        Dictionary<Text, string> textKeys = new Dictionary<Text, string>
        {
            { bindAccountWithTxt, "LK_BIND_WITH" },
            { existingAccountBtnTxt, "LK_EXISTING_ACCOUNT" },
            { newAccountBtnTxt, "LK_NEW_ACCOUNT" },
            { alsoBindWithTxt, "LK_ALSO_BIND_WITH" },
            { edmodoLoginBtnText, "EDMODO" },
            { googleLoginBtnText, "GOOGLE" },
            { bindLearningKitTxt, "LK_BIND_LEARNING_KIT" },
            { allowTransferTxt, "LK_ALLOW_TRANSFER" },
            { loginWithTxt, "LK_LOGIN" },
            { loginUsernameFieldTxt, "LK_LOGIN_USERNAME_FIELD" },
            { loginPasswordFieldTxt, "PASSWORD" },
            { loginErrorTxt, "INCORRECT_LOGIN" },
            { loginForgetPassword, "FORGOT_PASSWORD" },
            { loginSubmitBtnTxt, "LK_LOGIN_AND_BIND" },
            { createAndBindTxt, "LK_SIGN_UP" },
            { newAccountUsernameFieldTxt, "LK_SIGN_UP_USERNAME_FIELD" },
            { newAccountPasswordFieldTxt, "LK_SIGN_UP_PASSWORD_FIELD" },
            { newAccountConfirmPasswordFieldTxt, "LK_SIGN_UP_CONFIRM_PASSWORD_FIELD" },
            { newAccountSubmitBtnTxt, "LK_SIGN_IN_AND_BIND" },
            { boundSuccessTxt, "LK_BIND_SUCCESS" },
            { hasBeenBoundTxt, "LK_HAS_BOUND" },
            { bindSuccessOKBtnTxt, "OK" },
            { haveSentTxt, "LK_HAVE_SENT_EMAIL_TO" },
            { pleaseFollowTxt, "LK_PLEASE_VERIFY_ACCOUNT" }
        };
        // Fills every label in the map in one pass. Text already set on the error or email labels
        // stays in the old language until the next validation or send writes it again.
        Singleton<LanguageManager>.Instance.SetWord(textKeys, null, false);

        sendAgainString = Singleton<LanguageManager>.Instance.GetWord("LK_SEND_AGAIN", null, false);
        usernameLengthErrorString = Singleton<LanguageManager>.Instance.GetWord("USERNAME_LENGTH_AT_LEAST", null, false);
        emailAddressInvalidErrorString = Singleton<LanguageManager>.Instance.GetWord("EMAIL_ADDRESS_INVALID", null, false);
        usernameAlreadyUsedErrorString = Singleton<LanguageManager>.Instance.GetWord("USERNAME_ALREADY_USED", null, false);
        emailAddressAlreadyUsedErrorString = Singleton<LanguageManager>.Instance.GetWord("EMAIL_ADDRESS_USED", null, false);
        passwordLengthErrorString = Singleton<LanguageManager>.Instance.GetWord("PASSWORD_LENGHT_AT_LEAST", null, false);
        passwordNotMatchErrorString = Singleton<LanguageManager>.Instance.GetWord("PASSWORD_NOT_MATCH", null, false);
        usernameContainsSpaceOrSpecialErrorString = Singleton<LanguageManager>.Instance.GetWord("USERNAME_CONTAINS_SPACE_OR_SPECIAL", null, false);
        usernameStartWithNumOrSpecialErrorString = Singleton<LanguageManager>.Instance.GetWord("USERNAME_CANT_START_WITH_NUM_OR_SPECIAL", null, false);
    }

    /// <summary>
    /// Activation can change HasActivatedLearningKit, so the bind button's visibility is checked
    /// again.
    /// </summary>
    private void OnActivationSuccess()
    {
        CheckConditionAndShowBindAccountBtn();
    }

    private void InitBindingAccPanel()
    {
        // Shows or hides the external login row and adjusts the spacing of the existing-account
        // layout to match.
        bool isSupportExternalLogin = GameManager.GetIsSupportExternalLogin();
        externalLoginObject.SetActive(isSupportExternalLogin);
        existingAccObjectVerticalLayoutGroup.spacing = isSupportExternalLogin
            ? ExistingAccObjectSpacing_WithExternalLogin
            : ExistingAccObjectSpacing_WithoutExternalLogin;
    }

    /// <summary>
    /// The bind button shows only when the learning kit is activated and IsGuestAccount equals 1.
    /// Any other value, or no activation, hides it, including after a bind succeeds.
    /// </summary>
    private void CheckConditionAndShowBindAccountBtn()
    {
        bool showButton = false;
        if (Singleton<AccountManager>.Instance.HasActivatedLearningKit)
        {
            showButton = Singleton<AccountManager>.Instance.IsGuestAccount == 1;
        }
        bindingAndLoginBtn.gameObject.SetActive(showButton);
    }

    /// <summary>
    /// Clears the given input fields whether isActive is true or false, so a panel always opens or
    /// closes with empty fields. It then sets every panel to isActive. A null array skips that
    /// step, which OnForgetPasswordBtnClick uses to keep typed text.
    /// </summary>
    private void SetInputFieldPanelActive(bool isActive, GameObject[] panelObjs, InputField[] inputFields)
    {
        if (inputFields != null)
        {
            foreach (InputField inputField in inputFields)
            {
                inputField.text = "";
            }
        }
        if (panelObjs != null)
        {
            foreach (GameObject panelObj in panelObjs)
            {
                panelObj.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// The overlay is toggled together with the panel, so closing this panel also clears the dim
    /// background.
    /// </summary>
    private void SetBoundSuccessPanelActive(bool isActive)
    {
        boundSuccessPanelObj.SetActive(isActive);
        backgroundOverlayObj.SetActive(isActive);
    }

    /// <summary>
    /// Copies the sign-up username into the email label. On this path the username contains "@" and
    /// was checked as an email. The layout is rebuilt right away so the panel fits the new text
    /// length in the same frame.
    /// </summary>
    private void SetSentEmailPanelActive(bool isActive)
    {
        sentEmailPanelObj.SetActive(isActive);
        userEmailTxt.text = newAccountUserName.text;
        backgroundOverlayObj.SetActive(isActive);
        LayoutRebuilder.ForceRebuildLayoutImmediate(sentEmailPanelObj.GetComponent<RectTransform>());
    }

    /// <summary>
    /// Checks the form locally, before any request. It shows every failing row at once and returns
    /// true if any row failed. A username with "@" skips the length check, since SignUpNewAccount
    /// checks its email format later. Example: username "bob", password "pass1234", confirm
    /// "pass123". The username fails its length check, the password passes, and the mismatch fails,
    /// so two rows show and the result is true.
    /// </summary>
    private bool CheckAndShowNewAccountError()
    {
        bool isUsernameFail = false;
        string usernameFailText = null;
        bool isPasswordFail = false;
        string passwordFailText = null;
        bool isConfirmPasswordFail = false;
        string confirmPasswordFailText = null;

        if (!CheckIfNewAccountUsernameIsEmail() && !CheckIfInputFieldLongEnough(newAccountUserName))
        {
            usernameFailText = usernameLengthErrorString;
            isUsernameFail = true;
        }
        if (!CheckIfInputFieldLongEnough(newAccountPassword))
        {
            passwordFailText = passwordLengthErrorString;
            isPasswordFail = true;
        }
        if (!CheckIfNewAccountPasswordsMatch())
        {
            confirmPasswordFailText = passwordNotMatchErrorString;
            isConfirmPasswordFail = true;
        }
        SetNewAccountPanelWarningTextDisplay(isUsernameFail, usernameFailText, isPasswordFail, passwordFailText, isConfirmPasswordFail, confirmPasswordFailText);
        return isUsernameFail || isPasswordFail || isConfirmPasswordFail;
    }

    /// <summary>
    /// Maps a username error sent back by the server to its cached message and shows it on the
    /// username row only. For any other error type the text stays empty, so the row shows with
    /// whatever message it last held.
    /// </summary>
    private void ShowNewAccountUsernameResponsedError(AccountManager.ErrorType errorType)
    {
        string errorText = "";
        switch (errorType)
        {
            case AccountManager.ErrorType.UsernameContainsSpaceSpecial:
                errorText = usernameContainsSpaceOrSpecialErrorString;
                break;
            case AccountManager.ErrorType.UsernameStartWithNumAndSpecial:
                errorText = usernameStartWithNumOrSpecialErrorString;
                break;
            case AccountManager.ErrorType.EmailAlreadyUsed:
                errorText = emailAddressAlreadyUsedErrorString;
                break;
            case AccountManager.ErrorType.UsernameAlreadyUsed:
                errorText = usernameAlreadyUsedErrorString;
                break;
        }
        SetNewAccountPanelWarningTextDisplay(true, errorText, false, null, false, null);
    }

    /// <summary>
    /// Every row's fail object follows its flag, but a label is rewritten only when its text is
    /// non-empty. Calling it with all false and null hides the rows and keeps their old text. The
    /// forced rebuild lets the panel resize around the rows that appeared or disappeared.
    /// </summary>
    private void SetNewAccountPanelWarningTextDisplay(bool isUsernameFail, string usernameFailText, bool isPasswordFail, string passwordFailText, bool isConfirmPasswordFail, string confirmPasswordFailText)
    {
        newAccountUsernameFailObj.SetActive(isUsernameFail);
        newAccountPasswordFailObj.SetActive(isPasswordFail);
        newAccountConfirmPasswordFailObj.SetActive(isConfirmPasswordFail);
        if (!string.IsNullOrEmpty(usernameFailText))
        {
            newAccountUsernameErrorTxt.text = usernameFailText;
        }
        if (!string.IsNullOrEmpty(passwordFailText))
        {
            newAccountPasswordErrorTxt.text = passwordFailText;
        }
        if (!string.IsNullOrEmpty(confirmPasswordFailText))
        {
            newAccountConfirmPasswordErrorTxt.text = confirmPasswordFailText;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(newAccountPanelObj.GetComponent<RectTransform>());
    }

    /// <summary>
    /// A single "@" anywhere marks the username as an email. That choice decides both the skipped
    /// length check and the sent-email path after sign-up.
    /// </summary>
    private bool CheckIfNewAccountUsernameIsEmail()
    {
        return newAccountUserName.text.Contains("@");
    }

    private bool CheckIfInputFieldLongEnough(InputField inputField)
    {
        return inputField.text.Length >= inputFieldMiniLength;
    }

    private bool CheckIfNewAccountPasswordsMatch()
    {
        return newAccountPassword.text == newAccountConfirmPassword.text;
    }

    /// <summary>
    /// A blank field shows the login error at once, with no request. Otherwise the sync runs first
    /// and the login runs inside its success callback. Both requests share one failure handler.
    /// </summary>
    private void Login(string username, string password)
    {
        loginFailObj.SetActive(false);
        if (username == "" || password == "")
        {
            print("username and password cannot be blank");
            loginFailObj.SetActive(true);
            return;
        }
        loginFailObj.SetActive(false);
        print("username ::: " + username);
        Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);

        // Captured by both callbacks. It is false while the sync is still pending and true once
        // the login request has been sent, so onFailure can tell which stage failed.
        bool hasSynchronizedData = false;

        // Closes the login panel, the overlay and the bind button together and clears the
        // credentials, then shows the bound-success panel.
        Action<JSONNode> onLoginSuccess = userDetails =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            SetInputFieldPanelActive(false,
                new GameObject[] { loginAndBindAccountPanelObj, backgroundOverlayObj, bindingAndLoginBtn.gameObject },
                new InputField[] { logingUserName, logingPassword });
            SetBoundSuccessPanelActive(true);
            isJustBindedExistingAcc = true;
        };

        // Wrong credentials show the inline error, and a network error offers a retry with the
        // same credentials. The token and None cases only hide the loading canvas. Any other error
        // is logged once the login has started. Before that it is treated as a sync problem and
        // gets the retry popup.
        Action<AccountManager.ErrorType> onFailure = errorType =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            switch (errorType)
            {
                case AccountManager.ErrorType.IncorrectUsernameOrPassword:
                    loginFailObj.SetActive(true);
                    return;
                case AccountManager.ErrorType.NetworkError:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, () => Login(username, password));
                    return;
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                    return;
            }
            if (hasSynchronizedData)
            {
                Singleton<MicroBehaviourManager>.instance.AddViewLoginErrorLog();
                return;
            }
            GameManager.PopupGeneralNetworkErrorPanel(true, true, () => Login(username, password));
        };

        Action onSyncSuccess = () =>
        {
            hasSynchronizedData = true;
            Singleton<AccountManager>.Instance.Login(username, password, onLoginSuccess, onFailure);
        };
        // Passes onFailure to the sync as well, so a sync error goes through the same switch with
        // hasSynchronizedData still false.
        Singleton<AccountManager>.Instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, onSyncSuccess, onFailure);
    }

    /// <summary>
    /// Shows a localized general login failure with a single Close button that has no callback.
    /// EdmodoLogin calls it when the token login fails after the sync.
    /// </summary>
    private void ShowLoginErrorPopup()
    {
        List<AlertPopupButtonDetails> buttons = new List<AlertPopupButtonDetails>();
        AlertPopupButtonDetails closeButton = new AlertPopupButtonDetails("CLOSE", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, null);
        buttons.Add(closeButton);
        GameUtil.CreateAlertPopupInstance(AlertPopupDetails.CreateLocalizedAlertPopupDetails(null, "LOGIN_GENERAL_FAIL", buttons, null, null)).Show();
    }

    /// <summary>
    /// Follows the same sync-then-login order as Login, but sends the stored edmodoAccessToken
    /// instead of credentials. On success it closes the base binding panel rather than the login
    /// form.
    /// </summary>
    private void EdmodoLogin()
    {
        Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);

        bool hasSynchronizedData = false;

        Action<JSONNode> onLoginSuccess = userDetails =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            SetInputFieldPanelActive(false,
                new GameObject[] { bindingAccountPanelObj, backgroundOverlayObj, bindingAndLoginBtn.gameObject },
                null);
            SetBoundSuccessPanelActive(true);
            isJustBindedExistingAcc = true;
        };

        // There is no inline error here, so a failure after the sync shows ShowLoginErrorPopup,
        // and one before it offers a network retry. EdmodoStudentLoginBlocked joins the token
        // cases that only hide the loading canvas.
        Action<AccountManager.ErrorType> onFailure = errorType =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            switch (errorType)
            {
                case AccountManager.ErrorType.NetworkError:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, EdmodoLogin);
                    return;
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                case AccountManager.ErrorType.EdmodoStudentLoginBlocked:
                    return;
            }
            if (hasSynchronizedData)
            {
                ShowLoginErrorPopup();
                return;
            }
            GameManager.PopupGeneralNetworkErrorPanel(true, true, EdmodoLogin);
        };

        Action onSyncSuccess = () =>
        {
            hasSynchronizedData = true;
            Singleton<AccountManager>.Instance.EdmodoLogin(edmodoAccessToken, onLoginSuccess, onFailure);
        };
        Singleton<AccountManager>.Instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, onSyncSuccess, onFailure);
    }

    private void EdmodoLoginAborted()
    {
        print("EdmodoLoginAborted");
    }

    /// <summary>
    /// An email-shaped username gets its format checked before any request, and an invalid one
    /// shows the error on the username row. A valid username goes through sync, then Register.
    /// </summary>
    private void SignUpNewAccount()
    {
        string username = newAccountUserName.text;
        string password = newAccountPassword.text;
        print("username ::: " + username);
        if (CheckIfNewAccountUsernameIsEmail() && !Singleton<GameManager>.Instance.CheckIfEmailInputValid(newAccountUserName))
        {
            SetNewAccountPanelWarningTextDisplay(true, emailAddressInvalidErrorString, false, null, false, null);
            return;
        }
        Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);

        bool hasSynchronizedData = false;

        // After sign-up, an email-shaped username is saved as AccountManager.UserEmail and leads
        // to the sent-email panel. Any other username leads straight to the bound-success panel.
        Action<JSONNode> onLoginSuccess = userDetails =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            SetInputFieldPanelActive(false,
                new GameObject[] { newAccountPanelObj, backgroundOverlayObj, bindingAndLoginBtn.gameObject },
                new InputField[] { logingUserName, logingPassword });
            isJustBindedExistingAcc = false;
            if (CheckIfNewAccountUsernameIsEmail())
            {
                Singleton<AccountManager>.Instance.UserEmail = newAccountUserName.text;
                AfterSentEmailAction();
                return;
            }
            SetBoundSuccessPanelActive(true);
        };

        // Username errors from the server show on the form. A GeneralError that carries at least
        // one non-empty message out of two shows both joined in a non-localized popup with Close
        // and Retry. Without messages, and for unlisted errors, the network retry popup appears
        // instead. Retry calls SignUpNewAccount, which reads the fields again.
        Action<AccountManager.ErrorType, string[]> onFailure = (errorType, errorArray) =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            switch (errorType)
            {
                case AccountManager.ErrorType.EmailAlreadyUsed:
                case AccountManager.ErrorType.UsernameAlreadyUsed:
                case AccountManager.ErrorType.UsernameContainsSpaceSpecial:
                case AccountManager.ErrorType.UsernameStartWithNumAndSpecial:
                    ShowNewAccountUsernameResponsedError(errorType);
                    return;
                case AccountManager.ErrorType.GeneralError:
                    if (errorArray != null && errorArray.Length >= 2
                        && (!string.IsNullOrEmpty(errorArray[0]) || !string.IsNullOrEmpty(errorArray[1])))
                    {
                        AlertPopupButtonDetails closeButton = new AlertPopupButtonDetails("CLOSE", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, null);
                        AlertPopupButtonDetails retryButton = new AlertPopupButtonDetails("RETRY", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, SignUpNewAccount);
                        List<AlertPopupButtonDetails> buttons = new List<AlertPopupButtonDetails>();
                        buttons.Add(closeButton);
                        buttons.Add(retryButton);
                        AlertPopupTextDetails titleDetails = AlertPopupTextDetails.CreateAlertPopupTextDetails_Localized("ERROR_MESSAGE", Array.Empty<string>());
                        AlertPopupTextDetails messageDetails = AlertPopupTextDetails.CreateAlertPopupTextDetails_NonLocalized(errorArray[0] + " " + errorArray[1], LanguageManager.LangType.English);
                        GameUtil.CreateAlertPopupInstance(new AlertPopupDetails(titleDetails, messageDetails, buttons, null, null), "Prefabs/LCGeneralPopupCanvas_Type2").Show();
                        return;
                    }
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, SignUpNewAccount);
                    return;
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                    return;
            }
            GameManager.PopupGeneralNetworkErrorPanel(true, true, SignUpNewAccount);
        };

        // The sync reports only an error type, so this adapter supplies two empty strings. A
        // GeneralError from the sync therefore fails the message check and falls through to the
        // network retry popup.
        Action<AccountManager.ErrorType> onSyncFailure = error =>
        {
            if (onFailure != null)
            {
                onFailure(error, new string[] { "", "" });
            }
        };

        Action onSyncSuccess = () =>
        {
            hasSynchronizedData = true;
            Singleton<AccountManager>.Instance.Register(username, password, onLoginSuccess, onFailure);
        };
        Singleton<AccountManager>.Instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, onSyncSuccess, onSyncFailure);
    }

    /// <summary>
    /// Asks the server to send the verification email again. Success restarts the resend timer and
    /// refreshes the sent-email panel. Token and None errors only hide the loading canvas, and any
    /// other error offers a retry of SendEmail.
    /// </summary>
    private void SendEmail()
    {
        Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);

        Action onSuccess = () =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            AfterSentEmailAction();
        };

        Action<AccountManager.ErrorType> onFailure = errorType =>
        {
            Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
            switch (errorType)
            {
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                    return;
            }
            GameManager.PopupGeneralNetworkErrorPanel(true, true, SendEmail);
        };

        Singleton<AccountManager>.Instance.RequestVerifyEmail(onSuccess, onFailure);
    }

    /// <summary>
    /// Starts the resend countdown before showing the panel, so the panel appears with the timer
    /// already running.
    /// </summary>
    private void AfterSentEmailAction()
    {
        resendEmailTimerController.StartCounting();
        SetSentEmailPanelActive(true);
    }

    public void OnBindingAccountBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAcc");
        bindingAccountPanelObj.SetActive(true);
        backgroundOverlayObj.SetActive(true);
    }

    public void OnBindingAccountPanelCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAccDetails_CloseDesc");
        bindingAccountPanelObj.SetActive(false);
        backgroundOverlayObj.SetActive(false);
    }

    /// <summary>
    /// Swaps the base panel for the login form with empty fields while the overlay stays on. It
    /// also hides any login error left from an earlier attempt.
    /// </summary>
    public void OnExistingAccountBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAccDetails_ExistingAcc");
        SetInputFieldPanelActive(true,
            new GameObject[] { loginAndBindAccountPanelObj, backgroundOverlayObj },
            new InputField[] { logingUserName, logingPassword });
        bindingAccountPanelObj.SetActive(false);
        loginFailObj.SetActive(false);
    }

    /// <summary>
    /// Opens the sign-up form with all three fields empty and every error row hidden.
    /// </summary>
    public void OnNewAccountBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAccDetails_NewAcc");
        SetInputFieldPanelActive(true,
            new GameObject[] { newAccountPanelObj, backgroundOverlayObj },
            new InputField[] { newAccountUserName, newAccountPassword, newAccountConfirmPassword });
        bindingAccountPanelObj.SetActive(false);
        SetNewAccountPanelWarningTextDisplay(false, null, false, null, false, null);
    }

    /// <summary>
    /// Stops with a logged error if there is no login URL. Otherwise it opens the URL in a web view
    /// with cookies cleared, so no earlier session is reused.
    /// </summary>
    public void OnEdmodoLoginBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAccDetails_EdmodoAcc");
        string loginUrl = EdmodoConfig.GetLoginURL();
        if (string.IsNullOrEmpty(loginUrl))
        {
            Debug.LogError("edmodoLoginURL is null. Cannot do edmodo login.");
            return;
        }
        print(loginUrl);
        UniWebViewController uniWebViewController = GameManager.TryOpenURLWithUniWebView(loginUrl, true, false, null, true, "");
        if (uniWebViewController != null)
        {
            UniWebView webView = uniWebViewController.UniWebViewObj;
            UniWebView.ClearCookies();
            // Registers the callback scheme so a redirect to it arrives as OnMessageReceived,
            // where the page would otherwise load it as a normal URL.
            webView.AddUrlScheme(EdmodoConfig.GetLoginCallbackURLScheme());
            // Closes the web view and reads access_token from the message arguments. If the read
            // throws, the token stays empty. A non-empty token is stored and EdmodoLogin starts;
            // an empty one ends in EdmodoLoginAborted.
            webView.OnMessageReceived += (view, message) =>
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    view.SetShowToolbar(false, false, true, false);
                }
                uniWebViewController.CloseWebView();
                print(message.RawMessage);
                string accessToken = "";
                try
                {
                    accessToken = message.Args["access_token"];
                }
                catch
                {
                    print("Can not obtain the access_token");
                }
                if (!string.IsNullOrEmpty(accessToken))
                {
                    edmodoAccessToken = accessToken;
                    EdmodoLogin();
                    return;
                }
                EdmodoLoginAborted();
            };
        }
    }

    public void OnGoogleLoginBtnClick()
    {
    }

    /// <summary>
    /// Closes the login form and overlay and clears both credential fields, which leaves the
    /// binding flow with no panel open.
    /// </summary>
    public void OnLoginPanelCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindExistingAcc_CloseDesc");
        SetInputFieldPanelActive(false,
            new GameObject[] { loginAndBindAccountPanelObj, backgroundOverlayObj },
            new InputField[] { logingUserName, logingPassword });
    }

    public void OnLoginBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindExistingAcc_Submit");
        Login(logingUserName.text, logingPassword.text);
    }

    public void OnNewAccountPanelCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindNewAcc_CloseDesc");
        SetInputFieldPanelActive(false,
            new GameObject[] { newAccountPanelObj, backgroundOverlayObj },
            new InputField[] { newAccountUserName, newAccountPassword, newAccountConfirmPassword });
    }

    /// <summary>
    /// Sends the sign-up request only when the local check finds no errors. A failed check leaves
    /// its rows showing.
    /// </summary>
    public void OnNewAccountPanelSignUpBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindNewAcc_Submit");
        if (!CheckAndShowNewAccountError())
        {
            SignUpNewAccount();
        }
    }

    /// <summary>
    /// Closes the success panel and overlay, then raises the event if anything is subscribed,
    /// passing which path completed.
    /// </summary>
    public void OnBoundSuccessOKBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindAccSuccess_OK");
        SetBoundSuccessPanelActive(false);
        if (BindAccConfirmedSuccessEvent != null)
        {
            BindAccConfirmedSuccessEvent(isJustBindedExistingAcc);
        }
    }

    /// <summary>
    /// Closing the sent-email panel leads to the bound-success panel. Its OK button then raises
    /// BindAccConfirmedSuccessEvent with false, which sign-up set.
    /// </summary>
    public void OnSentEmailCloseBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_EmailActivation_CloseDesc");
        SetSentEmailPanelActive(false);
        SetBoundSuccessPanelActive(true);
    }

    /// <summary>
    /// Starts a new verification email request. If it succeeds, AfterSentEmailAction restarts the
    /// countdown.
    /// </summary>
    public void OnSentEmailSendAgainBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_EmailActivation_ResendEmail");
        SendEmail();
    }

    /// <summary>
    /// Hides the login form while the forgot-password page is open and shows it again when the page
    /// closes. The null field arrays keep the typed username and password.
    /// </summary>
    public void OnForgetPasswordBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Learning Kit", "tap_LearningKit_BindExistingAcc_ForgotPassword");
        SetInputFieldPanelActive(false, new GameObject[] { loginAndBindAccountPanelObj }, null);
        Action<bool> onClosed = isAllow =>
        {
            SetInputFieldPanelActive(true, new GameObject[] { loginAndBindAccountPanelObj }, null);
        };
        GameManager.OpenURL(GameDataConstant.ForgotPasswordUrl, true, false, onClosed, true, "");
    }
}
