/*
 * Places the object at a fixed depth in front of the target orthographic camera, keeps the device
 * screen from sleeping, and keeps a height and width matching the camera's visible area. Awake
 * computes the pair from the current screen aspect. Update recomputes it whenever the screen
 * orientation changes, swapping the reported screen dimensions so the width is the shorter side in
 * portrait and the longer side in landscape.
 */
using UnityEngine;

public class CameraPlaneController : MonoBehaviour
{
    public Camera _targetCam;

    private ScreenOrientation orientation;

    private float height;
    private float width;

    // Use this for initialization
    void Start()
    {
    }

    void Awake()
    {
        // The visible height is twice the orthographic size; for example, a size of 5 on a
        // 1920x1080 screen gives a height of 10 and a width of 10*1920/1080 ≈ 17.78.
        var height = _targetCam.orthographicSize * 2.0f;
        var width = height * Screen.width / Screen.height;

        this.height = height;
        this.width = width;

        transform.localPosition = new Vector3(0f, 0f, 91.6f);
        orientation = Screen.orientation;

        // The screen is kept awake for as long as the app runs, not only while this object exists.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Update is called once per frame
    void Update()
    {
        // Compared against the orientation cached in Awake or on the last change, so the size is
        // recomputed once per change rather than every frame.
        if (orientation != Screen.orientation)
        {
            int tempHeight = Screen.height;
            int tempWidth = Screen.width;


            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                // This swap makes the width the shorter side in portrait, whichever order Screen
                // reports the sides in.
                if (tempHeight < tempWidth)
                {// if p-l  flip
                    int tem = tempWidth;
                    tempWidth = tempHeight;
                    tempHeight = tem;
                }

                var h = _targetCam.orthographicSize * 2.0f;
                var w = h * tempWidth / tempHeight;

                this.height = h;
                this.width = w;
            }
            else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                // This is the landscape counterpart: the width becomes the longer side.
                if (tempHeight > tempWidth)
                {
                    int tem = tempWidth;
                    tempWidth = tempHeight;
                    tempHeight = tem;
                }

                var h = _targetCam.orthographicSize * 2.0f;
                var w = h * tempWidth / tempHeight;

                this.height = h;
                this.width = w;
            }
            else if (Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                if (tempHeight > tempWidth)
                {
                    int tem = tempWidth;
                    tempWidth = tempHeight;
                    tempHeight = tem;
                }

                var h = _targetCam.orthographicSize * 2.0f;
                var w = h * tempWidth / tempHeight;

                this.height = h;
                this.width = w;
            }

            // Other orientation values leave the stored size unchanged but still update the cached
            // orientation.
            orientation = Screen.orientation;
        }
    }
}
