/*
 * Fills one chapter page of the stage map. SetStageDetail writes the title texts, hides the page
 * arrows at either end and walks the chapter's stage JSON array. For each child LevelStageObject
 * under stageObjectsParent it passes the stage's id, stars, name, info, checksum and a lock
 * status. The status is worked out in array order, so earlier stages decide how later ones look.
 * The arrow buttons page through the ScrollRectSnap that Start finds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class EntireStageObject : MonoBehaviour
{

	public Text stageLevel;
	public Text stageName;
	public GameObject leftArrow, RightArrow;
	public Button startButton;
	public GameObject unlockButton;
	public Image routeProgress;
	public Transform stageObjectsParent;
	public Sprite[] routeProgressImages;

	private int chapterId;
	private ScrollRectSnap scrollRectSnap;
	/// <summary>
	/// Status handed to each stage: 1 selectable, 2 shown disabled, 3 locked. Every SetStageDetail
	/// call resets it to 1.
	/// </summary>
	private int unlockedStatus = 1;

	void Start()
	{
		// NextPage and PrevPage use this reference, so they need Start to have run first.
		scrollRectSnap = FindObjectOfType<ScrollRectSnap>();
	}

	/// <summary>
	/// Sets the stage detail.
	/// </summary>
	/// <param name="chapterId"> Chapter identifier.</param>
	/// <param name="levelNumber">Level number.</param>
	/// <param name="totalLevels">Total levels.</param>
	/// <param name="_stageLevel">Stage level.</param>
	/// <param name="_stageName">Stage name.</param>
	/// <param name="unlocked">If set to <c>true</c> unlocked.</param>
	/// <param name="stagesObject">Stages object.</param>
	public void SetStageDetail(int chapterId, int levelNumber, int totalLevels, string _stageLevel, string _stageName, bool unlocked, JSONArray stagesObject)
	{
		this.chapterId = chapterId;
		this.stageLevel.text = _stageLevel;
		this.stageName.text = _stageName;
		unlockedStatus = 1;

		// Index 0 is the first page and totalLevels - 1 the last; on those pages the arrow that
		// would leave the range is hidden.
		if (levelNumber == 0)
		{
			leftArrow.SetActive(false);
		}

		if (levelNumber == totalLevels - 1)
		{
			RightArrow.SetActive(false);
		}

		// A locked chapter forces status 3, and the checks below test for 3, so every stage in the
		// chapter stays locked.
		if (!unlocked)
		{
			routeProgress.sprite = routeProgressImages[1];
			unlockedStatus = 3;
		}

		// Bounded by both the array and the child count, so extra JSON entries are ignored and
		// extra children are left as they were.
		for (int i = 0; i < stagesObject.Count; i++)
		{			
			if (i >= stageObjectsParent.childCount)
			{
				break;
			}

			JSONNode node = stagesObject[i]; 

			// The status carries over between iterations. An uncompleted stage sets 2 for itself
			// and all later stages, unless its node has nextActiveLevel, which sets 1 for that
			// node only. For example completed, completed, uncompleted with next, uncompleted
			// gives 1, 1, 1, 2.
			if(!node["completed"].AsBool)
			{					
				if (unlockedStatus != 3)
				{
					unlockedStatus = 2;
				}
			}

			if(node["nextActiveLevel"].AsBool)
			{
				if (unlockedStatus != 3)
				{
					unlockedStatus = 1;
				}
			}

			// info is passed as its serialized JSON text, which LevelStageObject parses into a
			// StageInfo.
			stageObjectsParent.GetChild(i).gameObject.GetComponent<LevelStageObject>().SetStageValues(chapterId,
			                                                                                          node["question_id"].AsInt,
																					                  unlockedStatus,
			                                                                                          node["userStarsCollected"].AsInt,
			                                                                                          (string)node["name"],
			                                                                                          (string)node["info"].ToString(),
			                                                                                          (string)node["checksum"],
				                                                                                      node["showTutorial"].AsBool);
		}
	}

	public void UpdateLevelName(string _stageName)
	{
		this.stageName.text = _stageName;
	}

	public void StartGame()
	{
		GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
	}

	public void UnlockButton()
	{
		print("unlock button");
	}

	public void NextPage()
	{
		scrollRectSnap.NextPage();
	}

	public void PrevPage()
	{
		scrollRectSnap.PrevPage();
	}

}
