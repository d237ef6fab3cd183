/*
 * Runs the settings panel. It reads sound, language and account state, passes it to a
 * SettingsPanelViewBase view to draw, and turns button clicks into changes to those settings and
 * to login state. Start must run first: it looks up the scene's level manager, which
 * ChangeLanguage later reloads, and sets up the view with the version, base URL and supported
 * languages. Opening the panel goes through a parental gate before ShowMainPanel fills the view.
 * Logout and resend-email run asynchronously through AccountManager callbacks, with a loading
 * canvas shown until a callback arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Dallatix.InAppIAP;

public class SettingsPanelModel : MonoBehaviour
{
    /// <summary>
    /// Sub-panels the view switches between. OnTNCBtnClick passes None to clear them while the
    /// terms panel is shown on top.
    /// </summary>
    public enum PanelType
    {
        None,
        Main,
        Language,
        Logout,
    }

    private LevelMapManager levelMapManager;

    private ChooseLevelManager chooseLevelManager;

    /// <summary>
    /// The model draws no UI itself; every visible change goes through this view. The resend-email
    /// handlers cast it to LCSettingsPanelView, so those buttons need that subclass assigned here
    /// or the cast throws.
    /// </summary>
    public SettingsPanelViewBase view;

    /// <summary>
    /// Start sets it up only when it is assigned, but SendEmail's success path calls StartCounting
    /// on it, so resending email needs it set.
    /// </summary>
    public ResendEmailTimerController resendEmailTimer;

    public TNCPanelManager tncPanelManager;

    void Start(){
        // Only LevelMap and StageMap get a manager lookup. In any other scene both fields stay
        // null and ChangeLanguage reloads nothing.
        switch(Dallatix.Core.GameUtil.GetCurrentSceneMappingScene()){
            case SceneMapping.Scene.LevelMap:
                chooseLevelManager = FindObjectOfType<ChooseLevelManager>();
            break;
            case SceneMapping.Scene.StageMap:
                levelMapManager = FindObjectOfType<LevelMapManager>();
            break;
        }

        // Init
        string versionNumberString = Dallatix.Core.GameUtil.GetVersionNumberString(true);
        // The supported language list goes to the view once here, so the view builds its language
        // choices before the panel is first shown.
        view.InitUI(versionNumberString, GameConfig.BaseURL, Singleton<LanguageManager>.Instance.GetSupportedLangType());

        if (resendEmailTimer){
            resendEmailTimer.Init("RESEND_EMAIL");
        }
    }

    /// <summary>
    /// Reads state fresh each time the gate is passed, so changes made elsewhere show on the next
    /// opening. PlayerPrefs.GetInt returns 0 for a missing key, so with no saved preference BGM and
    /// SFX show as off, and any stored value other than 1 also counts as off.
    /// </summary>
    void ShowMainPanel(){
        // BGM
        bool isBGMOn = PlayerPrefs.GetInt("useMusic") == 1;

        // SFX
        bool isSFXOn = PlayerPrefs.GetInt("useSound") == 1;

        // Logout
        bool isShowLogout = Singleton<AccountManager>.Instance.GetHasToken() && Singleton<AccountManager>.Instance.IsGuestAccount == 0;
        // Email not Verified
        bool isShowEmailNotVerified = !Singleton<AccountManager>.Instance.HasVerifiedEmail;

        print("Is BGM on = " + isBGMOn);
        print("Is SFX on = " + isSFXOn);
        print("Current Language = " + Singleton<LanguageManager>.instance.Lang);
        print("Is show logout = " + isShowLogout);

        // Logout shows only when there is a token and IsGuestAccount is 0; a guest with a token
        // (IsGuestAccount 1) gets false. The email notice shows whenever HasVerifiedEmail is
        // false.
        view.ShowMainPanel(isBGMOn, isSFXOn, Singleton<LanguageManager>.instance.Lang, isShowLogout, isShowEmailNotVerified);
    }

    void HideAll(){
        view.HideAll();
    }

    /// <summary>
    /// The language is set first so that the view label and the reloaded level data both read the
    /// new value. The panel then returns to Main, closing the language list.
    /// </summary>
    public void ChangeLanguage(LanguageManager.LangType langTypeToChange){
        Singleton<LanguageManager>.instance.Lang = langTypeToChange;
        view.SetLanguageDisplay(Singleton<LanguageManager>.instance.Lang);
        
        view.SwitchPanel(PanelType.Main);

        // Reloads level or stage data so that text from the server follows the new language. Both
        // managers are found in Start, so Start must have run before this call.
        switch(Dallatix.Core.GameUtil.GetCurrentSceneMappingScene()){
            case SceneMapping.Scene.LevelMap:
                chooseLevelManager.GetAllLevels();
            break;
            case SceneMapping.Scene.StageMap:
                levelMapManager.updateStageLanguage = true;
                levelMapManager.GetStageLevels();
            break;
        }
    }

    /// <summary>
    /// onSuccess runs after the loading canvas is hidden and the resend timer has started. The
    /// view's sent-email panel is passed in here from OnResendEmailBtnClick.
    /// </summary>
    void SendEmail(System.Action onSuccess = null)
    {
        Singleton<Dallatix.Core.GameUtil>.Instance.ShowLoadingCanvas();
        System.Action onSucceed = delegate
        {
            Singleton<Dallatix.Core.GameUtil>.Instance.HideLoadingCanvas();
            resendEmailTimer.StartCounting();
            if (onSuccess != null)
            {
                onSuccess();
            }
        };
        System.Action<AccountManager.ErrorType> onFailed = delegate (AccountManager.ErrorType errorType)
        {
            Singleton<Dallatix.Core.GameUtil>.Instance.HideLoadingCanvas();
            // NetworkError and every other error not listed offer a retry popup. The four listed
            // cases only hide the loading canvas and show nothing.
            switch (errorType)
            {
                case AccountManager.ErrorType.NetworkError:
                    // The retry calls SendEmail again with the same onSuccess, so a later success
                    // still opens the sent-email panel. Each failure shows a new popup.
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, () => {
                        SendEmail(onSuccess);
                    });
                break;
                case AccountManager.ErrorType.None:
                case AccountManager.ErrorType.TokenExpired:
                case AccountManager.ErrorType.OtherDeviceLoggedIn:
                case AccountManager.ErrorType.TokenInvalid:
                break;
                case AccountManager.ErrorType.GeneralError:
                default:
                    GameManager.PopupGeneralNetworkErrorPanel(true, true, () => {
                        SendEmail(onSuccess);
                    });
                break;
            }
        };
        Singleton<AccountManager>.Instance.RequestVerifyEmail(onSucceed, onFailed);
    }

    /// <summary>
    /// onSucceed does not hide the loading canvas; the scene load in ActionAfterLogout replaces the
    /// screen.
    /// </summary>
    public void Logout(){
        print("Normal Logout");
        Singleton<Dallatix.Core.GameUtil>.Instance.ShowLoadingCanvas();
        System.Action onSucceed = delegate
        {
            ActionAfterLogout();
        };

        System.Action<AccountManager.ErrorType> onFailed = delegate (AccountManager.ErrorType errorType)
        {
            Singleton<Dallatix.Core.GameUtil>.Instance.HideLoadingCanvas();
            // Token expired, token invalid and other device logged in are not offered a force logout
            if (errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.TokenExpired && errorType != AccountManager.ErrorType.OtherDeviceLoggedIn && errorType != AccountManager.ErrorType.TokenInvalid)
            {
                // Any error other than the four excluded ones lets the user choose a local force
                // logout instead.
                ShowForceLogoutPopup();
            }
        };

        Singleton<AccountManager>.Instance.Logout(onSucceed, onFailed);
    }

    private void ShowForceLogoutPopup(){
        List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails> alertPopupButtonDetailsList = new List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails>();
        Dallatix.UI.AlertPopup.AlertPopupButtonDetails cancelButtonInfo = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("BACK", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, false, true, null);
        Dallatix.UI.AlertPopup.AlertPopupButtonDetails confirmButtonInfo = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("COMFIRM_FORCE_LOGOUT", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, ForceLogout);
        alertPopupButtonDetailsList.Add(cancelButtonInfo);
        alertPopupButtonDetailsList.Add(confirmButtonInfo);
        Dallatix.UI.AlertPopup.AlertPopupDetails alertPopupDetails = Dallatix.UI.AlertPopup.AlertPopupDetails.CreateLocalizedAlertPopupDetails(null, "ASK_FOR_FORCE_LOGOUT", alertPopupButtonDetailsList);
        Dallatix.Core.GameUtil.CreateAlertPopupInstance(alertPopupDetails).Show();
    }

    /// <summary>
    /// Called from the confirm button of the force-logout popup. It runs ActionAfterLogout straight
    /// after AccountManager.ForceLogout, without waiting for a callback.
    /// </summary>
    private void ForceLogout(){
        Singleton<Dallatix.Core.GameUtil>.Instance.ShowLoadingCanvas();
        Singleton<AccountManager>.Instance.ForceLogout();
        ActionAfterLogout();
    }

    /// <summary>
    /// Only the MERS and LearningCenter modes load a scene. In any other GameMode neither branch
    /// runs and nothing is loaded.
    /// </summary>
    private void ActionAfterLogout(){
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS){
            Singleton<Dallatix.Core.GameUtil>.Instance.LoadScene(SceneMapping.Scene.Login);
        }else if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter){
            // The flag is set before the scene load so that the level map reads it when the app
            // data scene hands off.
            GameDataCtx.IsLevelMapDefaultShowLoginPanel = false;
            Singleton<Dallatix.Core.GameUtil>.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
        }
    }
    
    /***********/
    /* Buttons */
    /***********/
    public void OnSettingsBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "open_settings_panel");
        Singleton<MicroBehaviourManager>.instance.AddClickSettingLog();
        System.Action<bool> onCheckComplete = delegate(bool isCorrect){
            if (isCorrect){
               ShowMainPanel();
            }
        };
        // ShowMainPanel runs only when the gate reports a correct answer. On a failed check
        // nothing opens, but the click events above are already logged.
        GameManager.GenerateAndShowParentalGate(true, onCheckComplete);
    }

    public void OnCloseSettingsBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingCrossBtnLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "close_settings_panel");
        HideAll();
    }

    public void OnLanguageBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_language");
        view.SwitchPanel(PanelType.Language);
    }

    public void OnCloseLanguagePanelBtnClick(){
        view.SwitchPanel(PanelType.Main);
    }

    public void OnAboutUsBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_AboutUs");
        GameManager.OpenURL(GameDataConstant.AboutUsUrl, false, false, null, true, "");
    }
    public void OnGetSupportBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_GetSupport");
        GameManager.OpenURL(GameDataConstant.GetSupportUrl, false, false, null, true, "");
    }

    public void OnTurnBGMOnBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingMusicLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "music_on");

        // ToggleMusic flips the stored state instead of setting it. The view is then told the new
        // state so the shown button matches the toggle.
        Singleton<SoundManager>.instance.ToggleMusic();
        Singleton<BackgroundSoundManager>.instance.PlayBackgroundMusic();
        view.SetBGMDisplay(true);
    }
    
    public void OnTurnBGMOffBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingMusicLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "music_off");

        Singleton<SoundManager>.instance.ToggleMusic();
        Singleton<BackgroundSoundManager>.instance.StopMusic();
        view.SetBGMDisplay(false);
    }

    public void OnTurnSFXOnBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingSoundLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "sound_on");

        // ToggleSound flips the state as well. Unlike BGM there is no player to start or stop, so
        // only the display needs updating.
        Singleton<SoundManager>.instance.ToggleSound();
        view.SetSFXDisplay(true);
    }

    public void OnTurnSFXOffBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingSoundLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "sound_off");

        Singleton<SoundManager>.instance.ToggleSound();
        view.SetSFXDisplay(false);
    }

    public void OnLogoutBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_LogoutButton");
        view.SwitchPanel(PanelType.Logout);
    }

    public void OnLogoutConfirmBtnClick(){
        Singleton<MicroBehaviourManager>.instance.AddClickSettingLogoutLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "logout");
        
        // Reached only from the confirm step of the logout panel, so one tap on the logout button
        // never logs out.
        Logout();
    }

    public void OnLogoutCancelBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_cancel_logout");
        view.SwitchPanel(PanelType.Main);
    }

    public void OnResendEmailBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_ResendEmail");
        // The panels are hidden before the request so that only the loading canvas shows. On
        // success the cast view shows its sent-email panel.
        view.HideAll();
        SendEmail(((LCSettingsPanelView)(view)).ShowSentEmailPanel);
    }

    public void OnSentEmailOKBtnClick(){
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Settings", "tap_Settings_ResendEmailSuccess_OK");
        ((LCSettingsPanelView)(view)).HideSentEmailPanel();
    }

    public void OnTNCBtnClick(){
        // None hides the settings sub-panels while the terms panel is open. The onClose callback
        // brings back Main when it closes.
        view.SwitchPanel(PanelType.None);
        System.Action onClose = delegate(){
            view.SwitchPanel(PanelType.Main);
        };
        tncPanelManager.Show(false, onClose);
    }
}
