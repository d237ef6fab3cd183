/*
 * Abstract base for pointer-driven UI buttons. The pointer handlers track whether the button is
 * held and choose one of four visual states. Subclasses supply Init to capture their visuals and
 * SetDisplay to render a state. Init runs once, from Start or from the first SetIsInteractable
 * call, whichever comes first. While the button is not interactable, every handler returns early,
 * so the Disabled display set by SetIsInteractable stays until interaction is turned back on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class CustomBtnBase : MonoBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Button.ButtonClickedEvent onClick;
    protected bool isInteractable = true;
    protected bool isPressed;

    private bool isInitialized;

    protected enum BtnState
    {
        Normal,
        Highlighted,
        Pressed,
        Disabled
    }

    protected abstract void SetDisplay(BtnState btnState);
    protected abstract void Init();

    private void Start()
    {
        Init_Base();
    }

    /// <summary>
    /// The isInitialized guard makes Init run exactly once, so later calls cannot overwrite the
    /// base values that Init captured.
    /// </summary>
    private void Init_Base()
    {
        if (!isInitialized)
        {
            Init();
            isInitialized = true;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        onClick.Invoke();
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        // Releasing always shows Normal, even if the pointer is still over the button, until the
        // next enter event.
        SetDisplay(BtnState.Normal);
        isPressed = false;
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        isPressed = true;
        SetDisplay(BtnState.Pressed);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        // Re-entering while still held after dragging out shows Pressed again rather than
        // Highlighted.
        if (isPressed)
        {
            SetDisplay(BtnState.Pressed);
        }
        else
        {
            SetDisplay(BtnState.Highlighted);
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        if (!isInteractable)
        {
            return;
        }

        SetDisplay(BtnState.Normal);
    }

    public bool GetIsInteractable()
    {
        return isInteractable;
    }

    public void SetIsInteractable(bool isInteractable)
    {
        // SetIsInteractable may be called before Start, so Init is forced here to have its
        // captured values ready before SetDisplay uses them.
        if (!isInitialized)
        {
            Init_Base();
        }

        this.isInteractable = isInteractable;

        if (isInteractable)
        {
            SetDisplay(BtnState.Normal);
        }
        else
        {
            SetDisplay(BtnState.Disabled);
        }
    }
}
