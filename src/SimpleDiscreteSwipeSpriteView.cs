/*
 * Shows one sprite and one translated description at a time for a swipe sequence, with a row of
 * indicators marking the current position. Init copies the sprites and localization keys and
 * builds one indicator per sprite. After that, Reset and Swipe just redraw the image, text and
 * indicators for the target index. Translations are cached in a list and rebuilt whenever
 * LanguageManager raises its language-change event, which is subscribed once and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.Core;

public class SimpleDiscreteSwipeSpriteView : DiscreteSwipeViewBase
{
	List<Sprite> orderedSwipeSpriteList = new List<Sprite>();
	List<string> orderedDescriptionTextLocliaztionKeyList = new List<string>();
	List<string> orderedDescriptionTextList = new List<string>();
	List<Image> orderedIndicatorImageList = new List<Image>();

	public Image targetImage;
	public Text descriptionText;

	public Transform indicatorContainer;
	public GameObject indicatorTemplate;
	public Sprite indicatorOnSprite;
	public Sprite indicatorOffSprite;

	/// <summary>
	/// Guards against subscribing OnLangChanged more than once when Init runs repeatedly.
	/// </summary>
	bool hasAddedLangChangeEvent;

	#region Override
	public override int GetNoOfSwipeObject()
	{
		return orderedSwipeSpriteList.Count;
	}

	//additionalInfos: list<Sprite> => swipe object image list
	//						list<string> => swipe object description localization key
	public override void Init(int initialSwipeIndex, params object[] additionalInfos)
	{
		// additionalInfos must hold the sprite list at index 0 and the key list at index 1, and
		// the casts throw if the types differ. The initial index must be valid in the sprite,
		// translated text and indicator lists.
		InitComponents((List<Sprite>)additionalInfos[0], (List<string>)additionalInfos[1]);
		SetComponents(initialSwipeIndex);
	}

	private void OnDestroy()
	{
		if (hasAddedLangChangeEvent)
		{
			LanguageManager.onLangChangeEvent -= OnLangChanged;
		}
	}

	public override void Reset(int initialSwipeIndex)
	{
		SetComponents(initialSwipeIndex);
	}

	public override void Swipe(DiscreteSwipeModel.SwipeDirection direction, int fromSwipeIndex, int toSwipeIndex)
	{
		SetComponents(toSwipeIndex);
	}
	#endregion

	void InitComponents(List<Sprite> orderedSpriteList, List<string> descriptionTextKeyList)
	{
		InitImageSprites(orderedSpriteList);
		InitDescriptions(descriptionTextKeyList);
		InitSwipeIndicators(orderedSpriteList.Count);
	}

	void SetComponents(int swipeIndex)
	{
		SetImage(swipeIndex);
		SetDescriptionText(swipeIndex);
		SetSwipeIndicator(swipeIndex);
	}

	void InitImageSprites(List<Sprite> orderedSpriteList)
	{
		orderedSwipeSpriteList.Clear();
		orderedSwipeSpriteList.AddRange(orderedSpriteList);

		// Asks Unity to free assets that are no longer referenced now that the earlier sprites
		// have been cleared from the list.
		Resources.UnloadUnusedAssets();
	}

	void InitDescriptions(List<string> descriptionTextKeyList)
	{
		orderedDescriptionTextLocliaztionKeyList.Clear();

		foreach (var key in descriptionTextKeyList)
		{
			orderedDescriptionTextLocliaztionKeyList.Add(key);
		}

		if (!hasAddedLangChangeEvent)
		{
			LanguageManager.onLangChangeEvent += OnLangChanged;
			hasAddedLangChangeEvent = true;
		}

		OnLangChanged();
	}

	/// <summary>
	/// Rebuilds the cached translations from the keys in order and switches the font. The visible
	/// text picks up the new list on the next SetComponents call.
	/// </summary>
	void OnLangChanged()
	{
		//Localization
		orderedDescriptionTextList.Clear();
		descriptionText.font = LanguageManager.Instance.GetFont();
		foreach (var key in orderedDescriptionTextLocliaztionKeyList)
		{
			orderedDescriptionTextList.Add(LanguageManager.Instance.GetWord(key));
		}
	}

	void InitSwipeIndicators(int noOfSwipeObject)
	{
		orderedIndicatorImageList.Clear();

		// Old indicators are destroyed first so the count matches the new sprite list. The images
		// are collected in creation order so indicator i belongs to sprite i.
		GameUtil.DestroyChildren(indicatorContainer);

		List<GameObject> indicatorGOList = new List<GameObject>();
		for (int i = 0; i < noOfSwipeObject; i++)
		{
			var indicatorGO = Instantiate(indicatorTemplate);
			indicatorGO.SetActive(true);
			indicatorGOList.Add(indicatorGO);
		}
		GameUtil.InsertChildrenListToParentTransform(indicatorContainer, indicatorGOList);

		foreach (var indicatorGO in indicatorGOList)
		{
			orderedIndicatorImageList.Add(indicatorGO.GetComponent<Image>());
		}
	}

	void SetImage(int swipeIndex)
	{
		targetImage.sprite = orderedSwipeSpriteList[swipeIndex];
	}

	void SetDescriptionText(int swipeIndex)
	{
		descriptionText.text = orderedDescriptionTextList[swipeIndex];
	}

	/// <summary>
	/// Gives the indicator at swipeIndex the on sprite and every other indicator the off sprite.
	/// With three indicators and index 1, the row reads off, on, off. An index outside the list
	/// leaves all of them off.
	/// </summary>
	void SetSwipeIndicator(int swipeIndex)
	{
		for (int i = 0; i < orderedIndicatorImageList.Count; i++)
		{
			if (i == swipeIndex)
			{
				orderedIndicatorImageList[i].sprite = indicatorOnSprite;
			}
			else
			{
				orderedIndicatorImageList[i].sprite = indicatorOffSprite;
			}
		}
	}
}
