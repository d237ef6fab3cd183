/*
 * One level tab on the report screen. Init stores the level data, looks up its selected and
 * unselected sprites once, then sets the locked, unselected and interactable states.
 * SetIsSelectedUI later swaps the sprite, text color and outlines when IARManager changes the
 * selection. Clicking an unselected tab asks IARManager to show this tab's content.
 */
using UnityEngine;
using UnityEngine.UI;

public class IARTabController : MonoBehaviour
{
    private IARManager iARManager;
    /// <summary>
    /// Indexed by selection state (element 0 when not selected, 1 when selected), so it needs at
    /// least two entries.
    /// </summary>
    public Color[] tabNameColorDrawer = new Color[2] { new Color(0, 0, 0), new Color(1, 1, 1) };   // [0]: not selected, [1]: selected
    public Button tabButton;
    public Text tabNameTxt;
    public Image tabBgImg;
    private Sprite tabSelectedSprite;
    private Sprite tabUnselectedSprite;
    public Image lockImg;
    public GameObject decorationObject;
    private bool isSelected;
    private bool isLocked;

    private InAppReportJson.LevelTab levelTab;
    private LCEnum.ProgramType programType;
    private int levelOrderByProgramType;

    public void Init(IARManager iARManager, InAppReportJson.LevelTab levelTab, LCEnum.ProgramType programType, int levelOrderByProgramType, bool isInteractable)
    {
        this.iARManager = iARManager;
        this.levelTab = levelTab;
        this.programType = programType;
        this.levelOrderByProgramType = levelOrderByProgramType;

        Font font = Singleton<LanguageManager>.Instance.GetFont();
        tabNameTxt.font = font;
        tabNameTxt.text = levelTab.levelName;

        // Resolved once here so that SetIsSelectedUI only swaps cached sprites;
        // IARAssetRef.Instance must already be set.
        tabSelectedSprite = IARAssetRef.Instance.GetTagSelectedSprite(programType, levelOrderByProgramType);
        tabUnselectedSprite = IARAssetRef.Instance.GetTagUnselectedSprite(programType, levelOrderByProgramType);

        SetIsLockedUI(levelTab.locked);
        SetIsSelectedUI(false);
        SetIsInteractable(isInteractable);
    }

    private void SetIsLockedUI(bool isLocked) 
    {
        this.isLocked = isLocked;
        lockImg.gameObject.SetActive(isLocked);
        // Locking tints the background color while selection swaps its sprite, so a locked tab
        // stays grey when it is selected.
        tabBgImg.color = isLocked ? GameDataConstant.GreyColor : Color.white;
    }

    public void SetIsSelectedUI(bool isSelected)
    {
        this.isSelected = isSelected;
        tabNameTxt.color = tabNameColorDrawer[isSelected ? 1 : 0];
        tabBgImg.sprite = isSelected ? tabSelectedSprite : tabUnselectedSprite;
        // Every active Outline on this object or its children is switched on or off with the
        // selection.
        foreach (var outline in GetComponentsInChildren<Outline>())
        {
            outline.enabled = isSelected;
        }
    }

    private void SetIsInteractable(bool isInteractable)
    {
        decorationObject.SetActive(!isInteractable);
        tabButton.interactable = isInteractable;
    }

    public InAppReportJson.LevelTab GetLevelTab()
    {
        return levelTab;
    }
    public LCEnum.ProgramType GetProgramType()
    {
        return programType;
    }
    public int GetLevelOrderByProgramType()
    {
        return levelOrderByProgramType;
    }

    public void OnTabBtnClick()
    {
        // Skipping an already-selected tab avoids rebuilding its breakdown rows and resetting
        // paging.
        if (isSelected)
        {
            return;
        }

        iARManager.ShowAndCreateSingleTabContent(this);
    }
}
