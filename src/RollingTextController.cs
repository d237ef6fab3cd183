/*
 * Scrolls a Text that is wider than its masking Image. After a pause it slides left until its
 * right edge meets the mask's right edge, pauses again, then snaps back to the start and repeats.
 * Start ensures the Text has a ContentSizeFitter and the Image has a Mask. ResetRollingEffect
 * measures the widths after layout, and Update drives the timed cycle. Text that fits inside the
 * mask never scrolls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RollingTextController : MonoBehaviour
{
    [Header("Config")]
    public float animLength = 4f;
    public float stationaryTime = 2f;

    [Header("UI element")]
    public Text rollingText;
    public Image rollingTextMaskImage;

    private bool isEnableAutoRoll;

    private ContentSizeFitter rollingTextContentSizeFitter;
    private Mask rollingTextMask;
    private float endingPosX;
    private float startingPosX;
    private bool isMovingLeft;

    private float movingSecs;
    private float beginWaitSecs;
    private float afterWaitSecs;

    private void Start()
    {
        rollingTextContentSizeFitter = rollingText.GetComponent<ContentSizeFitter>();
        rollingTextMask = rollingTextMaskImage.GetComponent<Mask>();

        if (rollingTextContentSizeFitter == null)
        {
            rollingTextContentSizeFitter = rollingText.gameObject.AddComponent<ContentSizeFitter>();
        }
        // PreferredSize makes the Text rect width follow its content, and the width comparison below
        // relies on that.
        rollingTextContentSizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;

        if (rollingTextMask == null)
        {
            rollingTextMask = rollingTextMaskImage.gameObject.AddComponent<Mask>();
            // A newly added Mask hides its Image, so only the clipping effect remains.
            rollingTextMask.showMaskGraphic = false;
        }

        ResetRollingEffect();
    }

    private void OnEnable()
    {
        ResetRollingEffect();
    }

    public void ResetRollingEffect()
    {
        isEnableAutoRoll = false;
        rollingText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, rollingText.GetComponent<RectTransform>().anchoredPosition.y);
        // StartCoroutine needs an active object; when the object is inactive, OnEnable repeats the
        // reset later.
        if (gameObject.activeInHierarchy)
        {
            // Forcing the layout rebuild lets the widths read after the frame reflect the current
            // text.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rollingTextMaskImage.GetComponent<RectTransform>());
            StartCoroutine(InitRollingTextEffectCoroutine());
        }
    }

    private IEnumerator InitRollingTextEffectCoroutine()
    {
        // Waiting until the end of the frame lets the ContentSizeFitter resize the text before its
        // width is read.
        yield return new WaitForEndOfFrame();
        if (rollingText.GetComponent<RectTransform>().rect.width > rollingTextMaskImage.GetComponent<RectTransform>().rect.width)
        {
            startingPosX = 0;
            rollingText.GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPosX, rollingText.GetComponent<RectTransform>().anchoredPosition.y);
            // Example: text 300 wide in a mask 200 wide gives endingPosX -100, just enough to
            // reveal the last 100 units.
            float diffPosX = rollingText.GetComponent<RectTransform>().rect.width - rollingTextMaskImage.GetComponent<RectTransform>().rect.width;
            endingPosX = -1 * diffPosX;

            movingSecs = 0f;
            isMovingLeft = true;
            isEnableAutoRoll = true;
        }
    }

    private void Update()
    {
        if (isEnableAutoRoll)
        {
            if (beginWaitSecs < stationaryTime)
            {
                beginWaitSecs += Time.deltaTime;
            }
            else if (movingSecs < animLength)
            {
                movingSecs += Time.deltaTime;
                // The position moves from x 0 toward endingPosX as movingSecs rises. With
                // animLength 4 and endingPosX -100, the text is at -50 after 2 seconds. The last
                // step may push movingSecs past animLength, and Lerp clamps that to the end point.
                rollingText.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(startingPosX, rollingText.GetComponent<RectTransform>().anchoredPosition.y), new Vector3(endingPosX, rollingText.GetComponent<RectTransform>().anchoredPosition.y), movingSecs / animLength);
            }
            else
            {
                if (afterWaitSecs < stationaryTime)
                {
                    afterWaitSecs += Time.deltaTime;
                    // When the closing pause ends, the text snaps back and all three timers reset,
                    // so the cycle restarts with the opening pause.
                    if (afterWaitSecs >= stationaryTime)
                    {
                        rollingText.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, rollingText.GetComponent<RectTransform>().anchoredPosition.y);
                        beginWaitSecs = 0;
                        movingSecs = 0;
                        afterWaitSecs = 0;
                    }
                }
            }
        }
    }
}
