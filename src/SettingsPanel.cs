using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Setting panel control class
/// 設定パネル制御クラス
/// </summary>
public class SettingsPanel : MonoBehaviour
{


    /// <summary>
    /// Setting panel, select Music, Sound, Language panel
    /// 設定パネル パネル、音楽、言語、ログアウト選択
    /// </summary>
	public GameObject settingsMainPanel;

    /// <summary>
    /// Setting panel help page panel
    /// 設定パネル ヘルプページパネル
    /// </summary>
    public GameObject settingsHelpPanel;

    /// <summary>
    /// Setting panel logout page panel
    /// 設定パネル ログアウトページパネル
    /// </summary>
    public GameObject settingslogoutPanel;
    /// <summary>
    /// Setting panel openURL page panel
    /// 設定パネル URLを開くページパネル
    /// </summary>
    public GameObject settingsOpenURLPanel;

	/// <summary>
    /// Setting panel language selection panel
    /// 設定パネル 言語選択パネル
    /// </summary>
	public GameObject languageListPanel;

    /// <summary>
    /// Setting panel animator
    /// 設定パネル アニメーターコンポーネント
    /// </summary>
	public Animator settingsPanelAnimator;

    /// <summary>
    /// Language list parent object, language panel needs it to do animation
    /// 言語パネル　言語リスト親オブジェクト、言語パネルはそれを使用しアニメーションを行う
    /// </summary>
	public Transform languagePanelParentTransform;

    [Space (10)]
    /// <summary>
    /// Avatar image
    /// アバター画像
    /// </summary>
    public Image avatarImage;

    /// <summary>
    /// Boy Avatar sprite
    /// 男子アバター スプライト
    /// </summary>
    public Sprite avatarSprite_Boy;

    /// <summary>
    /// Girl Avatar sprite
    /// 女子アバター スプライト
    /// </summary>
    public Sprite avatarSprite_Girl;

    /// <summary>
    /// Username display text
    /// ユーザ名表示文字
    /// </summary>
    public Text usernameText;

    [Space (10)]
    /// <summary>
    /// Music on UI button, means current state is music off, and waiting for user to click it and turn on music
    /// 音楽をオンにするUI ボタン、現在のスタテスは音楽が消えていて、ユーザが音楽をオンをにするボタンをクリックするを待ちます
    /// </summary>
	public GameObject musicOnButton;

    /// <summary>
    /// Music off UI button, means current state is music on, and waiting for user to click it and turn music off
    /// 音楽を消えるUI ボタン、現在のスタテスは音楽が開いていて、ユーザが音楽を消えるボタンをクリックするを待ちます
    /// </summary>
    public GameObject musicOffButton;

    /// <summary>
	/// Sound off on UI button, means current state is sound off, and waiting for user to click it and turn on sound
    /// サウンドをオンにするUI ボタン、現在のスタテスはサウンドが消えていて、ユーザがサウンドをオンをにするボタンをクリックするを待ちます
    /// </summary>
    public GameObject soundOnButton;
    
    /// <summary>
    /// Sound off on UI button, means current state is sound on, and waiting for user to click it and turn off sound
    /// サウンドを消えるUI ボタン、現在のスタテスはサウンドが開いていて、ユーザがサウンドを消えるボタンをクリックするを待ちます
    /// </summary>
    public GameObject soundOffButton;

    /// <summary>
    /// logout on UI button for force logout if user is in guest mode
    /// </summary>
    public GameObject logoutButton;

    /// <summary>
    /// Current language
    /// 現在の言語
    /// </summary>
    public Text languageText;

    /// <summary>
    /// Current server version
    /// 現在のサーバーバージョン
    /// </summary>
    public Text serverText;

    /// <summary>
    /// All the language button appearing in the language selection panel
    /// 言語制作パネルに表示する言語ボタン一覧
    /// </summary>
	public List<LanguageButton> languageButtonList;

