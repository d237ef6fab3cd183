/*
 * Handles touches on a textbook preview every frame. Two fingers pinch-scale this object uniformly
 * between minPhotoScale and maxPhotoScale. Otherwise the first finger is tracked from press to
 * release as a swipe. A release that travels at least minSwipeLength in a clear up, down, left or
 * right direction enables pageScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextbookPreviewTouchController : MonoBehaviour
{
    public float zoomMagnitude = 0.005f;
    public float minPhotoScale = 0.48f;
    public float maxPhotoScale = 2.00f;
    public float minSwipeLength = 250f;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector3 currentSwipe;

    public ScrollRect pageScrollRect;

    private void Update()
    {
        // Two fingers means a pinch, so swipe tracking is skipped for that frame and ZoomInOut is
        // called instead.
        if (Input.touchCount == 2)
        {
            ZoomInOut();
            return;
        }

        DragPhoto();
    }

    public void ZoomInOut()
    {
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

        // The scale changes by the change in finger spacing times zoomMagnitude, starting from the
        // current x scale. Example: fingers 300 px apart last frame and 340 px now give a
        // difference of -40, so a scale of 1.0 becomes 1.2. The result is clamped to the 0.48–2.0
        // range before all three axes are set.
        float difference = prevMagnitude - currentMagnitude;

        float changedScale = this.transform.localScale.x - difference * zoomMagnitude;

        if (changedScale < minPhotoScale)
        {
            changedScale = minPhotoScale;
        }
        else if (changedScale > maxPhotoScale)
        {
            changedScale = maxPhotoScale;
        }

        this.transform.localScale = new Vector3(changedScale, changedScale, changedScale);
    }

    public void DragPhoto()
    {
        if (Input.touches.Length > 0)
        {
            Touch touchOne = Input.GetTouch(0);
            if (touchOne.phase == TouchPhase.Began)
            {
                firstPressPos = new Vector2(touchOne.position.x, touchOne.position.y);
            }

            if (touchOne.phase == TouchPhase.Moved)
            {
                secondPressPos = new Vector2(touchOne.position.x, touchOne.position.y);
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                currentSwipe.Normalize();
            }

            if (touchOne.phase == TouchPhase.Ended)
            {
                secondPressPos = new Vector2(touchOne.position.x, touchOne.position.y);
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                // The length test uses the raw vector, so it runs before normalizing. Example: a
                // 300 px upward swipe passes the 250 px minimum and normalizes to (0, 1).
                if (currentSwipe.magnitude < minSwipeLength)
                {
                    return;
                }

                // Each direction requires the other axis of the unit vector to lie within ±0.5. A
                // diagonal such as (0.7, 0.7) matches none of them and leaves pageScrollRect
                // unchanged.
                currentSwipe.Normalize();

                //swipe upwards
                if (currentSwipe.y > 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    //drag up
                    pageScrollRect.enabled = true;
                    return;
                }
                //swipe down
                if (currentSwipe.y < 0 && currentSwipe.x > -0.5f && currentSwipe.x < 0.5f)
                {
                    //drag down
                    pageScrollRect.enabled = true;
                    return;
                }
                //swipe left
                if (currentSwipe.x < 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    //drag left
                    pageScrollRect.enabled = true;
                    return;
                }
                //swipe right
                if (currentSwipe.x > 0 && currentSwipe.y > -0.5f && currentSwipe.y < 0.5f)
                {
                    //drag right
                    pageScrollRect.enabled = true;
                }
            }
        }
    }
}
