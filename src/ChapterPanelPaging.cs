/*
 * Lays out a row of chapter panels under one parent, pages between them with arrow buttons or
 * swipes, and animates the row so the focused panel sits at x = 0. InitPanels gathers the children
 * and snaps to a start page. Swipe clamps the target index, logs an analytics event and calls
 * MoveToPage, which sets the target offset, the draw order and the arrows and raises
 * FocusChapterChangedEvent. Update then eases the shared screenPosition toward that target each
 * frame and rescales the panels. InitPanels has to run again after a disable, because OnDisable
 * clears the panel list.
 */
using Dallatix.Core;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChapterPanelPaging : MonoBehaviour
{
    public Transform chapterParent;
    public GameObject leftArrow, rightArrow;

    /// <summary>
    /// Filled from chapterParent's children in hierarchy order; the list index is the page index
    /// used by every other method.
    /// </summary>
    private List<RectTransform> chapterPanels = new List<RectTransform>();
    private int panelIndex = 1;
    /// <summary>
    /// Horizontal spacing in anchored units between neighbouring panels; panel i sits at
    /// screenPosition + 275 * i.
    /// </summary>
    private int panelOffset = 275;
    /// <summary>
    /// screenPosition is the row's current offset; lastScreenPosition is the start point of the
    /// next easing step.
    /// </summary>
    private float screenPosition, lastScreenPosition;
    /// <summary>
    /// lerpPage is the target offset for panelIndex. lerpTimer grows by speed per second and easing
    /// stops once it reaches 0.3, so a move eases for about 0.6 seconds.
    /// </summary>
    private float speed = 0.5f, lerpTimer, lerpPage;

    private float scaleSpeed = 5.0f;
    private Vector3 normalSizeVector3 = new Vector3(1f, 1f, 1f);
    private Vector3 smallSizeVector3 = new Vector3(0.8f, 0.8f, 0.8f);

    /// <summary>
    /// Raised by MoveToPage with the focused panel's stage details and whether the move came from a
    /// button press.
    /// </summary>
    public static event Action<LCStageDetails, bool> FocusChapterChangedEvent;

    private void OnDisable()
    {
        // Resets the paging state, so the next InitPanels starts from an empty list.
        chapterPanels.Clear();
        panelIndex = 0;
        screenPosition = 0;
        leftArrow.SetActive(false);
    }

    public void InitPanels(int initIndex = 0)
    {
        chapterParent.gameObject.SetActive(true);
        chapterPanels = new List<RectTransform>();
        // Each direct child needs a RectTransform, and MoveToPage also reads a ChapterPanel
        // component from each one.
        foreach (Transform child in chapterParent)
        {
            chapterPanels.Add(child.GetComponent<RectTransform>());
        }
        for (int i = 0; i < chapterPanels.Count; i++)
        {
            chapterPanels[i].anchoredPosition = new Vector2(panelOffset * i, 0);
        }
        // Walking backwards with SetAsLastSibling leaves panel 0 as the last sibling, so it draws
        // on top of the others.
        for (int i = chapterPanels.Count - 1; i >= 0; i--)
        {
            chapterPanels[i].transform.SetAsLastSibling();
        }

        // Snaps to the start page without animation and without marking the move as manual.
        MoveToPage(initIndex, false, false);
    }

    #region BTN
    public void OnClickArrowSwipe(int direction)
    {
        Swipe(direction, true);
    }
    #endregion

    public void Swipe(int direction,bool isCalledByBtnClick)
    {
        int toPageIndex;
        string category = null;
        string category2 = null;
        string command1 = null;
        // Only the three listed program types set the analytics category; any other type leaves it
        // null, and the logging below is skipped.
        switch (Singleton<AccountManager>.Instance.LCSelectedProgramType)
        {
            case LCEnum.ProgramType.FullVersion:
                if (!Singleton<AccountManager>.Instance.GetHasToken()|| Singleton<AccountManager>.Instance.IsGuestAccount == 1)
                {
                    category = "Full Version Guest";
                    category2 = "FullVersionGuest";
                }
                else
                {
                    category = "Full Version";
                    category2 = "FullVersion";
                }
                break;
            case LCEnum.ProgramType.Explorer:
                category = "Explorer Program";
                category2 = "ExplorerProgram";
                break;
            case LCEnum.ProgramType.LearningKit:
                category = "Learning Kit";
                category2 = "LearningKit";
                break;
        }

        //Swipe Chapters Handler. 0-swipe left, 1-swipe right
        if (direction == 0)
        {
            command1 = "PreviousChapter";
            toPageIndex = panelIndex - 1;
            // Clamping at both ends means a swipe past the first or last chapter re-focuses the
            // same page and still logs the event.
            if (toPageIndex < 0)
            {
                toPageIndex = 0;
            }
        }
        else
        {
            command1 = "NextChapter";
            toPageIndex = panelIndex + 1;
            if (toPageIndex >= chapterPanels.Count)
            {
                toPageIndex = chapterPanels.Count - 1;
            }
        }

        if (category!=null&&category2!=null&& command1!=null)
        {
            string touchMethod=null;
            string command2 = null;
            PLLog.TouchEventType touchEventType = PLLog.TouchEventType.TouchEventTypeUnknown;
            if (isCalledByBtnClick)
            {
                touchMethod = "Button";
                // For example, the Explorer program with a button press toward the next chapter
                // gives tap_ExplorerProgram_NextChapter.
                command2 = "tap_" + category2 + "_" + command1;
                touchEventType = PLLog.TouchEventType.TouchEventTypeTouchUp;
            }
            else
            {
                // Swipes keep TouchEventTypeUnknown as their event type.
                touchMethod = "Swipe";
                command2 = "swipe_" + category2 + "_"+command1;
            }

            Singleton<PLLogManager>.instance.logEvent(touchMethod, touchEventType, category, command2);
            
        }

       
        MoveToPage(toPageIndex, isCalledByBtnClick,true);
    }
    // Lerp Page Moving Handler
    public void MoveToPage(int index, bool isManuallyClicked,bool hasAnim)
    {
        // While the mission hand is shown the move is ignored entirely: the index, the arrows and
        // the focus event all stay unchanged.
        if (GameDataCtx.isShowMissionHand)
            return;

        leftArrow.SetActive(true);
        rightArrow.SetActive(true);

        panelIndex = index;
        lerpTimer = 0;
        // Negative of the focused panel's slot; for example, index 2 gives -550, so panel 2 lands
        // at x = 0.
        lerpPage = panelOffset * (panelIndex) * -1;

        if (hasAnim)
        {
            // Animated moves start from wherever the row is now, and Update eases it toward
            // lerpPage.
            lastScreenPosition = screenPosition;
        }
        else
        {
            // Without animation the row jumps straight to the target.
            screenPosition = lerpPage;
            lastScreenPosition = lerpPage;
            UpdateChapterPanelsPos();
        }

        for (int i = 0; i < chapterPanels.Count; i++)
        {
            var cp = chapterPanels[i].GetComponent<ChapterPanel>();
            bool isFocus = i == panelIndex;
            cp.ShowOverlay(!isFocus);

            if (isFocus)
            {
                var stageDetails = cp.GetStageDetails();
                // Only the focused panel raises the event, once per MoveToPage call.
                if (FocusChapterChangedEvent != null) FocusChapterChangedEvent(stageDetails, isManuallyClicked);
            }
        }

        SetOverlay(panelIndex);

        // With a single panel, index 0 hides both arrows.
        if (panelIndex == 0)
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(panelIndex < chapterPanels.Count - 1);
        }
        else if (panelIndex == chapterPanels.Count - 1)
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(true);
        }
    }

    /// <summary>
    /// Raises the focused panel and its two neighbours to the top of the draw order, with the
    /// focused panel last so it draws above both.
    /// </summary>
    void SetOverlay(int focusIndex)
    {
        if (focusIndex < 0 || focusIndex >= chapterPanels.Count)
            return;

        int leftIndex = focusIndex - 1;
        if (leftIndex >= 0)
            chapterPanels[leftIndex].transform.SetAsLastSibling();

        int rightIndex = focusIndex + 1;
        if (rightIndex < chapterPanels.Count)
            chapterPanels[rightIndex].transform.SetAsLastSibling();

        chapterPanels[focusIndex].transform.SetAsLastSibling();
    }

    // Mask the unused chapter panels for temporary
    void HideUnusedPanels()
    {
        for (int i = 0; i < chapterPanels.Count; i++)
        {
            int index = panelIndex;
            if (i >= index - 1 && i <= index + 1)
            {
                chapterPanels[i].gameObject.SetActive(true);
            }
            else
            {
                chapterPanels[i].gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        if (chapterPanels == null || chapterPanels.Count == 0)
            return;

        // Lerp to target position & scale
        lerpTimer += Time.deltaTime * speed;
        // Each frame lerps from the previous frame's position, so the row covers a growing
        // fraction of the remaining distance (t stays below 0.9) and slows as it nears the target.
        if (lerpTimer < 0.3f)
        {
            screenPosition = Mathf.Lerp(lastScreenPosition, lerpPage, lerpTimer * 3.0f);
            lastScreenPosition = screenPosition;
        }

        UpdateChapterPanelsPos();

        // Scale eases toward 1 for the focused panel and toward 0.8 for the rest, at a rate of
        // deltaTime * 5 per frame.
        for (int i = 0; i < chapterPanels.Count; i++)
        {
            if (i == panelIndex)
            {
                chapterPanels[i].localScale = Vector3.Lerp(chapterPanels[i].localScale, normalSizeVector3, Time.deltaTime * scaleSpeed);
            }
            else
            {
                chapterPanels[i].localScale = Vector3.Lerp(chapterPanels[i].localScale, smallSizeVector3, Time.deltaTime * scaleSpeed);
            }
        }

    }

    private void UpdateChapterPanelsPos()
    {
        for (int i = 0; i < chapterPanels.Count; i++)
        {
            chapterPanels[i].anchoredPosition = new Vector2(screenPosition + (panelOffset * i), 0);
        }
    }
}
