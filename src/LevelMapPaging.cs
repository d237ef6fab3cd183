/*
 * Tracks which page of a horizontally scrolling level map is in view and keeps the arrows and the
 * stage number and name labels in step with it. Start picks the scroll rect and the table of snap
 * positions for the chosen level: six pages for level key 1, seven for any other key. UpdatePaging
 * maps the current normalized scroll position to a page index through fixed thresholds. It hides
 * the left arrow on the first page and the right arrow on the last, then refreshes the texts.
 * ArrowClicked and JumpToPage set the page, scroll to its stored position and run UpdatePaging
 * again.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class LevelMapPaging : MonoBehaviour
{
	private ScrollRect currentScrollRect;

	public ScrollRect gameStageOneScrollRect;

	public ScrollRect gameStageTwoScrollRect;

	public Text stageNumText;

	public Text stageNameText;

	public GameObject leftArrow;

	public GameObject rightArrow;

	public LevelMapManager levelMapManager;

	/// <summary>
	/// One normalized horizontal position per page, indexed by currentPageNum; chosen in Start.
	/// </summary>
	private float[] normPosition;

	private int currentPageNum;

	private float[] levelOneNormPosition = new float[]
	{
		0f,
		0.21f,
		0.405f,
		0.625f,
		0.81f,
		1f
	};

	private float[] levelTwoNormPosition = new float[]
	{
		0f,
		0.176f,
		0.34f,
		0.507f,
		0.668f,
		0.832f,
		1f
	};

	private void Start()
	{
		if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
		{
			this.currentScrollRect = this.gameStageOneScrollRect;
			this.normPosition = this.levelOneNormPosition;
		}
		else
		{
			this.currentScrollRect = this.gameStageTwoScrollRect;
			this.normPosition = this.levelTwoNormPosition;
		}
	}

	public void UpdatePaging()
	{
		float horizontalNormalizedPosition = this.currentScrollRect.horizontalNormalizedPosition;
		// Both arrows are re-enabled first so that only the end pages end up hiding one.
		this.leftArrow.SetActive(true);
		this.rightArrow.SetActive(true);
		if (Singleton<AccountManager>.instance.ChosenLevelKey == 1)
		{
			// Thresholds sit between the snap positions; for example 0.3 lies between 0.25 and
			// 0.45 and gives page 2, whose snap point is 0.405.
			if (horizontalNormalizedPosition < 0.085f)
			{
				this.leftArrow.SetActive(false);
				this.currentPageNum = 0;
			}
			else if (horizontalNormalizedPosition < 0.25f)
			{
				this.currentPageNum = 1;
			}
			else if (horizontalNormalizedPosition < 0.45f)
			{
				this.currentPageNum = 2;
			}
			else if (horizontalNormalizedPosition < 0.65f)
			{
				this.currentPageNum = 3;
			}
			else if (horizontalNormalizedPosition < 0.85f)
			{
				this.currentPageNum = 4;
			}
			else
			{
				this.currentPageNum = 5;
				this.rightArrow.SetActive(false);
			}
		}
		else if (horizontalNormalizedPosition < 0.075f)
		{
			this.leftArrow.SetActive(false);
			this.currentPageNum = 0;
		}
		else if (horizontalNormalizedPosition < 0.23f)
		{
			this.currentPageNum = 1;
		}
		else if (horizontalNormalizedPosition < 0.39f)
		{
			this.currentPageNum = 2;
		}
		else if (horizontalNormalizedPosition < 0.56f)
		{
			this.currentPageNum = 3;
		}
		else if (horizontalNormalizedPosition < 0.73f)
		{
			this.currentPageNum = 4;
		}
		else if (horizontalNormalizedPosition < 0.89f)
		{
			this.currentPageNum = 5;
		}
		else
		{
			this.currentPageNum = 6;
			this.rightArrow.SetActive(false);
		}
		this.UpdateTexts();
	}

	public void UpdateTexts()
	{
		string[] stageNumTexts = this.levelMapManager.GetStageNumTexts();
		// The page index is used directly as the index into the arrays from levelMapManager.
		this.stageNumText.text = stageNumTexts[this.currentPageNum];
		string[] stageNameTexts = this.levelMapManager.GetStageNameTexts();
		this.stageNameText.text = stageNameTexts[this.currentPageNum];
	}

	public void ArrowClicked(bool isLeft)
	{
		if (isLeft)
		{
			this.currentPageNum--;
		}
		else
		{
			this.currentPageNum++;
		}
		// UpdatePaging then recomputes the page from the new position; page 3 of level one scrolls
		// to 0.625, which falls in [0.45, 0.65) and stays page 3.
		this.currentScrollRect.horizontalNormalizedPosition = this.normPosition[this.currentPageNum];
		this.UpdatePaging();
	}

	public void JumpToPage(int pageNum)
	{
		UnityEngine.Debug.Log("page num::" + pageNum);
		// pageNum must be a valid index into normPosition, 0 to 5 for level one and 0 to 6
		// otherwise.
		this.currentPageNum = pageNum;
		this.currentScrollRect.horizontalNormalizedPosition = this.normPosition[this.currentPageNum];
		this.UpdatePaging();
	}
}
