/*
 * Runs a three-page intro panel for the collaboration mission. OnEnable returns to page 1. Each
 * arrow click moves one page within 1..MAX_PAGE and then calls UpdatePageContent, which sets the
 * localised text, the arrows, the sprite and the start button for that page. The start button is
 * enabled only on the last page, so the player has to page through to the end before closing the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Dallatix.MathPlayground.Classroom.CoordinateGame;

public class CRCollabMissionDescriptionPanelManager : MonoBehaviour
{
    private const int MAX_PAGE = 3;
    
    /// <summary>
    /// Indexed by page minus one; the order must match descImgSpriteArr and the dictionary's page
    /// keys.
    /// </summary>
    private static readonly string[] DESC_IMG_STR_KEY_ARR_BY_PAGE = 
        { "CS_REACH_THE_GOAL", "CS_COLLAB_WORK_WITH_TEAMMATE", "CS_COLLAB_USE_WAIT" };

    private static readonly Dictionary<int, string[]> BOTTOM_TIPS_STR_KEY_DICT_BY_PAGE_BY_LINE = new Dictionary<int, string[]>()
    {
        {
            1, new string[]{"CS_COLLAB_INTRO_PLAYMODE_MISSION_DESC_REACH_GOAL", 
                "CS_COLLAB_INTRO_PLAYMODE_MISSION_DESC_SIMPLEST_SOLUTION"}
        },
        {
            2, new string[]{"CS_COLLAB_INTRO_PLAYMODE_MISSION_DESC_HELP_TEAMMATES", ""}
        },
        {
            3, new string[]{"CS_COLLAB_INTRO_PLAYMODE_MISSION_DESC_WAIT_UNTIL", ""}
        }
    };
    
    /// <summary>
    /// 1-based page number, kept within 1..MAX_PAGE by ShowNeighborPage.
    /// </summary>
    private int currentPage = 1;

    public ClassroomGameSceneUIManager gameSceneUIManager;
    
    public Sprite[] descImgSpriteArr;
    
    [Header("UI components")]
    public Image descImg;
    public GameObject leftArrowBtnObj;
    public GameObject rightArrowBtnObj;
    public Button startBtn;
    public GameObject bottomTipsLine2Obj;

    [Header("Localisation")]
    public Text descImgText;
    public Text bottomTipsTextLine1;
    public Text bottomTipsTextLine2;
    
    private void OnEnable()
    {
        currentPage = 1;
        UpdatePageContent();
    }

    private void SetTextByPage(int page)
    {
        // The array is 0-based while the dictionary is keyed by page, so page 2 reads array index
        // 1 and dictionary key 2.
        var descImgTextKey = DESC_IMG_STR_KEY_ARR_BY_PAGE[page - 1];
        var bottomTipsTextKeyLine1 = BOTTOM_TIPS_STR_KEY_DICT_BY_PAGE_BY_LINE[page][0];
        var bottomTipsTextKeyLine2 = BOTTOM_TIPS_STR_KEY_DICT_BY_PAGE_BY_LINE[page][1];

        var textKeyDict = new Dictionary<Text, string>()
        {
            { descImgText, descImgTextKey },
            { bottomTipsTextLine1, bottomTipsTextKeyLine1 }
        };

        // An empty key hides the second tip line and leaves its Text out of the dictionary, so no
        // lookup is made for it.
        if (bottomTipsTextKeyLine2 != "")
        {
            bottomTipsLine2Obj.SetActive(true);
            textKeyDict.Add(bottomTipsTextLine2, bottomTipsTextKeyLine2);
        }
        else
        {
            bottomTipsLine2Obj.SetActive(false);
        }
        
        // Passes each Text with its key to LanguageManager in one call.
        Singleton<LanguageManager>.Instance.SetWord(textKeyDict);
        
    }

    private void SetDescriptionImageSpriteByPage(int page)
    {
        // Page 3 reads descImgSpriteArr[2], so the inspector array needs at least MAX_PAGE sprites
        // in page order.
        descImg.sprite = descImgSpriteArr[page - 1];
    }

    private void SetArrowsActive(bool isShowLeft, bool isShowRight)
    {
        leftArrowBtnObj.SetActive(isShowLeft);
        rightArrowBtnObj.SetActive(isShowRight);
    }

    private void UpdatePageContent()
    {
        SetTextByPage(currentPage);
        // On page 1 only the right arrow shows, on page 3 only the left, and on page 2 both.
        SetArrowsActive(currentPage != 1, currentPage != MAX_PAGE);
        SetDescriptionImageSpriteByPage(currentPage);
        startBtn.interactable = currentPage == MAX_PAGE;
    }

    /// <summary>
    /// Steps one page back or forward and does nothing at either end, so extra clicks never take
    /// currentPage outside 1..MAX_PAGE.
    /// </summary>
    private void ShowNeighborPage(bool isGoPrev)
    {
        if (isGoPrev)
        {
            if (currentPage == 1) return;
            currentPage--;
        }
        else
        {
            if (currentPage == MAX_PAGE) return;
            currentPage++;
        }

        UpdatePageContent();
    }
    
    public void OnPreArrowBtnClick()
    {
        ShowNeighborPage(true);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    public void OnNextArrowBtnClick()
    {
        ShowNeighborPage(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
    public void OnStartBtnClick()
    {
        // Closing the panel deactivates it, and the next activation starts again from page 1
        // through OnEnable.
        gameObject.SetActive(false);
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