    private LevelMapManager levelMapManager;

    private ChooseLevelManager chooseLevelManager;

    private LearningCenterLevelManager learningCenterLevelManager;

    private const string GuestDisplayNamePrefix = "Guest_";

    // Use this for initialization
    void Start()
    {
        // Shows the version with a leading "v" followed by the server base URL, so the server in
        // use is visible next to the build.
        serverText.text = "v" + Dallatix.Core.GameUtil.GetVersionNumberString(true) + " " + GameConfig.BaseURL;
        // Only the manager belonging to the current scene is looked up, and the others stay null.
        // ChangeLanguage switches on the same scene value, so it only dereferences the one fetched
        // here.
        switch(Dallatix.Core.GameUtil.GetCurrentSceneMappingScene()){
            case SceneMapping.Scene.LevelMap:
                chooseLevelManager = FindObjectOfType<ChooseLevelManager>();
            break;
            case SceneMapping.Scene.StageMap:
                levelMapManager = FindObjectOfType<LevelMapManager>();
            break;
            case SceneMapping.Scene.LearningCenterLevel:
                learningCenterLevelManager = FindObjectOfType<LearningCenterLevelManager>();
            break;
        }
        // Unity calls OnEnable before Start on first activation, so the first InitDisplay runs
        // before unsupported language buttons are hidden here.
        SetSupportedLanguageButtons();
    }

    /// <summary>
    /// Runs each time the panel is activated, so avatar, name, audio and language are read fresh on
    /// every open.
    /// </summary>
    void OnEnable()
    {
        InitDisplay();
    }

    void InitDisplay()
    {
        SetAvatarImage();
        SetUsername();
        SetCurrentMusicAndSound();
        SetCurrentLanguage();
        SetLanguageButtonHighlight();
        CheckIfShowLogoutButton();
    }

    void SetAvatarImage(){
        if (avatarImage != null){
            // Undefined gender falls back to the boy sprite; any other non-Boy value gets the girl
            // sprite.
            if (Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Boy || Singleton<AccountManager>.instance.UserGender == AccountManager.Gender.Undefined){
                avatarImage.sprite = avatarSprite_Boy;
            }else{
                avatarImage.sprite = avatarSprite_Girl;
            }
        }
    }

    void SetUsername(){
        if (usernameText != null){
            string displayName = Singleton<AccountManager>.instance.DisplayName;
            // Guests get the prefix before line breaks are added, e.g. a display name of "1234"
            // becomes "Guest_1234".
            if (Singleton<AccountManager>.Instance.IsGuestAccount == 1){
                displayName = GuestDisplayNamePrefix + displayName;
            }
            usernameText.gameObject.SetActive(true);
            usernameText.text = Singleton<LanguageManager>.instance.AddLineBreakFromString(displayName);
        }
    }

    void CheckIfShowLogoutButton(){
        // Only a value of exactly 1 hides the button; 0 or any other value shows it.
        if (Singleton<AccountManager>.instance.IsGuestAccount == 1){
            logoutButton.SetActive(false);
        }else{
            logoutButton.SetActive(true);
        }
    }

