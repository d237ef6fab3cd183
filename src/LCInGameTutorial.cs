/*
 * Holds per-stage tutorial state and scene references for one coding stage: hand and arrow
 * objects, command labels, step counters, and tables of arrow screen positions. Awake publishes
 * the component through a static field. InitTutorial picks the first in-use command manager and
 * sets whether the reset button shows for the game mode and stage. It then either marks the
 * tutorial flow finished when tutorials are off, or resets every counter to 1 and hides all
 * tutorial children, and always localizes the command labels. Other code reads and advances the
 * counters through the getters and setters, and dims the overlay with the paired dim methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class LCInGameTutorial : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; if more than one of these components wakes, the last one overwrites the
	/// earlier reference.
	/// </summary>
	public static LCInGameTutorial instance;

	public GameObject swipeAnimation;

	public Transform cameraSlider;
	public Transform tutorialOverlay;
	public Transform inGameCanvas;

	public GameObject goodHandObject;

	public GameObject level2Stage003TurnLeft;

	public GameObject levelOneTutorialHand;
	public GameObject levelOneStartHand;

	public Animator levelOneHandAnimator;
	public Animator runButtonAnimator;

	public GameObject resetButtonHand;

	public GameObject levelEighteenLoopHand;
	public GameObject levelEighteenLoopHand2;

	public Scrollbar mainPanelScrollbar;

	public GameObject levelTwentyOneObject;
	public Animator levelTwentyOneAnimator;

	public GameObject levelTwoStageNineHandObject;
	public GameObject levelTwoStageNineHandObject2;
	public GameObject levelTwoStageTenLoopHand;
	public GameObject levelTwoStageTenLoopHand2;

	public GameObject levelTwoStageFiftyTwoHand;
	public GameObject levelTwoStageFiftyTwoHand2;

	public GameObject resetButton;
	public Button stopButton;

	public Transform allTutorialParentTransform;
	public Transform tutorialAnimationParent;
	public Transform tutorialAnimation2Parent;

	public GameObject fastForwardx1HandGameObject;

	public GameObject runButton;

	[HideInInspector]
	public GameObject TempLoopForTutorial;
	[HideInInspector]
	public GameObject TempGameObjectToCheck;

	[Header("Tutorial Arrows")]
	public GameObject threeArrows;
	public GameObject singleArrowObject;
	/// <summary>
	/// Keys are ints and values are lists of 2D positions, usually one and for key 137 two. Keys
	/// 406, 410 and 404 map to null rather than an empty list, so a reader must check the value for
	/// null as well as checking that the key exists.
	/// </summary>
	static readonly Dictionary<int, List<Vector2>> SINGLE_TUT_ARROW_STAGE_POS_DICT_EXPLORER = new Dictionary<int, List<Vector2>>
	{
		{ 74, new List<Vector2>{new Vector2(-687, 555)} },
		{ 75, new List<Vector2>{new Vector2(-687, 555)} },
		{ 76, new List<Vector2>{new Vector2(-935, 555)} },
		{ 77, new List<Vector2>{new Vector2(-930, 555)} },
		{ 80, new List<Vector2>{new Vector2(-955, 555)} },
		{ 151, new List<Vector2>{new Vector2(-720, -150)} },
		{ 152, new List<Vector2>{new Vector2(-720, -150)} },
		{ 153, new List<Vector2>{new Vector2(-700, -110)} },
		{ 104, new List<Vector2>{new Vector2(-725, 555)} },
		{ 100, new List<Vector2>{new Vector2(-725, 555)} },
		{ 176, new List<Vector2>{new Vector2(-730, 550)} },
		{ 177, new List<Vector2>{new Vector2(-730, 550)} },
		{ 178, new List<Vector2>{new Vector2(-730, 550)} },
		{ 179, new List<Vector2>{new Vector2(-655, 550)} },
		{ 181, new List<Vector2>{new Vector2(-730, 560)} },
		{ 182, new List<Vector2>{new Vector2(-730, 560)} },
		{ 252, new List<Vector2>{new Vector2(-730, 505)} },
		{ 250, new List<Vector2>{new Vector2(-830, 545)} },
		{ 137, new List<Vector2>{new Vector2(-855, 555), new Vector2(-1213, 555)} },
		{ 305, new List<Vector2>{new Vector2(-775, 540)} },
		{ 273, new List<Vector2>{new Vector2(-735, 345)} },
		{ 406, null },
		{ 410, null },
		{ 404, null },
		{ 248, new List<Vector2>{new Vector2(-770, 555)} },
		{ 288, new List<Vector2>{new Vector2(-770, 555)} },
		{ 483, new List<Vector2>{new Vector2(-700, 555)} },
		{ 878, new List<Vector2>{new Vector2(-735, -45)} },
		{ 892, new List<Vector2>{new Vector2(-755, 555)} },
		{ 893, new List<Vector2>{new Vector2(-775, 555)} },
		{ 894, new List<Vector2>{new Vector2(-775, -65)} },
		{ 895, new List<Vector2>{new Vector2(-865, 555)} },
		{ 906, new List<Vector2>{new Vector2(-730, 555)} },
		{ 905, new List<Vector2>{new Vector2(-700, 555)} },
		{ 896, new List<Vector2>{new Vector2(-730, 555)} },
		{ 907, new List<Vector2>{new Vector2(-730, 555)} },
		{ 908, new List<Vector2>{new Vector2(-802, 555)} }
	};

	/// <summary>
	/// Shares key 151 with the explorer table but with a different value, two positions here
	/// against one there, so the result depends on which table is consulted.
	/// </summary>
	static readonly Dictionary<int, List<Vector2>> SINGLE_TUT_ARROW_STAGE_POS_DICT_HOC = new Dictionary<int, List<Vector2>>
	{
		{ 555, new List<Vector2>{new Vector2(-690, 555)} },
		{ 86, new List<Vector2>{new Vector2(-690, 555)} },
		{ 50, new List<Vector2>{new Vector2(-930, 555)} },
		{ 97, new List<Vector2>{new Vector2(-765, 555)} },
		{ 108, new List<Vector2>{new Vector2(-895, 555)} },
		{ 87, new List<Vector2>{new Vector2(-640, -125)} },
		{ 95, new List<Vector2>{new Vector2(-700, -125)} },
		{ 96, new List<Vector2>{new Vector2(-700, -125)} },
		{ 101, new List<Vector2>{new Vector2(-700, -125)} },
		{ 102, new List<Vector2>{new Vector2(-700, -125)} },
		{ 136, new List<Vector2>{new Vector2(-690, 555)} },
		{ 138, new List<Vector2>{new Vector2(-730, 555)} },
		{ 139, new List<Vector2>{new Vector2(-730, 555)} },
		{ 149, new List<Vector2>{new Vector2(-870, 555)} },
		{ 151, new List<Vector2>{new Vector2(-810, 555), new Vector2(-1215, 555)} },
		{ 163, new List<Vector2>{new Vector2(-710, 555)} },
		{ 164, new List<Vector2>{new Vector2(-710, 555)} },
		{ 170, new List<Vector2>{new Vector2(-685, -105)} },
		{ 219, new List<Vector2>{new Vector2(-865, 555)} }
	};
	
	/// <summary>
	/// Same shape as the other arrow tables: an int key and a list of positions.
	/// </summary>
	static readonly Dictionary<int, List<Vector2>> SINGLE_TUT_ARROW_STAGE_POS_DICT_FULL = new Dictionary<int, List<Vector2>>
	{
		{ 88, new List<Vector2>{new Vector2(-690, 555)} },
		{ 174, new List<Vector2>{new Vector2(-825, 555)} },
		{ 175, new List<Vector2>{new Vector2(-825, 555)} },
		{ 183, new List<Vector2>{new Vector2(-640, -165)} },
		{ 212, new List<Vector2>{new Vector2(-655, 510)} }
	};

	/// <summary>
	/// Same shape as the other arrow tables, with four entries.
	/// </summary>
	static readonly Dictionary<int, List<Vector2>> SINGLE_TUT_ARROW_STAGE_POS_DICT_LK = new Dictionary<int, List<Vector2>>
	{
		{ 117, new List<Vector2>{new Vector2(-640, 545)} },
        { 114, new List<Vector2>{new Vector2(-680, 545)} },
        { 115, new List<Vector2>{new Vector2(-680, 460)} },
        { 116, new List<Vector2>{new Vector2(-600, 505)} }
    };

	/// <summary>
	/// OnLangChanged fills these from localized words. Every label except tutCmdLabel_Function1
	/// goes through one SetWord call.
	/// </summary>
	[Header("Tutorial Command Labels")]
	public Text tutCmdLabel_North;
	public Text tutCmdLabel_South;
	public Text tutCmdLabel_Forward;
	public Text tutCmdLabel_TurnRight;
	public Text tutCmdLabel_TurnLeft;
	public Text tutCmdLabel_TurnRightLock;
	public Text tutCmdLabel_Collect;
	public Text tutCmdLabel_Loop;
	public Text tutCmdLabel_LoopToDrag;
	public Text tutCmdLabel_TurnRight2;
	public Text tutCmdLabel_TurnLeft2;
	public Text tutCmdLabel_Function1;
	public Text tutCmdLabel_Forward2;

	/// <summary>
	/// Becomes true either in InitTutorial when tutorials are off or through
	/// SetTutorialFlowCompleted. ResetTutorialObjects does not clear it, so once set it stays true
	/// for this component.
	/// </summary>
	private bool isTutorialFlowCompleted = false;
	
    /// <summary>
    /// Taken from index 0 of the in-use command managers when InitTutorial runs, and null before
    /// that.
    /// </summary>
    CommandManagerBase commandManager;

    /// <summary>
    /// These per-stage step counters default to 0 and are set to 1 only by ResetTutorialObjects.
    /// When tutorials are off they keep 0, or whatever value they held earlier.
    /// </summary>
    int levelOneStageOneTutorialState;
    int levelOneStageTwoTutorialState;
    int levelOneStageThreeTutorialState;
    int levelOneStageThirteenTutorialState;
    int levelOneStageEighteenTutorialState;
    int levelOneStageTwentyOneTutorialState;
    int levelOneStageThirtyFiveTutorialState;
    int levelTwoStageNineTutorialState;
    int levelTwoStageTenTutorialState;
    int levelTwoStageTwentyEightTutorialState;
    int levelTwoStageFiftyTwoTutorialState;
    int level1Stage205TutorialState;
    int level2Stage102TutorialState;

    /// <summary>
    /// Unlike the per-stage counters, this starts at 1 even before any reset. AddTutorialState
    /// raises it by one each call with no upper bound.
    /// </summary>
    int tutorialState = 1;

    private void Awake()
    {
		instance = this;
    }

    public void InitTutorial()
	{
		// Indexing with 0 needs at least one in-use command manager; an empty collection throws
		// here before any button or label setup.
		commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];

		// LearningCenter always shows the reset button here. MERS hides it only for the listed
		// stage ids under the EXPLORER or HOC level keys, and other modes leave it unchanged.
		// ResetTutorialObjects reapplies its own rules when tutorials are on. For example, in
		// LearningCenter stage 86 this line shows the button, and ResetTutorialObjects then hides
		// it, so it ends hidden with tutorials on and visible with them off.
		if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			resetButton.SetActive(true);
		}
		else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
		{
			if (AccountManager.instance.ChosenLevelKey == (int) GameConfigEnum.LevelKey.EXPLORER)
			{
				switch(AccountManager.instance.ChosenStageId)
				{
					case 50:
					case 86:
					case 87:
					case 97:
					case 102:
					case 105:
					case 119:
						resetButton.SetActive(false);
						break;
				}
			}
			else if (AccountManager.instance.ChosenLevelKey == (int) GameConfigEnum.LevelKey.HOC)
			{
				switch(AccountManager.instance.ChosenStageId)
				{
					case 155:
					case 156:
					case 157:
					case 161:
					case 163:
					case 164:
					case 181:
					case 182:
					case 206:
						resetButton.SetActive(false);
						break;
				}
			}
		}

		// With tutorials off, no counter or tutorial object is reset; only the flow flag changes.
		if(!GameDataCtx.isShowTutorial)
		{
			isTutorialFlowCompleted = true;	
		}
		else
		{
            ResetTutorialObjects();
        }

		// Runs on both branches, so the labels are localized even when no tutorial will show.
		OnLangChanged();
	}

	void OnLangChanged()
	{
		// A fresh dictionary on each call. Add throws on a repeated or null key, so each label
		// field must be assigned and distinct.
		Dictionary<Text, string> setWordDict = new Dictionary<Text, string>();
		setWordDict.Add(tutCmdLabel_North,"NORTH");
		setWordDict.Add(tutCmdLabel_South,"SOUTH");
		setWordDict.Add(tutCmdLabel_Forward,"FORWARD");
		setWordDict.Add(tutCmdLabel_TurnRight,"TURN_RIGHT");
		setWordDict.Add(tutCmdLabel_TurnLeft,"TURN_LEFT");
		setWordDict.Add(tutCmdLabel_TurnRightLock,"TURN_RIGHT");
		setWordDict.Add(tutCmdLabel_Collect,"COLLECT");
		setWordDict.Add(tutCmdLabel_Loop,"LOOP");
		setWordDict.Add(tutCmdLabel_LoopToDrag,"LOOP");
		setWordDict.Add(tutCmdLabel_TurnRight2,"TURN_RIGHT");
		setWordDict.Add(tutCmdLabel_TurnLeft2,"TURN_LEFT");
		setWordDict.Add(tutCmdLabel_Forward2,"FORWARD");

		Singleton<LanguageManager>.Instance.SetWord(setWordDict,null);
		// Handled apart from SetWord because its text combines the localized word with a fixed
		// suffix, giving a result such as the word for FUNCTION followed by " 1".
		tutCmdLabel_Function1.font = Singleton<LanguageManager>.Instance.GetFont();
		tutCmdLabel_Function1.text = Singleton<LanguageManager>.Instance.GetWord("FUNCTION") + " 1";
	}

    public int GetTutorialState()
    {
        return tutorialState;
    }

    /// <summary>
    /// Only increments, and the only reset back to 1 is ResetTutorialObjects.
    /// </summary>
    public void AddTutorialState()
	{
		tutorialState++;
	}

	public bool GetIsTutorialFlowCompleted()
	{
		return isTutorialFlowCompleted;
	}

	/// <summary>
	/// One-way: no shown method sets the flag back to false.
	/// </summary>
	public void SetTutorialFlowCompleted()
	{
		isTutorialFlowCompleted = true;
	}
	
    /// <summary>
    /// Only some counters have setters; the others change only through ResetTutorialObjects.
    /// </summary>
    public int GetLevel1Stage205State()
    {
        return level1Stage205TutorialState;
    }

    public int GetLevelOneStageOneState()
    {
        return levelOneStageOneTutorialState;
    }

    public int GetLevelOneStageTwoState()
    {
        return levelOneStageTwoTutorialState;
    }

    public void SetLevelOneStageTwoState(int stateNum)
    {
        levelOneStageTwoTutorialState = stateNum;
    }

    public int GetLevelOneStageThreeState()
    {
        return levelOneStageThreeTutorialState;
    }

    public int GetLevelOneStageThirteenState()
    {
        return levelOneStageThirteenTutorialState;
    }

    public void SetLevelOneStageThirteenState(int stateNum)
    {
        levelOneStageThirteenTutorialState = stateNum;
    }

    public int GetLevelOneStageEighteenState()
    {
        return levelOneStageEighteenTutorialState;
    }

    public void SetLevelOneStageEighteenState(int stateNum)
    {
        levelOneStageEighteenTutorialState = stateNum;
    }

    public int GetLevelOneStageTwentyOneState()
    {
        return levelOneStageTwentyOneTutorialState;
    }

    public int GetLevelOneStageThirtyFiveState()
    {
        return levelOneStageThirtyFiveTutorialState;
    }

    public int GetLevelTwoStageNineState()
    {
        return levelTwoStageNineTutorialState;
    }

    public void SetLevelTwoStageNineState(int stateNum)
    {
        levelTwoStageNineTutorialState = stateNum;
    }

    public int GetLevelTwoStageTenState()
    {
        return levelTwoStageTenTutorialState;
    }

    public int GetLevelTwoStageTwentyEightState()
    {
        return levelTwoStageTwentyEightTutorialState;
    }

    public int GetLevelTwoStageFiftyTwoState()
	{
		return levelTwoStageFiftyTwoTutorialState;
	}

	public void SetLevelTwoStageFiftyTwoState(int stateNum)
	{
		levelTwoStageFiftyTwoTutorialState = stateNum;
	}

	public void RemoveTutorialBackgroundDim()
	{
		// Changes only the alpha of TutorialManager's overlay image and keeps its RGB, making it
		// nearly transparent. AddTutorialBackgroundDim restores the darker alpha.
		Image overlay = TutorialManager.instance.overlay.GetComponent<Image>();
		Color c = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 0.003f);
		overlay.color = c;
	}

	public void AddTutorialBackgroundDim()
	{
		// Sets alpha to 0.823 over the same RGB, so calling Remove and then Add returns the
		// overlay to its starting dim level.
		Image overlay = TutorialManager.instance.overlay.GetComponent<Image>();
		Color c = new Color(overlay.color.r, overlay.color.g, overlay.color.b, 0.823f);
		overlay.color = c;
	}

    public void ResetTutorialObjects()
	{
        levelOneStageOneTutorialState = 1;
        levelOneStageTwoTutorialState = 1;
        levelOneStageThreeTutorialState = 1;
        levelOneStageThirteenTutorialState = 1;
        levelOneStageEighteenTutorialState = 1;
        levelOneStageTwentyOneTutorialState = 1;
        levelOneStageThirtyFiveTutorialState = 1;
        levelTwoStageNineTutorialState = 1;
        levelTwoStageTenTutorialState = 1;
        levelTwoStageTwentyEightTutorialState = 1;
		levelTwoStageFiftyTwoTutorialState = 1;
        level1Stage205TutorialState = 1;
        level2Stage102TutorialState = 1;
        tutorialState = 1;
        // Every reset restores the dim, whatever the overlay state was before.
        AddTutorialBackgroundDim();

		// Iterating a Transform yields only its direct children. Deactivating them hides their
		// whole subtrees without touching each descendant's own active flag.
		foreach (Transform transform in allTutorialParentTransform)
		{
			transform.gameObject.SetActive(false);
		}

		foreach (Transform transform in tutorialAnimationParent)
		{
			transform.gameObject.SetActive(false);
		}

		foreach (Transform transform in tutorialAnimation2Parent)
		{
			transform.gameObject.SetActive(false);
		}

		// The reset button is first made visible, then hidden below for the listed stages.
		resetButtonHand.SetActive(false);
		
		resetButton.SetActive(true);

		// The LearningCenter list here hides the button for stages 50, 363, 86, 364, 155 and 156,
		// whereas InitTutorial always shows it in LearningCenter. This result wins when tutorials
		// are on, because the reset runs after that check.
		if(GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
		{
			switch(AccountManager.instance.ChosenStageId)
			{
				case 50:
				case 363:
				case 86:
				case 364:
				case 155:
				case 156:
					resetButton.SetActive(false);
					break;
			}
		}
		else if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
		{
			// These MERS rules match those in InitTutorial. For a MERS stage not listed, the
			// button stays visible from the unconditional SetActive(true) above.
			if (AccountManager.instance.ChosenLevelKey == (int) GameConfigEnum.LevelKey.EXPLORER)
			{
				switch(AccountManager.instance.ChosenStageId)
				{
					case 50:
					case 86:
					case 87:
					case 97:
					case 102:
					case 105:
					case 119:
						resetButton.SetActive(false);
						break;
				}
			}
			else if (AccountManager.instance.ChosenLevelKey == (int) GameConfigEnum.LevelKey.HOC)
			{
				switch(AccountManager.instance.ChosenStageId)
				{
					case 155:
					case 156:
					case 157:
					case 161:
					case 163:
					case 164:
					case 181:
					case 182:
					case 206:
						resetButton.SetActive(false);
						break;
				}
			}
		}
	}
}
