/*
 * Runs the login panel's sign-in flows: username and password, Edmodo through an in-app web view,
 * and guest login. Each of the first two first asks AccountManager to sync local data to the
 * server, and only when that succeeds does it start the actual login. A flag captured by the
 * closures tells the shared failure handler whether the error came from the sync or from the
 * login. On success the panel is hidden and LoginSuccessEvent fires. All visual state goes through
 * LCLoginUIManager, and the button handlers log analytics before calling the private flows.
 */
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using Edmodo;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LCLoginManager : MonoBehaviour
{
    /// <summary>
    /// Raised after a successful username/password or Edmodo login, once the panel is hidden;
    /// GuestLogin uses the caller's callbacks and does not raise it.
    /// </summary>
    public static event Action LoginSuccessEvent;

    public LCLoginUIManager uiManager;

    /// <summary>
    /// Set by the web-view message handler and read by EdmodoLogin, so a retry from the
    /// network-error popup reuses the same token.
    /// </summary>
    private string edmodoAccessToken;

    public VerifyAppData verifyAppData;

    void Start()
    {
        uiManager.InitUI(GameManager.GetIsSupportExternalLogin());

        // This one-shot flag is cleared after use, so the panel opens automatically only on the
        // first Start that sees it set.
        if (GameDataCtx.IsLevelMapDefaultShowLoginPanel)
        {
            uiManager.ShowLoginPanel(true);
            GameDataCtx.IsLevelMapDefaultShowLoginPanel = false;
        }
    }

    public void OpenLoginPanel(bool isClearDisplay)
    {
        uiManager.ShowLoginPanel(isClearDisplay);
    }

    private void CloseLoginPanel()
    {
        uiManager.HideLoginPanel();
    }

    private void Login()
    {
        string username = uiManager.GetInputUsername();
        string password = uiManager.GetInputPassword();

        // Only exactly empty strings are rejected here; whitespace-only input is sent to the
        // server.
        if (username == "" || password == "")
        {
            print("username and password cannot be blank");
            uiManager.ShowLoginFailed();

            return;
        }

        print("username ::: " + username);

        uiManager.ShowLoginInProgress();

        // Captured by both closures: it stays false while the sync runs and becomes true once
        // login starts, so the failure handler knows which stage failed.
        bool hasSynchronizedData = false;

        Action<JSONNode> onLoginSuccess = delegate (JSONNode userDetails)
        {
            uiManager.ShowLoginProgressFinished();
            uiManager.HideLoginPanel();

            LoginSuccessEvent?.Invoke();
        };

        // Shared by the sync and login calls. On wrong credentials the inline message shows. On a
        // network error a popup offers Login as the retry, which re-reads the fields. Blocked or
        // general errors only log if the sync had finished, or else show the network popup. Any
        // other error type only hides the loading canvas.
        Action<AccountManager.ErrorType> onFailure = delegate (AccountManager.ErrorType errorType)
        {
            uiManager.ShowLoginProgressFinished();

            switch (errorType)
            {
			    case AccountManager.ErrorType.IncorrectUsernameOrPassword:
                    uiManager.ShowLoginFailed();
                    break;

                case AccountManager.ErrorType.NetworkError:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, Login);
                    break;

                case AccountManager.ErrorType.EdmodoStudentLoginBlocked:
                case AccountManager.ErrorType.GeneralError:
                    if (hasSynchronizedData)
                    {
                        Singleton<MicroBehaviourManager>.instance.AddViewLoginErrorLog();
                    }
                    else
                    {
                        GameManager.PopupGeneralNetworkErrorPanel(true, true, Login);
                    }
                    break;
            }
        };

        //Sync, then login
        Action syncedThenLogin = delegate ()
        {
            hasSynchronizedData = true;
            Singleton<AccountManager>.Instance.Login(username, password, onLoginSuccess, onFailure);
        };

        // The sync runs first, and syncedThenLogin is its success path, so no login request is
        // sent if the sync fails.
        Singleton<AccountManager>.Instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, syncedThenLogin, onFailure);
    }

    /// <summary>
    /// Follows the same sync-then-login order as Login, but with the stored Edmodo token. There is
    /// no wrong-credentials case, and a general error after sync also shows the localized failure
    /// popup.
    /// </summary>
    private void EdmodoLogin()
	{
        uiManager.ShowLoginInProgress();

        bool hasSynchronizedData = false;

        Action<JSONNode> onLoginSuccess = delegate (JSONNode userDetails)
        {
            uiManager.ShowLoginProgressFinished();
            uiManager.HideLoginPanel();

            LoginSuccessEvent?.Invoke();
        };

        Action<AccountManager.ErrorType> onFailure = delegate (AccountManager.ErrorType errorType)
        {
            uiManager.ShowLoginProgressFinished();

            switch (errorType)
            {
                case AccountManager.ErrorType.NetworkError:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, EdmodoLogin);
                    break;

                case AccountManager.ErrorType.GeneralError:
                    if (hasSynchronizedData)
					{
                        ShowLoginErrorPopup();

                        Singleton<MicroBehaviourManager>.instance.AddViewLoginErrorLog();
                    }
					else
					{
                        GameManager.PopupGeneralNetworkErrorPanel(true, true, EdmodoLogin);
                    }
                    break;
            }
        };

        //Sync, then login
        Action syncedThenLogin = delegate ()
        {
            hasSynchronizedData = true;
            Singleton<AccountManager>.Instance.EdmodoLogin(this.edmodoAccessToken, onLoginSuccess, onFailure);
        };

        Singleton<AccountManager>.Instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, syncedThenLogin, onFailure);
    }

    private void EdmodoLoginAborted()
    {
        print("EdmodoLoginAborted");
    }

    private void GoogleLogin(string authCode)
    {
    }

    /// <summary>
    /// Builds a single CLOSE button and a localized message with key LOGIN_GENERAL_FAIL, then shows
    /// it.
    /// </summary>
    private void ShowLoginErrorPopup()
    {
        var closeButton = new AlertPopupButtonDetails("CLOSE", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, null);
        var alertPopupButtonDetailsList = new List<AlertPopupButtonDetails>();
        alertPopupButtonDetailsList.Add(closeButton);
        var alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(null, "LOGIN_GENERAL_FAIL", alertPopupButtonDetailsList);
        var alertPopup = GameUtil.CreateAlertPopupInstance(alertPopupDetails);

        alertPopup.Show();
    }

    /// <summary>
    /// Only the loading canvas is handled here; hiding it and closing the panel are left to the
    /// caller's onSuccess and onFailure.
    /// </summary>
    public void GuestLogin(Action<JSONNode> onSuccess, Action<AccountManager.ErrorType> onFailure)
    {
        uiManager.ShowLoginInProgress();

        Singleton<AccountManager>.Instance.GuestLogin(onSuccess, onFailure);
    }

    public void GoogleLoginSilently(Action afterAction = null)
    {
    }

    // UI Event Trigger Functions
    // DO NOT call any of these methods from script.
    // These methods belong to UI Event only.
    public void OnOpenLoginPanelBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent(PLLog.Element.Button, PLLog.TouchEventType.TouchEventTypeTouchUp, "Login", "open_login_panel");


        Singleton<MicroBehaviourManager>.instance.AddClickLoginGoBtnLog();

        OpenLoginPanel(true);
	}

	public void OnCloseLoginPanelBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent(PLLog.Element.Button, PLLog.TouchEventType.TouchEventTypeTouchUp, "Login", "close_login_panel");

        Singleton<MicroBehaviourManager>.instance.AddClickLoginCrossBtnLog();

        CloseLoginPanel();
    }

    public void OnLoginBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent(PLLog.Element.Button, PLLog.TouchEventType.TouchEventTypeTouchUp, "Login", "login");

        Singleton<MicroBehaviourManager>.instance.AddClickLoginLog();

        Login();
    }

    /// <summary>
    /// The panel closes before the URL opens, and the callback reopens it without clearing the
    /// fields, so typed text survives. The isAllow value is ignored.
    /// </summary>
    public void OnForgotPasswordBtnClick()
    {
        string url = GameDataConstant.ForgotPasswordUrl;

        Debug.Log("URL: " + url);

        CloseLoginPanel();

        Action<bool> forgotPasswordAction = delegate (bool isAllow)
        {
            OpenLoginPanel(false);
        };

        GameManager.OpenURL(url, true, true, forgotPasswordAction, true);
    }

    public void OnEdmodoLoginBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent(PLLog.Element.Button, PLLog.TouchEventType.TouchEventTypeTouchUp, "Login", "login_edmodo");

        string loginURL = EdmodoConfig.GetLoginURL();

        // A null or empty URL from EdmodoConfig stops the flow before any web view opens.
        if (string.IsNullOrEmpty(loginURL))
        {
            Debug.LogError("edmodoLoginURL is null. Cannot do edmodo login.");
            return;
        }

        print(loginURL);
        
        // When this returns null, nothing else happens and no message handler is attached.
        var uniWebViewController = GameManager.TryOpenURLWithUniWebView(loginURL, true, false, null, true);

        if (uniWebViewController != null)
        {
            var uniWebView = uniWebViewController.UniWebViewObj;

            // Cleaning Cookies due to a Edmodo bug
            UniWebView.ClearCookies();
                        
            // remember to call this method before Load. Forget it will introduce blank screen issue.
            uniWebView.AddUrlScheme(EdmodoConfig.GetLoginCallbackURLScheme());

            // Fires when the web view reaches the callback URL scheme. The web view closes first,
            // then the access_token argument is read from the message.
            uniWebView.OnMessageReceived += delegate (UniWebView view, UniWebViewMessage message)
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    // fix issue: toolbar still show up when message received.
                    view.SetShowToolbar(false);
                }
                
                uniWebViewController.CloseWebView();
                
                string accessToken = "";
            
                // Any exception while reading the argument is caught and leaves the token empty,
                // which routes to EdmodoLoginAborted instead of login.
                try
                {
                    accessToken = message.Args["access_token"];
                }
                catch
                {
                    print("Can not obtain the access_token");
                }
            
                if (!String.IsNullOrEmpty(accessToken))
                {
                    this.edmodoAccessToken = accessToken;
                    this.EdmodoLogin();
                }
                else
                {
                    this.EdmodoLoginAborted();
                }
            };
        }
    }

    public void OnGoogleLoginBtnClick()
    {
    }
}
