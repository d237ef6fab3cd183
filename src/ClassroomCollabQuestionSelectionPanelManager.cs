/*
 * Lets the player choose a play mode and a difficulty for a classroom collaboration game, then
 * fetches the map data and loads the game scene. Each choice is stored as an int and refreshes its
 * buttons, and CheckAndUpdateNextBtnInteractable enables Next only when both choices are in range.
 * OnEnable resets the choices to two players and easy each time the panel is shown. Texts are
 * relabelled through a language event subscribed in Start and removed in OnDestroy. On Next, the
 * choices are written to AccountManager before the API call, and the success callback stores the
 * map data and loads the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ClassroomCollabQuestionSelectionPanelManager : MonoBehaviour {
	/// <summary>
	/// The values equal the player counts. Cast to int, they are sent to the API and decide how
	/// many player heads the result panel shows.
	/// </summary>
	public enum PlayMode {
		None		 = -1
		, TwoPlayers = 2
		, FourPlayers = 4
	}

	/// <summary>
	/// Member names go to the API as strings through ToString, so renaming one changes the request.
	/// The values also serve as indexes into difficultyBtnList and difficultyBtnTextList.
	/// </summary>
	public enum Difficulty {
		easy				   = 0
		, intermediate		   = 1
		, hard				   = 2
		, random			   = 3
	}

	public static readonly Color TEXT_COLOR_SELECTED = new Color(0.0509804f, 0.3215686f, 0.6627451f);
	public static readonly Color TEXT_COLOR_NOT_SELECTED = new Color(0.4784314f, 0.7058824f, 0.8901961f);

	/// <summary>
	/// A value of -1 means nothing is chosen yet, and it keeps Next disabled.
	/// </summary>
	private int selectedPlayMode = -1;
	private int selectedDifficulty = -1;

	public ClassroomManager scnManager;

	public List<ClassroomCollabPlayModeButtonController> playModeBtnList = new List<ClassroomCollabPlayModeButtonController>();

	public Button nextBtn;

	[Header("Difficulty buttons")]
	public List<Button> difficultyBtnList = new List<Button>();
	public Image difficultyBtnRandomImg;
	public List<Text> difficultyBtnTextList = new List<Text>();

	#region Localisation
	[Header("Localisation")]
	public Text titleText;
	public Text subtitleText;
	public Text playModeBtnText_2P;
	public Text playModeBtnText_4P;
	public Text difficultyBtnText_easy;
	public Text difficultyBtnText_inter;
	public Text difficultyBtnText_hard;
	public Text nextBtnText;
	private void Start() {
		LanguageManager.onLangChangeEvent += OnLangChanged;
		OnLangChanged();
	}
	private void OnDestroy() {
		LanguageManager.onLangChangeEvent -= OnLangChanged;
	}
	#endregion

	private void OnEnable() {
		SelectPlayMode(PlayMode.TwoPlayers);
		// OnDifficultyBtnClick also plays the confirm sound, so showing the panel plays it once.
		OnDifficultyBtnClick((int)Difficulty.easy);
		CheckAndUpdateNextBtnInteractable();
	}

	private void OnLangChanged() {
		Dictionary<Text, string> normalWordDict = new Dictionary<Text, string>() {
			{titleText, "CS_COLLAB_QUESTION_TITLE"},
			{subtitleText, "CS_COLLAB_QUESTION_SUBTITLE"},
			{playModeBtnText_2P, "CS_COLLAB_QUESTION_BUTTON_2P"},
			{playModeBtnText_4P, "CS_COLLAB_QUESTION_BUTTON_4P"},
			{difficultyBtnText_easy, "EASY"},
			{difficultyBtnText_inter, "INTERMEDIATE"},
			{difficultyBtnText_hard, "HARD"},
			{nextBtnText, "NEXT"}
		};
		Singleton<LanguageManager>.Instance.SetWord(normalWordDict, null);
	}

	private void CheckAndUpdateNextBtnInteractable() {
		if (selectedPlayMode < 0) {
			nextBtn.interactable = false;
			return;
		}

		// The difficulty must index an existing button; with four buttons, 0 to 3 pass and 4
		// fails.
		if (selectedDifficulty < 0 || selectedDifficulty >= difficultyBtnList.Count) {
			nextBtn.interactable = false;
			return;
		}

		nextBtn.interactable = true;
	}

	public void SelectPlayMode(PlayMode playMode) {
		selectedPlayMode = (int)playMode;

		foreach (ClassroomCollabPlayModeButtonController btnController in playModeBtnList) {
			btnController.SetPlayModeBtnIsSelectedStatus(playMode == btnController.playMode);
		}

		CheckAndUpdateNextBtnInteractable();
	}

	public void OnCloseBtnClick() {
		gameObject.SetActive(false);
		Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
	}

	public void OnDifficultyBtnClick(int difficulty) {
		selectedDifficulty = difficulty;

		for (int i = 0; i < difficultyBtnList.Count; i++) {
			// The chosen difficulty button is disabled so it cannot be pressed again.
			difficultyBtnList[i].interactable = !(i == difficulty);

			// A button with no matching text entry is coloured through difficultyBtnRandomImg
			// instead. For example, with three texts and four buttons, index 3 sets the image
			// colour, which is the selected colour only when difficulty is random (3).
			if(i < difficultyBtnTextList.Count) {
				difficultyBtnTextList[i].color = i == difficulty ? TEXT_COLOR_SELECTED : TEXT_COLOR_NOT_SELECTED;
			}
			else {
				difficultyBtnRandomImg.color = difficulty == (int)Difficulty.random ? TEXT_COLOR_SELECTED : TEXT_COLOR_NOT_SELECTED;
			}
		}

		CheckAndUpdateNextBtnInteractable();
		Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
	}

	public void OnNextBtnClick() {
		// Repeats the range checks of CheckAndUpdateNextBtnInteractable, so an out-of-range choice
		// sends no request.
		if(selectedPlayMode < 0 || selectedDifficulty < 0 || selectedDifficulty >= difficultyBtnList.Count) {
			return;
        }

		GameDataCtx.isSinglePlayer = false;
		Singleton<AccountManager>.Instance.ClassroomCollabChosenPlayMode = (PlayMode)selectedPlayMode;
		Singleton<AccountManager>.Instance.ClassroomCollabChosenDifficulty = (Difficulty)selectedDifficulty;

		scnManager.loadingScreen.ShowLoadingScreen();

		// On success the map data is kept in AccountManager, and the game mode is set before the
		// scene load starts.
		Action<LCMapDataInfo> getMapDataAction = (LCMapDataInfo mapDataInfo) => {
			Singleton<AccountManager>.Instance.classroomCollabMapDataInfo = mapDataInfo;

			GameDataCtx.CurrentInGameGameMode = GameDataCtx.InGameGameMode.ClassroomMultiplayer;
			GameManager.LoadGameScene(GameDataCtx.InGameGameMode.ClassroomMultiplayer);
		};

		// A failure only logs the server's error message.
		Action<ErrorResponse> getMapDataFailureAction = (ErrorResponse errResp) => {
            Debug.LogError(string.Format("error resp :: {0}", errResp.message));
		};

		// Sends the player count as an int (2 or 4) and the difficulty as its enum name, for
		// example "easy".
		Singleton<APICallHandler>.Instance.GetClassroomCollaborationQuestionDetail((int)Singleton<AccountManager>.Instance.ClassroomCollabChosenPlayMode, Singleton<AccountManager>.Instance.ClassroomCollabChosenDifficulty.ToString(), getMapDataAction, getMapDataFailureAction);
		Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
	}
}
