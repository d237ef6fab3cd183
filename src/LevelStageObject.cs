/*
 * Drives one stage button on the stage map. The chapter page calls SetStageValues, which stores
 * the stage data and appends it to the GameDataCtx id and number strings. It then styles the
 * button for its status, turns on its stars and parses its info JSON. SetStageLevel handles a tap.
 * It starts the game at once when the rocket ship marker is showing, and shows a locked dialog for
 * status 2 or 3. Otherwise it records the chosen stage in AccountManager and GameDataCtx and opens
 * the description panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelStageObject : MonoBehaviour
{
	private int chapterId;
	public int stageId;
	/// <summary>
	/// 1 is open, 2 is disabled and 3 is locked; any value other than 1 or 2 gets the locked
	/// styling.
	/// </summary>
	private int stageStatus;
	private int numberOfStars;
	private string stageNumber;
	private string checksum;
	private bool isShowTutorial;

	public GameObject rocketShip;
	public Image stageImage;
	public Text stageNumberText;
	public GameObject lockImage;
	public Sprite[] stageStatusSprites;
	public GameObject[] stars;
	private LevelMapManager.StageInfo stageInfo;
	LevelMapManager levelMapManager;

	void Start()
	{
		levelMapManager = FindObjectOfType<LevelMapManager>();
	}

	/// <summary>
	/// Sets the stage values.
	/// </summary>
	/// <param name="_stageId">Stage identifier.</param>
	/// <param name="_stageStatus">Stage status.</param>
	/// <param name="_numberOfStars">Number of stars.</param>
	/// <param name="_stageName">Stage name.</param>
	/// <param name="_stageInfo">Stage info.</param>
	/// <param name="_checksum">Checksum.</param>
	public void SetStageValues(int chapterId, int _stageId, int _stageStatus, int _numberOfStars, string _stageName, string _stageInfo, string _checksum, bool _isShowTutorial)
	{
		this.chapterId = chapterId;
		stageId = _stageId;
		stageStatus = _stageStatus;
		numberOfStars = _numberOfStars;
		stageNumber = _stageName;
		checksum = _checksum;
		isShowTutorial = _isShowTutorial;

		// Appends to shared comma-terminated lists on every call.
		GameDataCtx.stageIds = GameDataCtx.stageIds + _stageId + ",";
		// Starting from an empty string, ids 5 then 6 give stageIds "5,6,".
		GameDataCtx.stageNums = GameDataCtx.stageNums + stageNumber + ",";

		if (stageStatus == 1)
		{
			stageImage.sprite = stageStatusSprites[0];
		}
		else if (stageStatus == 2)
		{
			stageImage.sprite = stageStatusSprites[1];
			// Status 2 turns off the button's transition and interaction and greys the label.
			stageImage.GetComponent<Button>().transition = Selectable.Transition.None;                     
			stageImage.GetComponent<Button>().interactable = false;
			stageImage.GetComponentInChildren<Text>().color = new Color32(72, 72, 72, 255);
		}
		else
		{
			// Status 3 leaves the button interactable but shows the lock image and a darker label.
			stageImage.sprite = stageStatusSprites[2];
			stageImage.GetComponent<Button>().transition = Selectable.Transition.None;
			stageImage.GetComponentInChildren<Text>().color = new Color32(35, 35, 35, 255);         

			lockImage.SetActive(true);
		}

		// Only switches stars on, counting from the first one; numberOfStars must not exceed
		// stars.Length or the indexing throws.
		for (int x = 0; x < numberOfStars; x++)
		{
			stars[x].SetActive(true);
		}
		// _stageInfo is JSON text. It is parsed and written back to a string, then JsonUtility
		// maps its fields onto StageInfo.
		JSONObject jsonObject = new JSONObject(_stageInfo);
		this.stageInfo = JsonUtility.FromJson<LevelMapManager.StageInfo>(jsonObject.ToString());
		stageNumberText.text = stageNumber;
		gameObject.SetActive(true);
	}

	public void SetStageLevel()
	{
		// When the rocket ship marker is showing, the stage starts straight away. The map scroll
		// position is saved, developer mode is cleared and the single-player game scene loads,
		// without the description panel.
		if (rocketShip.activeSelf)
		{
			
			GeneralLoadingScreen.instance.ShowLoadingScreen();
            
			levelMapManager.SaveScrollValue();
			GameDataCtx.isDeveloperMode = false;
			GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);

			return;
		}

		if (stageStatus == 2)
		{
			levelMapManager.OpenLockedDialog(Singleton<LanguageManager>.instance.GetWord("COMPLETE_PREV_MISSION"));
			return;
		}

		if (stageStatus == 3)
		{
			levelMapManager.OpenLockedDialog(Singleton<LanguageManager>.instance.GetWord("LOCKED_DIALOG_TEXT"));
			return;
		}

		// During the level tutorial step the guiding arrow is hidden before the tap goes on.
		if (AccountManager.instance.TutorialState == (int)AccountManager.TutorialStage.Level)
		{
            StageMapTutorial.instance.SetTutorialArrowActive(false);
		}

		Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp,
		                                          UnityEngine.SceneManagement.SceneManager.GetActiveScene().name,
		                                          "choose_stage_level");

		AccountManager.instance.ChosenChapterId = chapterId;
		// The number is read back from the label, which holds the stage name, so a non-numeric
		// name makes int.Parse throw.
		AccountManager.instance.ChosenStageNum = int.Parse(stageNumberText.text);
		AccountManager.instance.ChosenStageId = stageId;
		AccountManager.instance.PlayerNumber = 0;
		AccountManager.instance.RoomId = "null";

		GameDataCtx.isSinglePlayer = true;
		GameDataCtx.chosenChecksum = checksum;
		GameDataCtx.isShowTutorial = isShowTutorial;

		// Looked up again in case Start has not yet set the reference.
		if (levelMapManager == null)
		{
			levelMapManager = FindObjectOfType<LevelMapManager>();
		}
		levelMapManager.OpenDescriptionPanel(stageInfo);
	}
}
