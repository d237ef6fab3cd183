/*
 * Routes drag and pointer events on the textbook view to one of two ScrollRects: the book view,
 * which scrolls between pages, or the focused page's own scroll rect, used to pan while zoomed.
 * Which rect is live is recomputed from the page's zoom mode and the isPageReachedEdge latch, so a
 * drag can hand over from panning to page scrolling. The isLastDrag flags remember which rect
 * already received OnBeginDrag, keeping begin, drag and end calls paired. touchCount separates
 * multi-touch from single drags, and a short press without a drag is a tap that toggles the UI
 * layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextbookTouchController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public float swipeThreshold = 10f;

    public TextbookEditModeController textbookEditModeController;

    public ScrollRect bookViewScrollRect;

    /// <summary>
    /// Update sets this to true once the zoomed page reports an edge. It is cleared only in
    /// OnEndDrag, after the page has left the edge, and in CheckIfZoomAndScrollBack.
    /// </summary>
    private bool isPageReachedEdge;
    private int pageBeforeDrag;

    private bool isDragLeft;

    /// <summary>
    /// Counts pointers on this object through OnPointerDown and OnPointerUp, separately from
    /// Input.touchCount. Drag-end and tap handling wait until it is back to 0.
    /// </summary>
    private int touchCount = 0;

    bool isLastDragUsingBookView;
    bool isLastDragUsingPage;

    /// <summary>
    /// Set when a press may be a tap. Any drag clears it, and Update expires it after
    /// clickDetermineTimeThreshold seconds.
    /// </summary>
    bool isClickPerformed = false;
    float clickDetermineTimer = 0;
    public float clickDetermineTimeThreshold = 0.35f;

    private void Update()
    {
        //book has not opened, no need to check edge toggle
        if (!textbookEditModeController.isBookOpenned)
        {
            return;
        }

        // Runs every frame while the book is open. The focused page's edge state can only set the
        // latch here, never clear it.
        if (textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedEdge())
        {
            if (!isPageReachedEdge)
            {
                isPageReachedEdge = true;
            }
        }

        // A press stays a tap candidate for 0.35 s by default. After that it expires, so a long
        // press does not toggle the UI.
        if (isClickPerformed)
        {
            clickDetermineTimer += Time.deltaTime;

            if(clickDetermineTimer >= clickDetermineTimeThreshold)
            {
                isClickPerformed = false;
                clickDetermineTimer = 0;
            }
        }
    }

    public void OnBeginDrag(PointerEventData data)
    {
        //second (or more) touch detected now, means zoom mode, return and not handle drag
        if (Input.touchCount > 1)
        {
            return;
        }

        isLastDragUsingBookView = false;
        isLastDragUsingPage = false;

        pageBeforeDrag = textbookEditModeController.GetFocusPageNum();

        // Sets each rect's scroll axes for the current zoom and edge state. OnBeginDrag then goes
        // only to the enabled rect, and the matching flag records it.
        CheckAndSetIfUsingBookViewScrollRect();
        CheckAndSetIfUsingPageScrollRect();

        if (bookViewScrollRect.horizontal)
        {
            bookViewScrollRect.OnBeginDrag(data);
            isLastDragUsingBookView = true;
        }

        if (textbookEditModeController.GetFocusPageScrollRect().horizontal || textbookEditModeController.GetFocusPageScrollRect().vertical)
        {
            textbookEditModeController.GetFocusPageScrollRect().OnBeginDrag(data);
            isLastDragUsingPage = true;
        }

        textbookEditModeController.OnStartDrag();

        isClickPerformed = false;
    }

    public void OnEndDrag(PointerEventData data)
    {
        //if page is not edge but pactivage is on edge, reset it (quick drag)
        if (!textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedEdge())
        {
            if (isPageReachedEdge)
            {
                isPageReachedEdge = false;
            }
        }

        // Returns while any pointer counted by touchCount is still down, so only the last lift
        // finishes the drag.
        if (touchCount != 0)
        {
            return;
        }

        // The controller reports whether its own over-swipe handling is active. If it is, the
        // page-flip check below is skipped.
        bool isOverSwipeActive = textbookEditModeController.OnEndDrag();

        CheckAndSetIfUsingBookViewScrollRect();
        CheckAndSetIfUsingPageScrollRect();

        CheckIfZoomAndScrollBack();

        if (bookViewScrollRect.horizontal)
        {
            bookViewScrollRect.OnEndDrag(data);
        }

        if (textbookEditModeController.GetFocusPageScrollRect().horizontal || textbookEditModeController.GetFocusPageScrollRect().vertical)
        {
            textbookEditModeController.GetFocusPageScrollRect().OnEndDrag(data);
        }

        // Flips a page only when the last frame's horizontal movement is at least swipeThreshold
        // (10 by default). A positive delta shows the neighbour with true, a negative one with
        // false. In zoom mode the page must also be at the matching left or right edge. Example: a
        // delta.x of 25 while zoomed but not at the left edge flips nothing.
        if(!isOverSwipeActive && Mathf.Abs(data.delta.x) >= swipeThreshold)
        {
            if (data.delta.x > 0)
            {
                //drag to the right, left page

                if((textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode() 
                    && textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedLeftEdge()) 
                    || 
                    !textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode())
                {
                    textbookEditModeController.ShowNeigborPage(true);
                }
            }
            else
            {
                //drag to the left, right page
                if ((textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode()
                    && textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedRightEdge())
                    ||
                    !textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode())
                {
                    textbookEditModeController.ShowNeigborPage(false);
                }
            }
        }
    }

    public void OnDrag(PointerEventData data)
    {
        //second (or more) touch detected now, means zoom mode, return and not handle drag
        if(Input.touchCount > 1)
        {
            return;
        }

        // Recorded on every drag frame for CheckIfZoomAndScrollBack; a delta of 0 counts as not
        // left.
        isDragLeft = data.delta.x < 0;

        // Rechecked on every drag frame, so control can switch between the rects partway through a
        // drag.
        CheckAndSetIfUsingBookViewScrollRect();
        CheckAndSetIfUsingPageScrollRect();

        CheckIfZoomAndScrollBack();

        if (!textbookEditModeController.GetIsBookViewDragging()){
            textbookEditModeController.OnStartDrag();
        }

        // A rect that becomes enabled mid-drag gets OnBeginDrag before any OnDrag. One that
        // becomes disabled gets a single OnEndDrag. This keeps each rect's calls paired.
        if (bookViewScrollRect.horizontal)
        {
            if (isLastDragUsingBookView)
            {
                bookViewScrollRect.OnDrag(data);
            }
            else//because start drag can be also triggered by "scroll page that overflow", so need to cater for that
            {
                bookViewScrollRect.OnBeginDrag(data);
                isLastDragUsingBookView = true;
            }
        }
        else
        {
            if (isLastDragUsingBookView)
            {
                bookViewScrollRect.OnEndDrag(data);
                isLastDragUsingBookView = false;
            }
        }

        if (textbookEditModeController.GetFocusPageScrollRect().horizontal)
        {
            if (isLastDragUsingPage)
            {
                textbookEditModeController.GetFocusPageScrollRect().OnDrag(data);
            }
            else//because start drag can be also triggered by "scroll page that overflow", so need to cater for that
            {
                textbookEditModeController.GetFocusPageScrollRect().OnBeginDrag(data);
                isLastDragUsingPage = true;
            }
        }
        else
        {
            if (isLastDragUsingPage)
            {
                textbookEditModeController.GetFocusPageScrollRect().OnEndDrag(data);
                isLastDragUsingPage = false;
            }
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        touchCount++;

        // A second finger sets the zoom pivot on the focused page.
        if (Input.touchCount == 2)
        {
            textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).SetZoomPivot();
        }

        // Only a press made while the thumbnail panel is hidden can become a tap.
        if (textbookEditModeController.thumbnailPanel.activeSelf == false)
        {
            isClickPerformed = true;
        }

        textbookEditModeController.OnPointerDown(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        touchCount--;

        if (Input.touchCount == 2)
        {
            textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).isPivotSet = false;
        }

        if (touchCount != 0)
        {
            return;
        }

        // Toggles the UI only if the press is still a tap candidate, meaning no drag began and the
        // timer has not expired.
        if (isClickPerformed)
        {
            textbookEditModeController.ToggleUILayout();
        }
    }

    /// <summary>
    /// This check and the next one always give opposite answers. When not zoomed, the book view is
    /// used. When zoomed and not at an edge, the page rect is used. When zoomed with the edge latch
    /// set, horizontal scrolling goes back to the book view.
    /// </summary>
    private bool CheckAndSetIfUsingBookViewScrollRect()
    {
        bool isUsing = !textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode() || isPageReachedEdge;

        bookViewScrollRect.horizontal = isUsing;

        return isUsing;
    }

    private bool CheckAndSetIfUsingPageScrollRect()
    {
        bool isUsing = textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode() && !isPageReachedEdge;

        textbookEditModeController.GetFocusPageScrollRect().horizontal = isUsing;
        textbookEditModeController.GetFocusPageScrollRect().vertical = isUsing;

        return isUsing;
    }

    /// <summary>
    /// Applies when the drag is not leftward and the page is at its right edge, or is leftward and
    /// the page is at its left edge, and the controller also reports the focused page as centred.
    /// The latch is then cleared, and control returns to the page rect if zoomed or to the book
    /// view if not. Returns true only when control went back to a zoomed page.
    /// </summary>
    private bool CheckIfZoomAndScrollBack()
    {
        bool isToggled = false;

        if ((!isDragLeft && textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedRightEdge())
        || (isDragLeft && textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).CheckIsReachedLeftEdge()))
        {
            if (textbookEditModeController.CheckIfFocusedPageCentered())
            {
                isPageReachedEdge = false;
                bool isZoomMode = textbookEditModeController.GetLoadedScrollPageInfo(textbookEditModeController.GetFocusPageNum()).GetIsZoomMode();

                bookViewScrollRect.horizontal = !isZoomMode;
                textbookEditModeController.GetFocusPageScrollRect().horizontal = isZoomMode;
                textbookEditModeController.GetFocusPageScrollRect().vertical = isZoomMode;

                isToggled = isZoomMode;
            }
        }

        return isToggled;
    }
}