    /// <summary>
    /// Open settings panel
    /// 設定パネルを開く
    /// </summary>
    public void OpenSettingsPanel()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "open_settings_panel");
        Singleton<MicroBehaviourManager>.instance.AddClickSettingLog();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Close Settings panel
    /// </summary>
    public void CloseSettingsPanel()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingCrossBtnLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "close_settings_panel");
        gameObject.SetActive(false);
        // The language list is hidden and the sub-pages are reset here, so the next open always
        // starts on the main page with the list closed.
        languageListPanel.SetActive(false);
        SwitchToMainPanel();
    }

    /// <summary>
    /// Switch to setting panel help page, show credit page
    /// 設定パネルヘルプページに変更、クレジットページを見せます
    /// </summary>
    public void SwitchToHelpPanel()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "help_button");
        settingsPanelAnimator.Play("SettingsPanelHideMain", -1, 0);
        settingsHelpPanel.SetActive(true);
    }

    /// <summary>
    /// Switch to setting panel main page
    /// 設定パネルメインページに変更
    /// </summary>
    public void SwitchToMainPanel()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "close_help_panel");
        // Layer -1 and normalized time 0 restart the state from its first frame, even if it is
        // already playing.
        settingsPanelAnimator.Play("SettingsPanelShowMain", -1, 0);
        settingsHelpPanel.SetActive(false);
        settingslogoutPanel.SetActive(false);
        settingsOpenURLPanel.SetActive(false);
    }

    /// <summary>
    /// Switch to setting panel logout page,
    /// </summary>
    public void SwitchToLogoutPanel()
    {
        settingsPanelAnimator.Play("SettingsPanelHideMain", -1, 0);
        settingslogoutPanel.SetActive(true);
    }
    /// <summary>
    /// Switch to setting panel openURL page,
    /// </summary>
    public void SwitchToOpenURLPanel()
    {
        settingsPanelAnimator.Play("SettingsPanelHideMain", -1, 0);
        settingsOpenURLPanel.SetActive(true);
    }

    /// <summary>
    /// Set UI display according to current music and sound setting
    /// 現在の音楽/音の設定に応じてUIを表示する
    /// </summary>
    public void SetCurrentMusicAndSound()
    {
        print("use music? ::: " + PlayerPrefs.GetInt("useMusic"));

        // PlayerPrefs.GetInt returns 0 for a missing key, so an unset preference counts as off and
        // any nonzero value counts as on. The off button shows while music is off.
        if (PlayerPrefs.GetInt("useMusic") == 0)
        {
            musicOffButton.SetActive(true);
            musicOnButton.SetActive(false);
        }
        else
        {
            musicOffButton.SetActive(false);
            musicOnButton.SetActive(true);
        }

        print("use sound? ::: " + PlayerPrefs.GetInt("useSound"));

        // Same rule as music: 0 or an unset key means off, and the off button is shown.
        if (PlayerPrefs.GetInt("useSound") == 0)
        {
            soundOnButton.SetActive(false);
            soundOffButton.SetActive(true);
        }
        else
        {
            soundOnButton.SetActive(true);
            soundOffButton.SetActive(false);
        }
    }

    /// <summary>
    /// Set UI display according to current language setting
    /// 現在の言語設定に応じてUIを表示する
    /// </summary>
    public void SetCurrentLanguage()
    {
        string displayLanguageString = "";

        print("LanguageManager.instance.Lang :: " + Singleton<LanguageManager>.instance.Lang);

        // Any language not listed below falls back to the "English" label.
        if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.SimplifiedChinese)
        {
            displayLanguageString = "简体中文";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.TraditionalChinese)
        {
            displayLanguageString = "繁體中文";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Spanish)
        {
            displayLanguageString = "Español";
        }
        else if(Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Thai){
            displayLanguageString = "ภาษาไทย";
        }
        else if (Singleton<LanguageManager>.instance.Lang == LanguageManager.LangType.Korean){
            displayLanguageString="한국어";
        }
        else
        {
            displayLanguageString = "English";
        }

        languageText.text = displayLanguageString;
        
        // The font comes from LanguageManager for the current Lang, so a label such as Thai or
        // Korean renders in a matching font.
        languageText.font = Singleton<LanguageManager>.instance.GetFont();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "change_language");
    }

    /// <summary>
    /// Make the current language button into selected mode
    /// 現在の言語ボタンを選択モードに変更
    /// </summary>
    public void SetLanguageButtonHighlight()
    {
        // Every child of this transform must carry a LanguageButton, or GetComponent returns null
        // here. This only marks the current language as selected and never clears the others.
        foreach (Transform t in languagePanelParentTransform)
        {
            LanguageButton lb = t.GetComponent<LanguageButton>();
            if (Singleton<LanguageManager>.instance.Lang == lb.langType){
                lb.SetAsSelected(true);
            }
        }
    }

    /// <summary>
    /// Turn music on
    /// 音楽をオンにする
    /// </summary>
    public void TurnMusicOn()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingMusicLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "music_on");
        musicOffButton.SetActive(false);
        musicOnButton.SetActive(true);
        // ToggleMusic takes no target value, so the result depends on the stored state. These
        // handlers stay correct only because the visible button always matches that state.
        Singleton<SoundManager>.instance.ToggleMusic();
        Singleton<BackgroundSoundManager>.instance.PlayBackgroundMusic();
    }

    /// <summary>
    /// Turn music off
    /// 音楽をオフにする
    /// </summary>
    public void TurnMusicOff()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingMusicLog();
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "music_off");
        musicOffButton.SetActive(true);
        musicOnButton.SetActive(false);
        Singleton<SoundManager>.instance.ToggleMusic();
        Singleton<BackgroundSoundManager>.instance.StopMusic();
    }

    /// <summary>
    /// Turn sound on
    /// サウンドをオンにする
    /// </summary>
    public void TurnSoundOn()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingSoundLog();
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "sound_on");
		soundOnButton.SetActive(true);
        soundOffButton.SetActive(false);
        // ToggleSound is likewise called with no target value, so it relies on the shown button
        // matching the stored state.
        Singleton<SoundManager>.instance.ToggleSound();
    }

    /// <summary>
    /// Turn sound off
    /// サウンドを消す
    /// </summary>
    public void TurnSoundOff()
    {
        Singleton<MicroBehaviourManager>.instance.AddClickSettingSoundLog();
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "sound_off");
		soundOnButton.SetActive(false);
        soundOffButton.SetActive(true);
        Singleton<SoundManager>.instance.ToggleSound();
    }

    /// <summary>
    /// Switch between open and close language panel animation
    /// 開く/閉じる　言語パネルアニメーションを切り替える
    /// </summary>
    /// <param name="isActive">If true, start open language panel animation, otherwise start close language panel animation
    /// 　もしtrueなら、開くアニメーションを始める, とは違うなら閉じるアニメーションを始める</param>
    public void ChangeLanguagePanelVisibility(bool isActive)
    {
        // Reset first so that opening always sees the parameter go from false to true. Closing
        // leaves it false.
        settingsPanelAnimator.SetBool("OpenLanguagePanel", false);

        if (isActive)
        {
            settingsPanelAnimator.SetBool("OpenLanguagePanel", true);
            settingsPanelAnimator.Play("PopOut", -1, 0);
        }
        else
        {
            settingsPanelAnimator.Play("LanguagePanelPopOut", -1, 0);
        }
    }

    /// <summary>
    /// Change language, then reload the data of the current map page
    /// 言語を変更、現在のマップページのデータを再読み込みする
    /// </summary>
    /// <param name="langTypeToChange">LanguageManager.LangType</param>
    public void ChangeLanguage(LanguageManager.LangType langTypeToChange)
    {
        // Clear every selection before switching. SetLanguageButtonHighlight only ever sets the
        // flag to true, so old highlights would otherwise remain.
        foreach (Transform t in languagePanelParentTransform)
        {
            LanguageButton lb = t.GetComponent<LanguageButton>();
            lb.SetAsSelected(false);
        }
        // Lang must be set before SetCurrentLanguage, which reads it back for the label and the
        // font.
        Singleton<LanguageManager>.instance.Lang = langTypeToChange;
        SetCurrentLanguage();

        switch (Dallatix.Core.GameUtil.GetCurrentSceneMappingScene())
        {
            case SceneMapping.Scene.LevelMap:
                chooseLevelManager.GetAllLevels(); // 重載 選關頁面 的 資料
                break;
            case SceneMapping.Scene.StageMap:
                // The flag is raised before GetStageLevels so the reload runs with it already set.
                levelMapManager.updateStageLanguage = true;
                levelMapManager.GetStageLevels();
            break;
            case SceneMapping.Scene.LearningCenterLevel:
                // Not to reset PE map, only related to Server if re-enter
            break;
        }
    }

    private void ShowForceLogoutPopup()
    {
        // BACK only closes the popup, and the confirm button runs ForceLogout. The labels and the
        // message are keys for the localized popup and are used as spelled.
        List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails> alertPopupButtonDetailsList = new List<Dallatix.UI.AlertPopup.AlertPopupButtonDetails>();
        Dallatix.UI.AlertPopup.AlertPopupButtonDetails cancelButtonInfo = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("BACK", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, false, true, null);
        Dallatix.UI.AlertPopup.AlertPopupButtonDetails confirmButtonInfo = new Dallatix.UI.AlertPopup.AlertPopupButtonDetails("COMFIRM_FORCE_LOGOUT", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, false, ForceLogout);
        alertPopupButtonDetailsList.Add(cancelButtonInfo);
        alertPopupButtonDetailsList.Add(confirmButtonInfo);
        Dallatix.UI.AlertPopup.AlertPopupDetails alertPopupDetails = Dallatix.UI.AlertPopup.AlertPopupDetails.CreateLocalizedAlertPopupDetails(null, "ASK_FOR_FORCE_LOGOUT", alertPopupButtonDetailsList);
        Dallatix.Core.GameUtil.CreateAlertPopupInstance(alertPopupDetails).Show();
    }

    private void ForceLogout()
    {
        Singleton<Dallatix.Core.GameUtil>.Instance.ShowLoadingCanvas();
        // Takes no callbacks, so the scene change in ActionAfterLogout follows at once without
        // waiting on a reply.
        Singleton<AccountManager>.Instance.ForceLogout();
        ActionAfterLogout();
    }

    private void ActionAfterLogout()
    {
        // Only these two game modes leave the scene; any other mode loads nothing here.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            Singleton<Dallatix.Core.GameUtil>.Instance.LoadScene(SceneMapping.Scene.Login);
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            // Cleared before loading so the level map does not open its login panel by default.
            GameDataCtx.IsLevelMapDefaultShowLoginPanel = false;
            Singleton<Dallatix.Core.GameUtil>.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
        }
    }

    public void LogoutButton()
    {
        // Shown before the request. On success it is left up because a scene load follows; on
        // failure the callback hides it.
        Singleton<Dallatix.Core.GameUtil>.Instance.ShowLoadingCanvas();

        Singleton<MicroBehaviourManager>.instance.AddClickSettingLogoutLog();

        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, "logout");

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
                // Reached only for errors other than None and the three token cases, which just
                // close the loading canvas with no popup.
                ShowForceLogoutPopup();
            }
        };
        Singleton<AccountManager>.Instance.Logout(onSucceed, onFailed);
    }

    public void OnAboutUsConfirmBtnClick(){
        GameManager.OpenURL(GameDataConstant.AboutUsUrl, true, true, null);
    }

    void SetSupportedLanguageButtons(){
        // Get supported lang 
        List<LanguageManager.LangType> supportedLangTypeList = Singleton<LanguageManager>.Instance.GetSupportedLangType();
        // Set Language button
        foreach(LanguageButton lb in languageButtonList){
            // Visibility follows LanguageManager's supported list; a button whose type is absent
            // from it stays inactive.
            if (supportedLangTypeList.Contains(lb.langType)){
                lb.gameObject.SetActive(true);
            }else{
                lb.gameObject.SetActive(false);
            }
        }
    }

    public void OnClickOpenLanguageButton(){
        ChangeLanguagePanelVisibility(true);
    }

    public void OnClickCloseLanguageButton(){
        ChangeLanguagePanelVisibility(false);
    }
}
