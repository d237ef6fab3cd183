/*
 * Shows a panel holding a swiped sequence of sprites with an optional title, bottom button and
 * browser icon. InitUI decides which parts are visible, maps the visible text labels to
 * localization keys and builds the DiscreteSwipeModel that drives swipeView. The swipe, index and
 * reset methods then delegate to that model, so InitUI must run before any of them. Localized text
 * is refreshed through a language-change event that is subscribed at most once and removed in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecreteSwipeImagePanelView : MonoBehaviour
{
    public GameObject panel;

    private DiscreteSwipeModel swipeModel;
    public SimpleDiscreteSwipeSpriteView swipeView;
    public GameObject titleTextObject;
    public GameObject descriptionTextObject;
    public GameObject bottomButtonObject;
    public GameObject browserIconObject;

    [Header("Localization")]
    public Text titleText;
    public Text bottomButtonText;
    /// <summary>
    /// Guards the static event so repeated InitUI calls subscribe only once, and tells OnDestroy
    /// whether there is anything to unsubscribe.
    /// </summary>
    private bool hasAddedLangChangeEvent;
    /// <summary>
    /// Maps each label to its localization key; SetText rebuilds it and the whole dictionary is
    /// handed to the language manager on every language change.
    /// </summary>
    private Dictionary<Text, string> labelToKeyDict = new Dictionary<Text, string>();

    public void InitUI(List<Sprite> orderedSwipeSpriteList, List<string> orderedDescriptionTextList, bool isShowBottomButton, bool isShowBrowserIconObject = false, string titleTextKey = null, string bottomButtonTextKey = null)
    {
        bool isShowTitle = !string.IsNullOrEmpty(titleTextKey);
        // Hiding the button also drops its key, so SetText leaves bottomButtonText out of the
        // localized labels.
        if(!isShowBottomButton) 
        {
            bottomButtonTextKey = null;
        }
        ShowComponent(isShowTitle, isShowBottomButton, isShowBrowserIconObject);
        SetText(titleTextKey, bottomButtonTextKey);
        if(!hasAddedLangChangeEvent) 
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            hasAddedLangChangeEvent = true;
        }
        // Applies the current language right away, because the event only fires on later changes.
        OnLangChanged();

        // Built last and started at index 0 in the cyclic style; each InitUI call replaces the
        // previous model.
        swipeModel = new DiscreteSwipeModel(swipeView, DiscreteSwipeModel.SwipeStyle.LeftToRightCyclic, 0, orderedSwipeSpriteList, orderedDescriptionTextList);
    }

    private void OnDestroy()
    {
        if(hasAddedLangChangeEvent) 
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }
    }

    public void ResetUI()
    {
        swipeModel.ResetSwipe();
    }

    public void ShowPanel()
    {
        panel.SetActive(true);
    }

    public void HidePanel()
    {
        panel.SetActive(false);
    }

    public bool TrySwipe(DiscreteSwipeModel.SwipeDirection direction)
    {
        return swipeModel.TrySwipe(direction);
    }

    public int GetCurrentSwipeIndex()
    {
        return swipeModel.GetCurrentSwipeIndex();
    }

    private void ShowComponent(bool isShowTitle, bool isShowBottomButton, bool isShowBrowserIconObject)
    {
        titleTextObject.SetActive(isShowTitle);
        bottomButtonObject.SetActive(isShowBottomButton);
        browserIconObject.SetActive(isShowBrowserIconObject);
    }

    private void SetText(string titleTextKey = null, string bottomButtonTextKey = null)
    {
        // Cleared first so that keys from an earlier InitUI don't linger on labels that are no
        // longer shown.
        labelToKeyDict.Clear();
        if(!string.IsNullOrEmpty(titleTextKey)) 
        {
            labelToKeyDict.Add(titleText, titleTextKey);
        }
        if(!string.IsNullOrEmpty(bottomButtonTextKey)) 
        {
            labelToKeyDict.Add(bottomButtonText, bottomButtonTextKey);
        }
    }

    private void OnLangChanged()
    {
        Singleton<LanguageManager>.instance.SetWord(labelToKeyDict, null, false);
    }
}
