/*
 * Turns a press-and-hold on this button into a request to join collaboration mode. While the
 * pointer is down, Update adds the frame time to clickTime and fills clickFillImg in proportion to
 * it. Once the hold reaches the threshold, it asks cmdManager to join. Releasing the pointer
 * clears the progress unless the join has already happened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CRCollabJoinButtonBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Also the divisor for the fill amount, so a 0.5 s hold shows a half-filled ring.
    /// </summary>
    private const float HOLD_TO_JOIN_THRESHOLD = 1.0f; // Hold the button for 1s to join Collab mode

    private static readonly Color BUTTON_POINTER_DOWN_COLOR = new Color(0.8f, 0.8f, 0.8f);
    
    /// <summary>
    /// Set only by the pointer handlers; Update reads it to decide whether to advance the hold
    /// timer.
    /// </summary>
    private bool isPointerDown;
    private float clickTime;

    public ClassroomCommandManager cmdManager;
    public Image buttonImg;
    public Image buttonHandImg;
    public Image clickFillImg;
    public Image glowEffectImg;

    /// <summary>
    /// Clears any hold progress left over from the last time the object was active.
    /// </summary>
    private void OnEnable()
    {
        ResetButton();
    }

    private void Update()
    {
        if (isPointerDown)
        {
            clickTime += Time.deltaTime;
            UpdateClickFillAmount();

            if (clickTime >= HOLD_TO_JOIN_THRESHOLD)
            {
                // This runs on every frame in which the accumulated hold time is at or past the
                // threshold and the pointer is still down.
                cmdManager.JoinClassroomCollaborationGame();
            }
        }
    }

    private void ResetButton()
    {
        clickTime = 0;
        // Releases the hold visuals: zeroes clickTime so the fill is empty, then restores the
        // white tint and shows the glow.
        buttonImg.color = Color.white;
        UpdateClickFillAmount();
        SetButtonUIByClickingStatus(false);
    }

    public void ShowButton()
    {
        transform.parent.gameObject.SetActive(true);
    }
    
    public void HideButton()
    {
        // Deactivates the parent rather than this object, then clears the hold state so the next
        // ShowButton starts from zero.
        transform.parent.gameObject.SetActive(false);
        ResetButton();
    }
    
    private void UpdateClickFillAmount()
    {
        // With the 1 s threshold, the ratio equals clickTime; it can pass 1 if the hold continues
        // after the threshold.
        clickFillImg.fillAmount = clickTime / HOLD_TO_JOIN_THRESHOLD;
    }

    private void SetButtonUIByClickingStatus(bool isClicking)
    {
        buttonImg.color = isClicking ? BUTTON_POINTER_DOWN_COLOR : Color.white;
        glowEffectImg.gameObject.SetActive(!isClicking);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPointerDown = true;
        // Forwards the press to the Button component so its click listeners fire at press time
        // rather than on release.
        GetComponent<Button>().OnPointerClick(eventData);
        SetButtonUIByClickingStatus(true);
        
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        GetComponent<Button>().OnDeselect(eventData);
        // Once the join has succeeded, the filled, pressed look is kept instead of being reset.
        if (!cmdManager.GetIsClassroomModeJoined())
        {
            ResetButton();
        }
        
        Singleton<AudioManager>.Instance.PlayGeneralConfirmSFX();
    }
}
