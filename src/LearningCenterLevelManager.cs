/*
 * Runs the level and stage selection screen: it picks a level, builds the level list and chapter
 * panels, opens mission descriptions and starts single-player games. Start subscribes to static
 * question-click and chapter-focus events and sets up the UI. It then either enters a pending
 * collaboration game or runs GetLevelList_LC, which leads to SetChosenLevel, SetLevelDetails,
 * GetStageList_LC, the CreateChapters coroutine and finally SetCorrectPlanet. Selection state
 * builds up step by step in currentLevelInfo and is copied into the AccountManager singleton's
 * Chosen properties before a game loads. Certificate, enrollment, popup and logging handlers share
 * the completion flags that CreateChapters sets, and OnDestroy removes the static subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LearningCenterLevelManager : MonoBehaviour {

	public LearningCenterLevelUIManager uiManager;
	[Serializable]
	public class CurrentLevelInfo{
		public int levelId;
		public string levelName;
		public int stageId;
		public string stageName;
		public int questionId;
		public string questionName;
	}
	/// <summary>
	/// Serialized, so the inspector can set it. SetCurrentLevelInfo rebuilds it if it is null.
	/// </summary>
	public CurrentLevelInfo currentLevelInfo = new CurrentLevelInfo();

	public Transform chapterParent;
	public GameObject levelSelectOverlay;
	public GameObject levelSelectDefaultFrame;
	public GameObject levelSelectDownBtn;
	public GameObject levelSelectUpBtn;
	public Text levelNumber;
	public Text levelName;
	public GameObject levelSelectPrefab;
	public Transform levelSelectParent;
	public Animator planetAnimator;
	public GameObject[] planets;
	public GameObject chapterPanelPrefab;
	public GameObject stageDescriptionPanel;
	public GameObject stageDescriptionPanelSmall;
	public GameObject cannotGetHOCCertPanel;
	public GameObject canGetHOCCertPanel;

	public GameObject cannotGetCPCertPanel;
	public GameObject canGetCPCertPanel;

	/// <summary>
	/// The level whose number and name are shown in the frame. OnLangChanged reads it, so it must
	/// be set through SetCurrentLevelDetails before any language-change callback can run.
	/// </summary>
	private LCLevelDetails currentLevelDetails;
	/// <summary>
	/// The 1-based order shown as "Lv N". It keeps the value from before UpdateLevelFrameDetail
	/// limits the key, so order 5 still shows "Lv 5".
	/// </summary>
	private int currentLevelOrder;

    #region Decrete Swipe Image Panel Fields
    private enum DecreteSwipeImagePanelType {
		None,
		GetFullVersion
    }
    public DecreteSwipeImagePanelManager decreteSwipeImagePanelManager;
	public Sprite[] orderedGetFullVersionSpriteList;
	/// <summary>
	/// Guards the static language-change subscription so it is added at most once and removed in
	/// OnDestroy only if it was added.
	/// </summary>
	private bool isAddedLangChangeEvent;
	/// <summary>
	/// Remembers which content decreteSwipeImagePanelManager was last set up with, so opening the
	/// same type again only calls Show.
	/// </summary>
	private DecreteSwipeImagePanelType currentDecreteSwipeImagePanelType = DecreteSwipeImagePanelType.None;
    #endregion

    /// <summary>
    /// Set in CreateChapters from the chapter panels' completion state, and read by the certificate
    /// buttons.
    /// </summary>
    private bool isHOCProgramDone;
    private bool isCPProgramDone;

	/// <summary>
	/// Merges the given values into currentLevelInfo: a 0 id or null name means "leave as is". For
	/// example, passing only questionId 5 and questionName "5" keeps the stored level and stage. A
	/// field can therefore never be cleared back to 0 or null through this method.
	/// </summary>
	public void SetCurrentLevelInfo(int levelId = 0, string levelName = null, int stageId = 0, string stageName = null, int questionId = 0, string questionName = null) {
		if(currentLevelInfo == null){
			currentLevelInfo = new CurrentLevelInfo();
		}
		if(levelId != 0){
			currentLevelInfo.levelId = levelId;
		}
		if(levelName != null){
			currentLevelInfo.levelName = levelName;
		}
		if(stageId != 0){
			currentLevelInfo.stageId = stageId;
		}
		if(stageName != null){
			currentLevelInfo.stageName = stageName;
		}
		if(questionId != 0){
			currentLevelInfo.questionId = questionId;
		}
		if(questionName != null){
			currentLevelInfo.questionName = questionName;
		}
	}

	public void OnClickOpenLevelSelection(){
		// Only the log label depends on the account: token holders who are not guests get the
		// plain label, and everyone else gets the guest label.
		if(Singleton<AccountManager>.Instance.GetHasToken() && Singleton<AccountManager>.Instance.IsGuestAccount != (int)APIConstant.IsGuestAccountValue.True){
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "view_FullVersion_levels"); 
		}
		else{
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "view_FullVersionGuest_levels"); 
		}
		Singleton<MicroBehaviourManager>.instance.AddClickLCLevelListLog(Singleton<AccountManager>.Instance.LCSelectedProgramType);
		// The log calls above still run while the mission hand is showing; only opening the panel
		// is blocked. StageDescriptionGoToGame clears this flag.
		if(GameDataCtx.isShowMissionHand){
			return;
		}
		ChangeLevelSelectionPanelVisibility(true);
	}

	public void OnClickCloseLevelSelection(){
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "close_choose_level_panel"); 
		ChangeLevelSelectionPanelVisibility(false);
	}

	public void OnClickCloseStageDescription() {
		// Each program type gets its own log label. Any type not listed here, such as CodingParty,
		// sends no button event but still records the cancel log below.
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Mission_CloseDesc", currentLevelInfo.questionId);
		}
		else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion_UnlockedMission_CloseDesc", currentLevelInfo.questionId);
		}
		else if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode) {
			if (Singleton<AccountManager>.Instance.GetHasToken() && Singleton<AccountManager>.Instance.IsGuestAccount != (int)APIConstant.IsGuestAccountValue.True) {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code", "tap_HourOfCode_Mission_CloseDesc", currentLevelInfo.questionId);
			}
			else {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code Guest", "tap_HourOfCodeGuest_Mission_CloseDesc", currentLevelInfo.questionId);
			}
		}
		Singleton<MicroBehaviourManager>.instance.AddCancelSelectQuestionLog(currentLevelInfo.levelId, currentLevelInfo.levelName, currentLevelInfo.stageId, currentLevelInfo.stageName, currentLevelInfo.questionId, currentLevelInfo.questionName);
		// While the mission hand is showing, the panel stays open even though the cancel was
		// logged.
		if(GameDataCtx.isShowMissionHand){
			return;
		}
		CloseStageDescription();
	}

	/// <summary>
	/// Same logging and mission-hand rule as OnClickCloseStageDescription, but it closes the small
	/// variant of the panel.
	/// </summary>
	public void OnClickCloseStageDescriptionSmall() {
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Mission_CloseDesc", currentLevelInfo.questionId);
		}
		else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion_UnlockedMission_CloseDesc", currentLevelInfo.questionId);
		}
		else if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode) {
			if (Singleton<AccountManager>.Instance.GetHasToken() && Singleton<AccountManager>.Instance.IsGuestAccount != (int)APIConstant.IsGuestAccountValue.True) {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code", "tap_HourOfCode_Mission_CloseDesc", currentLevelInfo.questionId);
			}
			else {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code Guest", "tap_HourOfCodeGuest_Mission_CloseDesc", currentLevelInfo.questionId);
			}
		}
		Singleton<MicroBehaviourManager>.instance.AddCancelSelectQuestionLog(currentLevelInfo.levelId, currentLevelInfo.levelName, currentLevelInfo.stageId, currentLevelInfo.stageName, currentLevelInfo.questionId, currentLevelInfo.questionName);
		if(GameDataCtx.isShowMissionHand){
			return;
		}
		CloseStageDescriptionSmall();
	}

	/// <summary>
	/// No mission-hand check here: the game is always entered, and StageDescriptionGoToGame clears
	/// the flag.
	/// </summary>
	public void OnClickStageDescriptionPlayButton() {
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Mission_StartButton", currentLevelInfo.questionId);
		}
		else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version", "tap_FullVersion_UnlockedMission_StartButton", currentLevelInfo.questionId);
		}
		else if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode) {
			if (Singleton<AccountManager>.Instance.GetHasToken() && Singleton<AccountManager>.Instance.IsGuestAccount != (int)APIConstant.IsGuestAccountValue.True) {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code", "tap_HourOfCode_Mission_StartButton", currentLevelInfo.questionId);
			}
			else {
				Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Hour Of Code Guest", "tap_HourOfCodeGuest_Mission_StartButton", currentLevelInfo.questionId);
			}
		}
		Singleton<MicroBehaviourManager>.instance.AddPlayQuestionLog(currentLevelInfo.levelId, currentLevelInfo.levelName, currentLevelInfo.stageId, currentLevelInfo.stageName, currentLevelInfo.questionId, currentLevelInfo.questionName);
		StageDescriptionGoToGame();
	}

	public void OnBackToSelectProgramBtnClick() {
		// Intranet sessions must confirm, because going back logs the user out. Other sessions go
		// straight to the VerifyAppData scene.
		if(Singleton<AccountManager>.Instance.IsUseIntranetLogin) {
			Action goBackAction = () => {
				Singleton<AccountManager>.Instance.ForceLogout();
				Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.CollaborativeClassroom);
			};
			
			List<AlertPopupButtonDetails> buttonsDetails = new List<AlertPopupButtonDetails>();
			// Cancel has no action, so it only closes the popup. The two boolean flags are passed
			// the same way for both buttons.
			AlertPopupButtonDetails cancelButtonDetails = new AlertPopupButtonDetails("CANCEL", StandardUIEnum.StandardButtonStyle.GeneralWhite_LC, true, true, null);
			buttonsDetails.Add(cancelButtonDetails);
			AlertPopupButtonDetails backButtonDetails = new AlertPopupButtonDetails("GO_BACK", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, 
			                                                                        true, true, goBackAction);
			buttonsDetails.Add(backButtonDetails);

			AlertPopupDetails alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails("BACK_TO_STUDENT_LIST", "WILL_LOG_OUT", 
			                                                                           buttonsDetails, null, null);
			// After creating the popup from the Type2 prefab, the code resizes it: the panel
			// becomes 650 high, the content gets a sizeDelta x of -240, which makes it narrower
			// than its anchors allow, and the button row becomes 120 high.
			AlertPopupViewControllerBase alertPopup = GameUtil.CreateAlertPopupInstance(alertPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2");
			var panelRect = alertPopup.panelBaseTransform.GetComponent<RectTransform>();
			panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, 650f);
			var contentRect = alertPopup.wholeContentObject.transform.parent.GetComponent<RectTransform>();
			contentRect.sizeDelta = new Vector2(-240f, contentRect.sizeDelta.y);
			var buttonContainerRect = alertPopup.buttonsContainerTransform.GetComponent<RectTransform>();
			buttonContainerRect.sizeDelta = new Vector2(buttonContainerRect.sizeDelta.x, 120f);
			alertPopup.Show();
		}
		else {
			Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
		}
	}

	public void OnFullVersionLearnMoreBtnClick() {
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "tap_FullVersionGuest_GetFullVersion");
		Singleton<MicroBehaviourManager>.Instance.AddClickGetFullVersionBtnLog();
		Singleton<CodingAnalyticsManager>.Instance.AddClickGetFullVersionBtnLog();
		ShowDecreteSwipeImagePanel(DecreteSwipeImagePanelType.GetFullVersion);
	}

	public void OnCloseCollaborationPanelBtnClick() {
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_Collaboration_BackButton");
		uiManager.HideCollaborationPanel();
	}

	public void OnExplorerProgramWelcomeMessageClassMindURLBtnClick() {
		uiManager.HideExplorerProgramWelcomePopup();
		// Once the opened page's popup closes, the welcome popup is shown again without an expiry
		// date, with the flag set to false.
		Action<bool> onClosePopup = (isAllow) => {
			uiManager.ShowExplorerProgramWelcomePopup(false, null);
		};
		GameManager.OpenURL("https://classroom.learning-portal.example", true, true, onClosePopup, true, "");
	}

	public void OnExplorerProgramWelcomeMessageStartBtnClick() {
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program", "tap_ExplorerProgram_GetStarted");
		uiManager.HideExplorerProgramWelcomePopup();
	}

	public void OnExplorerProgramWelcomeMessageLearnMoreBtnClick() {
		uiManager.HideExplorerProgramWelcomePopup();
		Action<bool> onClosePopup = (isAllow) => {
			uiManager.ShowExplorerProgramWelcomePopup(false, null);
		};
		// Same flow as the button above, but it opens the shared full-version page with a tracking
		// label.
		GameManager.OpenURL(GameDataConstant.LCGetFullVersionURL, true, true, onClosePopup, true, "click-learn-more-button");
	}

	public void OnHOCGetCertBtnClick() {
		string logSchoolName = "Hour Of Code";
		// Missing a token counts as a guest, just like a flagged guest account.
		if(!Singleton<AccountManager>.Instance.GetHasToken() || Singleton<AccountManager>.Instance.IsGuestAccount == (int)APIConstant.IsGuestAccountValue.True) {
			logSchoolName = "Hour Of Code Guest";
		}
		// The flag comes from the last CreateChapters run, so before chapters are built it is
		// still false and the locked panel shows.
		if (isHOCProgramDone) {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, logSchoolName, "tap_HourOfCode_GetCert");
			GameManager.OpenURL(GameDataConstant.HOCGetCertURL, true, true, null, true, "");
		}
		else {
			Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, logSchoolName, "tap_HourOfCode_GetCertLocked");
			cannotGetHOCCertPanel.SetActive(true);
		}
	}

	public void OnHOCCannotGetCertPanelCrossBtnClick() {
		string logSchoolName = "Hour Of Code";
		if(!Singleton<AccountManager>.Instance.GetHasToken() || Singleton<AccountManager>.Instance.IsGuestAccount == (int)APIConstant.IsGuestAccountValue.True) {
			logSchoolName = "Hour Of Code Guest";
		}
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, logSchoolName, "tap_HourOfCode_GetCertLocked_CloseDesc");
		cannotGetHOCCertPanel.SetActive(false);
	}

	public void OnHOCCanGetCertPanelConfirmBtnClick() {
		string logSchoolName = "Hour Of Code";
		if(!Singleton<AccountManager>.Instance.GetHasToken() || Singleton<AccountManager>.Instance.IsGuestAccount == (int)APIConstant.IsGuestAccountValue.True) {
			logSchoolName = "Hour Of Code Guest";
		}
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, logSchoolName, "tap_HourOfCode_CanGetCert_OK");
		canGetHOCCertPanel.SetActive(false);
	}

	public void OnARBoardGameBtnClick() {
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "AR Board Game", "tap_ARBoardGame");
		GeneralLoadingScreen.instance.ShowLoadingScreen();
		Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.ARBoardGame);
	}
	
	public void OnInAppReportBtnClick() {
		GameDataCtx.IAREntryScene = GameUtil.GetCurrentSceneMappingScene();
		Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.InAppReport);
	}

	/// <summary>
	/// Handler for the static click event from SelectQuestionPanelBase. It records the question in
	/// currentLevelInfo and logs the selection. Then it either shows the collaboration panel or,
	/// for an unlocked single question, opens its description.
	/// </summary>
	private void OnSelectQuestionPanelBtnClicked(SelectQuestionPanelBase.SelectQuestionPanelInfo selectQuestionPanelInfo, QuestionInStagePopupInfo questionStageInfo) {
		SetCurrentLevelInfo(questionId: selectQuestionPanelInfo.questionId, questionName: selectQuestionPanelInfo.questionOrderString);
		Singleton<MicroBehaviourManager>.instance.AddSelectQuestionLog(currentLevelInfo.levelId, currentLevelInfo.levelName, currentLevelInfo.stageId, currentLevelInfo.stageName, selectQuestionPanelInfo.questionId, selectQuestionPanelInfo.questionOrderString);
		if (selectQuestionPanelInfo.isUnlocked) {
	        // Copies the selection into AccountManager so the game scene can be loaded with it.
	        // Only unlocked questions are copied.
	        Singleton<AccountManager>.Instance.ChosenLevelName = currentLevelInfo.levelName;
        	Singleton<AccountManager>.Instance.ChosenChapterName = currentLevelInfo.stageName;
	        Singleton<AccountManager>.Instance.ChosenStageName = selectQuestionPanelInfo.questionOrderString;
        	Singleton<AccountManager>.Instance.ChosenStageId = selectQuestionPanelInfo.questionId;
	        Singleton<AccountManager>.Instance.ChosenChapterId = currentLevelInfo.stageId;
        	// The order string must be a plain integer here, because int.Parse throws on anything
        	// else.
        	Singleton<AccountManager>.Instance.ChosenStageNum = int.Parse(selectQuestionPanelInfo.questionOrderString);
        	Singleton<AccountManager>.Instance.PlayerNumber = 0;
        	Singleton<AccountManager>.Instance.RoomId = "null";	
		}
		
		// A collaboration question goes to the collaboration panel whether or not it is unlocked.
		// It is tested before the unlock check on purpose.
		if (selectQuestionPanelInfo.isCollaborationQuestion) {
			ShowCollaborationPanel();
		}
		else if (selectQuestionPanelInfo.isUnlocked) {
			OpenDescriptionPanel(questionStageInfo);
		}
		else {
			Debug.LogWarning("Question is locked. Should not be able to go to this flow");
		}
	}

	/// <summary>
	/// Handler for the static chapter-focus event. It updates the stage part of currentLevelInfo
	/// and logs only when a level is already known, meaning levelId is not 0.
	/// </summary>
	private void OnFocusChapterChanged(LCStageDetails stageDetails, bool isManuallyClicked) {
		SetCurrentLevelInfo(stageId: stageDetails.id, stageName: stageDetails.name);
		if(currentLevelInfo.levelId != 0){
			Singleton<MicroBehaviourManager>.instance.AddSelectStageLog(isManuallyClicked, currentLevelInfo.levelId, currentLevelInfo.levelName, currentLevelInfo.stageId, currentLevelInfo.stageName);
		}
	}

	private void Awake() {
		// Forces the Korean language in Awake so the setting is in place before Start builds any
		// UI.
		if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty) {
			Singleton<LanguageManager>.Instance.Lang = LanguageManager.LangType.Korean;
		}
	}

	private void Start() {
		// Both events are static, so these handlers stay attached until OnDestroy removes them.
		SelectQuestionPanelBase.SelectQuestionPanelClickEvent += OnSelectQuestionPanelBtnClicked;
		ChapterPanelPaging.FocusChapterChangedEvent += OnFocusChapterChanged;
		// The learn-more button shows only for accounts that are neither intranet logins nor
		// full-version accounts. The report button needs FullVersion mode, a full-version account
		// and the global flag all at once.
		bool shouldShowLearnMoreBtn = !Singleton<AccountManager>.Instance.IsUseIntranetLogin && !Singleton<AccountManager>.Instance.IsFullVersionAccount;
		bool shouldShowInAppReportBtn = Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion
										&& Singleton<AccountManager>.Instance.IsFullVersionAccount
										&& GameDataCtx.isShowInAppReportBtn;
		uiManager.InitUI(Singleton<AccountManager>.Instance.LCSelectedProgramType, shouldShowLearnMoreBtn, shouldShowInAppReportBtn, Singleton<AccountManager>.Instance.IsUseIntranetLogin);
		
		CheckForCollaborationGame();
		// The Explorer welcome is marked as shown even when the program is not currently valid and
		// no popup appears, so it is tried at most once.
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer && !Singleton<AccountManager>.Instance.LCHasShownExplorerWelcome) {
			if(Singleton<AccountManager>.Instance.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer)) {
				DateTime expiryDate = Singleton<AccountManager>.Instance.GetExplorerProgramExpiryDateTime();
				uiManager.ShowExplorerProgramWelcomePopup(true, expiryDate);
			}
			Singleton<AccountManager>.Instance.LCHasShownExplorerWelcome = true;
		}
		else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty) {
			// The enroll panel appears only while AccountManager still asks for it. A successful
			// enrollment clears that flag.
			SetEnrollCodingPartyPanelActive(Singleton<AccountManager>.Instance.IsShowEnrollCodingPartyPanel);
		}
	}

	/// <summary>
	/// Static events would otherwise keep calling handlers on this destroyed object, so every
	/// subscription made in Start and SetCurrentLevelDetails is removed here.
	/// </summary>
	private void OnDestroy() {
		SelectQuestionPanelBase.SelectQuestionPanelClickEvent -= OnSelectQuestionPanelBtnClicked;
		ChapterPanelPaging.FocusChapterChangedEvent -= OnFocusChapterChanged;
		if (isAddedLangChangeEvent) {
			LanguageManager.onLangChangeEvent -= OnLangChanged;
		}
	}

	private void CheckForCollaborationGame(){
		// If room details are waiting, the scene jumps straight into the game and never loads the
		// level list.
		if(Singleton<LCGameSocket>.instance.GetRoomDetailsJson() != null){
			Singleton<LCGameSocket>.instance.SaveGameDetailsAndGoIntoGame();
		}
		else{
			GetLevelList_LC();
		}
	}

	/// <summary>
	/// The up button shows while the overlay is open and the down button while it is closed, so
	/// only one of them is ever active.
	/// </summary>
	private void ChangeLevelSelectionPanelVisibility(bool isShowPanel){
		levelSelectOverlay.SetActive(isShowPanel);
		levelSelectUpBtn.SetActive(isShowPanel);
		levelSelectDownBtn.SetActive(!isShowPanel);
	}

	/// <summary>
	/// Hides the chapter UI behind the loading screen and then gets level data. Which source is
	/// used depends on program and account, as shown in the branches below. onSuccess always ends
	/// by calling GetStageList_LC, which hides the loading screen after building chapters.
	/// </summary>
	public void GetLevelList_LC()
	{
		uiManager.SetChapterPanelComponentsActive(false);
		chapterParent.gameObject.SetActive(false);
		GeneralLoadingScreen.instance.ShowLoadingScreen();
		Action onSuccess = () => {
			List<LCLevelDetails> levelDetailsList = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetLevelDetailsList(Singleton<AccountManager>.Instance.LCSelectedProgramType);
			print("is guest account:::" + Singleton<AccountManager>.instance.IsGuestAccount);
			// With no remembered level (-1), the default level is tried first and then the first
			// level. A remembered level is checked again against the current program.
			if (levelDetailsList != null && levelDetailsList.Count > 0) {
				if (Singleton<AccountManager>.instance.ChosenLevelId == -1) {
					if (Singleton<AccountManager>.Instance.DefaultLevelId != -1) {
						SetChosenLevel(false, Singleton<AccountManager>.Instance.DefaultLevelId);
					}
					else {
						SetChosenLevel(true);
					}
				}
				else {
					SetChosenLevel(false, Singleton<AccountManager>.instance.ChosenLevelId);
				}
			}
			else {
				Debug.LogError("no levels available");
			}
			// The level "name" stored here is ChosenLevelKey as text, for example "2", not a real
			// display name.
			SetCurrentLevelInfo(levelId: Singleton<AccountManager>.instance.ChosenLevelId, levelName: Singleton<AccountManager>.instance.ChosenLevelKey.ToString());
			// An empty list is passed instead of null so the old level entries are still cleared.
			SetLevelDetails(levelDetailsList ?? new List<LCLevelDetails>());
			GetStageList_LC(false, currentLevelInfo.levelId, currentLevelInfo.levelName,true);
		};

		Action<AccountManager.ErrorType> onError = (errorType) => {
			// ErrorType.None does nothing at all. Auth and school errors only hide the loading
			// screen. Any other error falls back to cached status and, failing that, shows a retry
			// popup.
			if(errorType != AccountManager.ErrorType.None) {
				if(errorType == AccountManager.ErrorType.Unauthorised || errorType == AccountManager.ErrorType.DeprecatedSchool
					|| errorType == AccountManager.ErrorType.InvalidSchool) {
					GeneralLoadingScreen.instance.HideLoadingScreen();
				}
				else {
					if(Singleton<AccountManager>.Instance.GetLevelManager_LC().ApplyCachedStatus(Singleton<AccountManager>.Instance.LCSelectedProgramType)){
						print ("Applied cached status.");
						onSuccess();
					}
					else{
						Action noInternetAction = () => {
							SceneMapping.Scene sceneMapping = Singleton<AccountManager>.Instance.IsUseIntranetLogin ? SceneMapping.Scene.CodingClassroom : SceneMapping.Scene.GraphicalCodingLearningApp;
							Singleton<GameUtil>.Instance.LoadScene(sceneMapping);
						};

						// The popup's retry button calls GetLevelList_LC again. Its other button
						// leaves for the classroom scene on intranet logins and for the app's main
						// scene otherwise.
						GameManager.PopupGeneralNetworkErrorPanel(true, true, "", noInternetAction, GetLevelList_LC);
					}
				}
			}
		};
		// Progress is fetched from the server for FullVersion with a full account, for HourOfCode,
		// for a currently valid Explorer program, or for any intranet login.
		if((Singleton<AccountManager>.Instance.IsFullVersionAccount && Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.FullVersion) || 
				(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode || 
				 	(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer && Singleton<AccountManager>.Instance.GetIsProgramCurrentlyValid(LCEnum.ProgramType.Explorer)) ||
						Singleton<AccountManager>.Instance.IsUseIntranetLogin)) {
			Singleton<AccountManager>.Instance.UpdateUserProgress(onSuccess, onError);
		}
		else if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty) {
			// CodingParty always uses cached status and proceeds whether or not the cache was
			// applied. Every other case uses the data already loaded.
			Singleton<AccountManager>.Instance.GetLevelManager_LC().ApplyCachedStatus(Singleton<AccountManager>.Instance.LCSelectedProgramType);
			onSuccess();
		}
		else{
			onSuccess();
		}
	}

	/// <summary>
	/// Sets ChosenLevelId and ChosenLevelKey together. For example, if the order lookup for id 42
	/// returns 2, the key becomes 2 and the id 42. If it returns -1, or isFirstLevel is true, the
	/// key becomes 1 and the id is looked up from order 1.
	/// </summary>
	private void SetChosenLevel(bool isFirstLevel, int tryChosenLevelId = -1) {
		int chosenLevelKey = -1;

		if (!isFirstLevel) {
			int tryChosenLevelKey = Singleton<AccountManager>.Instance.GetLevelManager_LC().CheckProgramTypeAndGetLevelOrderById(Singleton<AccountManager>.Instance.LCSelectedProgramType, tryChosenLevelId);
			if (tryChosenLevelKey != -1) {
				chosenLevelKey = tryChosenLevelKey;
			}
		}

		if (chosenLevelKey == -1) {
			chosenLevelKey = 1;
			Singleton<AccountManager>.instance.ChosenLevelId = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetLevelIdByOrder(Singleton<AccountManager>.Instance.LCSelectedProgramType, chosenLevelKey);
			Singleton<AccountManager>.instance.ChosenLevelKey = chosenLevelKey;
		}
		else {
			Singleton<AccountManager>.instance.ChosenLevelId = tryChosenLevelId;
			Singleton<AccountManager>.instance.ChosenLevelKey = chosenLevelKey;
		}
		print("AccountManager.instance.ChosenLevelId = " + Singleton<AccountManager>.instance.ChosenLevelId);
		print("AccountManager.instance.ChosenLevelKey = " + Singleton<AccountManager>.instance.ChosenLevelKey);
	}

	/// <summary>
	/// Called with a level chosen from the list. The frame label keeps the real order, but
	/// ChosenLevelKey is limited to 1..3 for planet selection. For example, order 5 gives key 1.
	/// The island hides and the chapter UI stays hidden until the stage list rebuilds it.
	/// </summary>
	public void UpdateLevelFrameDetail(int levelOrder ,LCLevelDetails levelDetails){
		SetCurrentLevelDetails(levelOrder, levelDetails);
		if (levelOrder > 3) {
			levelOrder = 1;
		}
		Singleton<AccountManager>.instance.ChosenLevelKey = levelOrder;

		planetAnimator.Play("Hide3DIsland");
		uiManager.SetChapterPanelComponentsActive(false);
		chapterParent.gameObject.SetActive(false);
		ChangeLevelSelectionPanelVisibility(false);
	}

	/// <summary>
	/// planets[0] is used only for Explorer. Other programs use index ChosenLevelKey, and any key
	/// outside 1..Length-1 falls back to 1. For example, with 4 planets a key of 4 or 0 shows
	/// planets[1].
	/// </summary>
	public void SetCorrectPlanet() {
		foreach (GameObject p in planets) {
			p.SetActive(false);
		}
		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.Explorer) {
			planets[0].SetActive(true);
			uiManager.SetBackgroundAuraColor(0);
		}
		else {
			int currentPlanetIndex = Singleton<AccountManager>.instance.ChosenLevelKey;
			if (currentPlanetIndex >= planets.Length || currentPlanetIndex < 1) {
				currentPlanetIndex = 1;
			}
			planets[currentPlanetIndex].SetActive(true);
			uiManager.SetBackgroundAuraColor(currentPlanetIndex);
			planetAnimator.Play("Show3DIsland");
		}
	}

	/// <summary>
	/// Rebuilds the level entries in list order with 1-based numbers. The last entry gets no
	/// guideline, and the entry matching ChosenLevelId becomes the level shown in the frame.
	/// </summary>
	private void SetLevelDetails(List<LCLevelDetails> levelDetailsList) {
		int levelOrder = 1;
		// Destroy is deferred to the end of the frame, so old entries sit alongside new ones for
		// that frame.
		foreach (Transform child in levelSelectParent) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
		foreach (LCLevelDetails lld in levelDetailsList) {
			GameObject go = Instantiate(levelSelectPrefab, levelSelectParent, false) as GameObject;
			go.transform.localScale = Vector3.one;
			bool showGuideline = true;
			if (levelOrder == levelDetailsList.Count) {
				showGuideline = false;
			}
			go.GetComponent<LevelSelect>().SetLevelDetail(levelOrder, showGuideline, lld);
			if (Singleton<AccountManager>.instance.ChosenLevelId == lld.id) {
				SetCurrentLevelDetails(levelOrder, lld);
			}
			levelOrder++;
		}
	}

	private void SetCurrentLevelDetails(int levelOrder, LCLevelDetails levelDetails) {
		currentLevelDetails = levelDetails;
		currentLevelOrder = levelOrder;
		// Subscribes only the first time, then refreshes the labels right away so they do not wait
		// for a language change.
		if (!isAddedLangChangeEvent) {
			LanguageManager.onLangChangeEvent += OnLangChanged;
			isAddedLangChangeEvent = true;
		}
		OnLangChanged();
	}

	/// <summary>
	/// Shows the part after the last "-" in the level name, trimmed. For example, "Level 1 -
	/// Basics" shows "Basics", and a name with no dash shows whole. If the current language has no
	/// value, the root-language text and its font are used.
	/// </summary>
	private void OnLangChanged() {
		levelNumber.text = "Lv " + currentLevelOrder;
		string currentLangValue = currentLevelDetails.levelName.GetCurrentLangValue();
		string[] levelNameArray;
		if (!string.IsNullOrEmpty(currentLangValue)) {
			levelNameArray = currentLangValue.Split(new string[]{"-"}, StringSplitOptions.None);
			levelName.font = Singleton<LanguageManager>.instance.GetFont();
		}
		else {
			levelNameArray = currentLevelDetails.levelName.GetValue(GameSetting.GetRootLanguage()).Split(new string[]{"-"}, StringSplitOptions.None);
			levelName.font = Singleton<LanguageManager>.instance.GetFont(GameSetting.GetRootLanguage());
		}
		levelName.text = levelNameArray[levelNameArray.Length-1].Trim();
	}

	/// <summary>
	/// Records the chosen level, logs it, and starts building chapters from the stage details for
	/// that level id. The selection overlay closes right away, before the coroutine finishes.
	/// </summary>
	public void GetStageList_LC(bool isManuallyClicked, int chosenLevelId, string chosenLevelNumber, bool isTryMatchStageId){
		SetCurrentLevelInfo(levelId: chosenLevelId, levelName: chosenLevelNumber);
		Singleton<MicroBehaviourManager>.instance.AddSelectLCLevelLog(isManuallyClicked, Singleton<AccountManager>.Instance.LCSelectedProgramType, currentLevelInfo.levelId, currentLevelInfo.levelName);
		List<LCStageDetails> stageDetailsList = Singleton<AccountManager>.Instance.GetLevelManager_LC().GetStageDetailsList(chosenLevelId);
		StartCoroutine(CreateChapters(stageDetailsList, isTryMatchStageId));
		ChangeLevelSelectionPanelVisibility(false);
	}

	/// <summary>
	/// Rebuilds one chapter panel per stage. It waits half a second, then hides the loading screen,
	/// pages to the remembered chapter or the first one, shows the planet, and updates the
	/// certificate buttons for the program.
	/// </summary>
	IEnumerator CreateChapters(List<LCStageDetails> stageDetailsList, bool isTryMatchStageId) {
		chapterParent.gameObject.SetActive(false);
		foreach (Transform child in chapterParent) {
			UnityEngine.Object.Destroy(child.gameObject);
		}

		// A ChosenChapterId of -1 means no chapter is remembered, so no match is tried.
		if (Singleton<AccountManager>.Instance.ChosenChapterId == -1) {
			isTryMatchStageId = false;
		}
		int initIndex = -1;
		if (stageDetailsList != null) {
			print("Count of StageDetailsList :: " + stageDetailsList.Count);
			int index = 0;
			
			foreach (LCStageDetails sd in stageDetailsList) {
				GameObject go = Instantiate(chapterPanelPrefab, chapterParent, false) as GameObject;
				go.transform.localScale = Vector3.one;
				go.GetComponent<ChapterPanel>().SetChapterDetails(sd, GetMissionPanelTemplate(false), GetMissionPanelTemplate(true));

				if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode){
					// The flag is overwritten for each stage, so after the loop it holds the
					// completion of the last stage. A null or empty list leaves the earlier value.
					isHOCProgramDone = go.GetComponent<ChapterPanel>().GetIsStageCompleted();
				}

				if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty){
					isCPProgramDone = go.GetComponent<ChapterPanel>().GetIsStageCompleted();
				}

				if (isTryMatchStageId && Singleton<AccountManager>.Instance.ChosenChapterId == sd.id) {
					initIndex = index;
				}
				index++;
			}
		}
		// Besides the delay, this yield lets the deferred Destroy calls above take effect before
		// paging starts on the new children.
		yield return new WaitForSeconds(0.5f);
		GeneralLoadingScreen.instance.HideLoadingScreen();
		uiManager.SetChapterPanelComponentsActive(true);
		if (isTryMatchStageId && initIndex != -1) {
			chapterParent.GetComponent<ChapterPanelPaging>().InitPanels(initIndex);
		}
		else {
			chapterParent.GetComponent<ChapterPanelPaging>().InitPanels(0);
			// With no match, the remembered chapter is cleared so a later rebuild does not try to
			// match a stale id.
			Singleton<AccountManager>.Instance.ChosenChapterId = -1;
		}
		SetCorrectPlanet();

		if (Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.HourOfCode) {
			uiManager.SetHOCCertBtnActive(true, isHOCProgramDone);
			// The "can get certificate" panel opens automatically at most once, guarded by a flag
			// kept in AccountManager. The CodingParty branch below does the same.
			if (isHOCProgramDone && !Singleton<AccountManager>.Instance.LCHasShownCanGetHOCCertMessage) {
				canGetHOCCertPanel.SetActive(true);
				Singleton<AccountManager>.Instance.LCHasShownCanGetHOCCertMessage = true;
			}
		}
		else if(Singleton<AccountManager>.Instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty) {
			uiManager.SetCPCertBtnActive(true, isCPProgramDone);
			if (isCPProgramDone && !Singleton<AccountManager>.Instance.LCHasShownCanGetCPCertMessage) {
				canGetCPCertPanel.SetActive(true);
				Singleton<AccountManager>.Instance.LCHasShownCanGetCPCertMessage = true;
			}
		}
		else {
			uiManager.SetHOCCertBtnActive(false, false);
			uiManager.SetCPCertBtnActive(false, false);
		}
	}

	private void CloseStageDescription() {
		stageDescriptionPanel.SetActive(false);
	}

	private void CloseStageDescriptionSmall() {
		stageDescriptionPanelSmall.SetActive(false);
	}

	/// <summary>
	/// Chooses the panel: the large panel with a default image when there are no entries or the
	/// first entry has neither image nor text, the small panel when there is text but no image, and
	/// the large panel otherwise. Objective text falls back to the root language when the current
	/// one is empty.
	/// </summary>
	public void OpenDescriptionPanel(QuestionInStagePopupInfo stageInfo) {
		print("stage info ::" + stageInfo.imagesAndText.Count);
		if (stageInfo.imagesAndText.Count == 0) {
			string currentObjectiveValue = stageInfo.objective.GetCurrentLangValue();
			if (!string.IsNullOrEmpty(currentObjectiveValue)) {
				SetNoImageTextDescriptionPanel(currentObjectiveValue);
			}
			else {
				SetNoImageTextDescriptionPanel(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()), true);
			}
		}
		else if (stageInfo.imagesAndText.Count > 0) {
			if (string.IsNullOrEmpty(stageInfo.imagesAndText [0].image.GetCurrentLangValue()) &&
			    string.IsNullOrEmpty(stageInfo.imagesAndText [0].text.GetCurrentLangValue())) {
				if (!string.IsNullOrEmpty(stageInfo.objective.GetCurrentLangValue())) {
					SetNoImageTextDescriptionPanel(stageInfo.objective.GetCurrentLangValue());
				}
				else {
					SetNoImageTextDescriptionPanel(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()), true);
				}
			}
			else {
				StageDescriptionPanel sdp = null;
				print("stageInfo.imagesAndText [0].image :: " + stageInfo.imagesAndText [0].image.GetCurrentLangValue());
				print("stageInfo.imagesAndText [0].text :: " + stageInfo.imagesAndText [0].text.GetCurrentLangValue());
				if (string.IsNullOrEmpty(stageInfo.imagesAndText [0].image.GetCurrentLangValue()) &&
				    !string.IsNullOrEmpty(stageInfo.imagesAndText [0].text.GetCurrentLangValue())) {
					sdp = stageDescriptionPanelSmall.GetComponent<StageDescriptionPanel>();
					stageDescriptionPanelSmall.SetActive(true);
				}
				else {
					sdp = stageDescriptionPanel.GetComponent<StageDescriptionPanel>();
					stageDescriptionPanel.SetActive(true);
				}
				if(!string.IsNullOrEmpty(stageInfo.objective.GetCurrentLangValue())){
					sdp.SetObjectiveText(stageInfo.objective.GetCurrentLangValue());
				}
				else{
					sdp.SetObjectiveText(stageInfo.objective.GetValue(GameSetting.GetRootLanguage()));
				}
                // The fallback here checks for null rather than empty, so an empty
                // current-language text is still used as is. Only null switches both text and
                // image to the root language, with the root flag set.
                if (stageInfo.imagesAndText[0].text.GetCurrentLangValue() != null)
                    sdp.SetImageText(stageInfo.imagesAndText[0].text.GetCurrentLangValue(), stageInfo.imagesAndText[0].image.GetCurrentLangValue());
                else
                    sdp.SetImageText(stageInfo.imagesAndText[0].text.GetValue(GameSetting.GetRootLanguage()), stageInfo.imagesAndText[0].image.GetValue(GameSetting.GetRootLanguage()), true);
            }
		}
	}

	/// <summary>
	/// Always uses the large panel with empty image text and a fixed default image path.
	/// isRootLanguage is passed through to SetImageText.
	/// </summary>
	private void SetNoImageTextDescriptionPanel(string objective, bool isRootLanguage = false) {
		print ("no image and text ");
		StageDescriptionPanel sdp = stageDescriptionPanel.GetComponent<StageDescriptionPanel>();
		stageDescriptionPanel.SetActive(true);
		sdp.SetObjectiveText(objective);
		sdp.SetImageText("", "/images/General_1.png", isRootLanguage);
	}

	/// <summary>
	/// Sets the global flags for a single-player run before loading the game scene. The mission
	/// hand is turned off here as well.
	/// </summary>
	private void StageDescriptionGoToGame() {
		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, SceneManager.GetActiveScene().name, "enter_stage");
		GeneralLoadingScreen.instance.ShowLoadingScreen();
		GameDataCtx.isDeveloperMode = false;
		GameDataCtx.isSinglePlayer = true;
		GameDataCtx.isShowMissionHand = false;
		GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
	}

	public GameObject GetMissionPanelTemplate(bool isCollaboration) {
		return uiManager.GetMissionPanelTemplate(Singleton<AccountManager>.Instance.LCSelectedProgramType, isCollaboration);
	}
	
	public void ShowCollaborationPanel() {
		uiManager.ShowCollaborationPanel();
	}
	
	/// <summary>
	/// Opening the same type again only re-shows the panel without rebuilding it. When no settings
	/// exist for a type, for example None, nothing opens and the remembered type stays the same.
	/// </summary>
	private void ShowDecreteSwipeImagePanel(DecreteSwipeImagePanelType type) {
		if (currentDecreteSwipeImagePanelType == type) {
			decreteSwipeImagePanelManager.Show();
		}
		else {
			DecreteSwipeImagePanelManager.Settings settings = GetDecreteSwipeImagePanelSettings(type);
			if(settings != null){
				decreteSwipeImagePanelManager.InitAndShow(settings);
				currentDecreteSwipeImagePanelType = type;
			}
		}
	}
	
	/// <summary>
	/// Only GetFullVersion has content: the serialized sprite list, four localization keys for
	/// descriptions, a title key, a button key and the button callback. Every other type returns
	/// null.
	/// </summary>
	private DecreteSwipeImagePanelManager.Settings GetDecreteSwipeImagePanelSettings(DecreteSwipeImagePanelType type) {
		List<Sprite> spriteList = new List<Sprite>();
		List<string> descriptionList = new List<string>();
		
		if (type == DecreteSwipeImagePanelType.GetFullVersion) {
			spriteList.AddRange(orderedGetFullVersionSpriteList);
			descriptionList.Add("GET_FULL_VERSION_PANEL_DESCRIPTION_1");
			descriptionList.Add("GET_FULL_VERSION_PANEL_DESCRIPTION_2");
			descriptionList.Add("GET_FULL_VERSION_PANEL_DESCRIPTION_3");
			descriptionList.Add("GET_FULL_VERSION_PANEL_DESCRIPTION_4");
			return new DecreteSwipeImagePanelManager.Settings(spriteList, descriptionList, true, true, "GET_FULL_VERSION_PANEL_TITLE", "LEARN_MORE", GetFullVersionPanelBtnClicked);
		}
		return null;
	}
	
	private void GetFullVersionPanelBtnClicked() {
		GameManager.OpenURL(GameDataConstant.LCGetFullVersionURL, true, true, null, true, "click-learn-more-button");
	}

    private void SetEnrollCodingPartyPanelActive(bool isActive) {
		uiManager.enrollCodingPartyPanel.SetActive(isActive);
	}

	/// <summary>
	/// The field texts are read before the request starts, so edits made while it runs are ignored.
	/// Accounts with a token update their profile, and accounts without one log in as a
	/// school-student guest.
	/// </summary>
	public void OnEnrollCodingPartyBtnClick() {
		string schoolName = uiManager.schoolNameField.text;
		string studentName = uiManager.studentNameField.text;
		Singleton<GameUtil>.Instance.ShowLoadingCanvas(null);

		Action onSuccess = () => {
			SetEnrollCodingPartyPanelActive(false);
			Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
			// Clearing this flag keeps Start from showing the enroll panel again on later visits.
			Singleton<AccountManager>.Instance.IsShowEnrollCodingPartyPanel = false;
			Singleton<AccountManager>.Instance.DisplayName = studentName;
			Singleton<PLLogManager>.instance.logEvent("Trigger", PLLog.TouchEventType.TouchEventTypeUnknown, "Coding Party", "enroll_acc_success", Singleton<AccountManager>.Instance.UserId);
		};

		Action<AccountManager.ErrorType> onError = (errorType) => {
			Singleton<GameUtil>.Instance.HideLoadingCanvas(null);
			// Only errors other than None and the auth or school errors show the network popup.
			// Its retry calls this handler again and reads the fields afresh.
			if(errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.Unauthorised
				&& errorType != AccountManager.ErrorType.DeprecatedSchool && errorType != AccountManager.ErrorType.InvalidSchool) {
				GameManager.PopupGeneralNetworkErrorPanel(false, true, OnEnrollCodingPartyBtnClick);
			}
		};

		if(Singleton<AccountManager>.Instance.GetHasToken()) {
			Singleton<AccountManager>.Instance.UpdateUserProfile(schoolName, studentName, onSuccess, onError);
		}
		else {
			Singleton<AccountManager>.Instance.SchoolStudentGuestLogin(schoolName, studentName, onSuccess, onError);
		}
	}

	/// <summary>
	/// The input value is ignored. The button is enabled only while both the school and the student
	/// field are non-empty.
	/// </summary>
	public void OnEnrollInfoFieldValueChanged(string input) {
		if(!string.IsNullOrEmpty(uiManager.schoolNameField.text) && !string.IsNullOrEmpty(uiManager.studentNameField.text)) {
			uiManager.SetEnrollCodingPartyBtnInteractable(true);
		}
		else {
			uiManager.SetEnrollCodingPartyBtnInteractable(false);
		}
	}

	public void OnCPGetCertBtnClick() {
		// Debug builds build the certificate URL from the configured base URL, and other builds
		// use the production base. Both add the account's UuId at the end.
		string cpURL = Debug.isDebugBuild ? GameConfig.BaseURL + "/cert/coding-party-2019/?uid=" : GameDataConstant.CpGetCertPRODURLBase;
		string guestId = Singleton<AccountManager>.Instance.UuId;
		string getCertURL = cpURL + guestId;

		if(isCPProgramDone) {
			GameManager.OpenURL(getCertURL, false, true, null, false, "");
			// The success event is logged only once, because AccountManager's flag is cleared
			// right after.
			if(Singleton<AccountManager>.Instance.IsNeedToLogGetCPCert) {
				Singleton<PLLogManager>.instance.logEvent("Trigger", PLLog.TouchEventType.TouchEventTypeUnknown, "Coding Party", "get_cert_success", Singleton<AccountManager>.Instance.UserId);
				Singleton<AccountManager>.Instance.IsNeedToLogGetCPCert = false;
			}
		}
		else {
			cannotGetCPCertPanel.SetActive(true);
		}
	}

	public void OnCPCannotGetCertPanelCrossBtnClick() {
		cannotGetCPCertPanel.SetActive(false);
	}

	public void OnCPCanGetCertPanelConfirmBtnClick() {
		canGetCPCertPanel.SetActive(false);
	}
}
