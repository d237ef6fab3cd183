/*
 * Handles pinch-zoom on one page of the book view. Init records the page and controller and shows
 * a loading icon until SetImage supplies the texture and its aspect ratio. Each frame Update acts
 * only if the controller reports this page as focused. Two touches enter zoom mode and rescale the
 * image, unless the book view is being dragged. One touch while zoomed ends and resets zoom once
 * the scale is back to 1. The zoom flag and scroll edge checks are public for callers to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollPageInfo : MonoBehaviour
{
    public int page;
    TextbookEditModeController textbookEditModeController;
    public RawImage slideImage;
    public GameObject loadingIcon;

    ScrollRect bookViewScrollRect;
    public bool isEnableBookViewScroll = false;

    [Header("Zoom")]
    public float zoomMagnitude = 0.005f;
    public float minPhotoScale = 1f;
    public float maxPhotoScale = 2.5f;
    /// <summary>
    /// Minimum per-frame change in finger distance, in pixels, before any rescale happens.
    /// </summary>
    public float startZoomDelta = 0.1f;

    public ScrollRect pageScrollRect;
    public AspectRatioFitter pageAspectRatioFilter;
    float pageAspectRatio;

    bool isZoomMode = false;
    public bool isPivotSet = false;

    void Update()
    {
        if (textbookEditModeController.GetFocusPageNum() != page)
        {
            return;
        }
        if(Input.touchCount == 2)
        {
            if (!isZoomMode)
            {
                StartZoom();
            }
            // Checked again rather than using else, so the frame that enters zoom mode also zooms.
            if (isZoomMode)
            {
                // Zoom mode stays on while the book view drags; only the rescale is skipped.
                if (textbookEditModeController.GetIsBookViewDragging())
                    return;
                ZoomInOut();
            }
            
        }
        else if(Input.touchCount == 1 && isZoomMode)
        {
            // Lifting to one finger ends zoom only when the scale is back at 1; otherwise zoom
            // mode remains.
            CheckIfZoomOutAndEndZoom();
        }
        
    }

    public void Init(TextbookEditModeController textbookEditModeController, int page)
    {
        this.page = page;
        this.textbookEditModeController = textbookEditModeController;
        this.bookViewScrollRect = textbookEditModeController.bookViewScrollRect;
        loadingIcon.SetActive(true);
    }
    public void SetImage(Texture2D texture)
    {
        slideImage.texture = texture;
        loadingIcon.SetActive(false);
        // Width over height, e.g. 1920x1080 gives about 1.78, which the fitter uses to size the
        // page.
        pageAspectRatio = (float)texture.width / texture.height;
        pageAspectRatioFilter.aspectRatio = pageAspectRatio;
    }

    void StartZoom()
    {
        isZoomMode = true;
    }    
    void EndZoom()
    {
        isZoomMode = false;
        isPivotSet = false;
    }

    void ResetZoom()
    {
        slideImage.rectTransform.localScale = Vector3.one;
        slideImage.rectTransform.anchoredPosition = Vector2.one;
        slideImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);
    }

    public void EndAndResetZoom()
    {
        EndZoom();
        ResetZoom();
    }
    void ZoomInOut()
    {
        Touch firstTouch = Input.GetTouch(0);
        Touch secondTouch = Input.GetTouch(1);

        // Previous positions are rebuilt by subtracting this frame's movement.
        Vector2 firstTouchPrevPos = firstTouch.position - firstTouch.deltaPosition;
        Vector2 secondTouchPrevPos = secondTouch.position - secondTouch.deltaPosition;

        float prevTouchDeltaMag = (firstTouchPrevPos - secondTouchPrevPos).magnitude;
        float touchDeltaMag = (firstTouch.position - secondTouch.position).magnitude;

        // Positive when the fingers move closer, which lowers the scale below.
        float deltaMagnitudeDifference = prevTouchDeltaMag - touchDeltaMag;
        //Prevents accidentally entering zoom mode
        if (Mathf.Abs(deltaMagnitudeDifference) < startZoomDelta)
            return;

        // Only x is read; scale is always written uniformly on all three axes.
        float newScale = slideImage.rectTransform.localScale.x - deltaMagnitudeDifference * zoomMagnitude;

        // Example: scale 2.4 with a difference of -40 gives 2.4 + 0.2 = 2.6, clamped to 2.5.
        if (newScale < minPhotoScale)
        {
            newScale = minPhotoScale;
        }
        else if(newScale>maxPhotoScale)
        {
            newScale = maxPhotoScale;
        }

        slideImage.rectTransform.localScale = new Vector3(newScale, newScale, newScale);
        // Rescaling can push the scroll position outside 0..1, so it is pulled back in.
        ForceClampImagePosition();
    }

    Vector2 GetZoomPivotInRect(Vector2 touchPosA, Vector2 touchPosB)
    {
        // Midpoint of the two touches in screen space.
        Vector2 zoomCenter = new Vector2((touchPosA.x + touchPosB.x) * 0.5f, (touchPosA.y + touchPosB.y) * 0.5f);

        Vector2 zoomCenterPosInRect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(slideImage.rectTransform, zoomCenter, Camera.main, out zoomCenterPosInRect);
        // The local point is measured from the current pivot, so dividing by rect size gives a
        // normalized offset. Example: pivot 0.5, midpoint 100 px right in a 400-wide rect gives
        // 0.5 + 0.25 = 0.75.
        return slideImage.rectTransform.pivot + new Vector2(zoomCenterPosInRect.x / slideImage.rectTransform.rect.width, zoomCenterPosInRect.y/ slideImage.rectTransform.rect.height);
    }

    public void SetZoomPivot()
    {
        // Runs once per zoom session; EndZoom clears the flag.
        if (isPivotSet)
            return;

        isPivotSet = true;

        Touch firstTouch = Input.GetTouch(0);
        Touch secondTouch = Input.GetTouch(1);

        Vector2 newPivotPositionRelative = GetZoomPivotInRect(firstTouch.position, secondTouch.position);
        // Rect size multiplied by the current scale, i.e. the image's scaled size.
        Vector2 oldPivotPositionOnScreen = slideImage.rectTransform.rect.size * slideImage.rectTransform.localScale.x;

        Vector2 diffPivot = slideImage.rectTransform.pivot - newPivotPositionRelative;

        Vector3 newCalculatedPosDiff = new Vector3(diffPivot.x * oldPivotPositionOnScreen.x, diffPivot.y * oldPivotPositionOnScreen.y);

        slideImage.rectTransform.pivot = newPivotPositionRelative;

        // Moving the pivot alone would shift the image. Example: pivot 0.5 to 0.75 on a 400-wide
        // rect at scale 2 gives diff -0.25 times 800 = -200, so localPosition gains 200 and the
        // image stays put.
        slideImage.rectTransform.localPosition -= newCalculatedPosDiff;
    }

    void ForceClampImagePosition()
    {
        // Each axis is clamped to 0..1 on its own.
        if (pageScrollRect.normalizedPosition.x > 1)
        {
            pageScrollRect.normalizedPosition = new Vector2(1, pageScrollRect.normalizedPosition.y);
        }
        else if(pageScrollRect.normalizedPosition.x < 0)
        {
            pageScrollRect.normalizedPosition = new Vector2(0, pageScrollRect.normalizedPosition.y);
        }

        if (pageScrollRect.normalizedPosition.y > 1)
        {
            pageScrollRect.normalizedPosition = new Vector2(pageScrollRect.normalizedPosition.x, 1);
        }
        else if(pageScrollRect.normalizedPosition.y < 0)
        {
            pageScrollRect.normalizedPosition = new Vector2(pageScrollRect.normalizedPosition.x, 0);
        }
    }

    void CheckIfZoomOutAndEndZoom()
    {
        // Any scale at or below 1 counts as zoomed out; with the minimum clamp this is normally
        // exactly 1.
        if (!CheckIsPageScaleNotOne())
        {
            EndAndResetZoom();
        }
    }

    public bool CheckIsPageScaleNotOne()
    {
        return slideImage.rectTransform.localScale.x > 1f;
    }
    public bool GetIsZoomMode()
    {
        return isZoomMode;
    }

    public bool CheckIsReachedEdge()
    {
        // True at either horizontal end of the page scroll.
        return (pageScrollRect.normalizedPosition.x >= 1 || pageScrollRect.normalizedPosition.x <= 0);
    }

    public bool CheckIsReachedRightEdge()
    {
        return (pageScrollRect.normalizedPosition.x >= 1);
    }
    public bool CheckIsReachedLeftEdge()
    {
        return (pageScrollRect.normalizedPosition.x <= 0);
    }
}
