/*
 * Holds the callbacks for the confirm, remove and rotate buttons of the object being relocated,
 * and shows or hides the button panel. Init stores the callbacks and shows the rotate buttons only
 * when asked; Reset hides them and clears every callback. Each button calls its stored callback if
 * there is one. Confirm and remove also close the intro panel through the map creation manager,
 * and every button plays a confirm sound.
 */
using UnityEngine;

public class CSRelocationControlButtonManager : MonoBehaviour
{
    public CreativeSpaceMapCreationManager mapCreationManager;
    public GameObject leftRotateBtnObj;
    public GameObject rightRotateBtnObj;

    private event System.Action onLeftRotateBtnClick;
    private event System.Action onRightRotateBtnClick;
    private event System.Action onConfirmBtnClick;
    private event System.Action onRemoveBtnClick;
    private Coroutine FadeInCoroutine;

    /// <summary>
    /// Replaces every callback, so any action not passed becomes null and its button only plays the
    /// sound.
    /// </summary>
    public void Init(bool isShowRotationBtns, System.Action onConfirmBtnClick, System.Action onRemoveBtnClick, System.Action onLeftRotateBtnClick = null, System.Action onRightRotateBtnClick = null)
    {
        leftRotateBtnObj.SetActive(isShowRotationBtns);
        rightRotateBtnObj.SetActive(isShowRotationBtns);
        this.onConfirmBtnClick = onConfirmBtnClick;
        this.onRemoveBtnClick = onRemoveBtnClick;
        this.onLeftRotateBtnClick = onLeftRotateBtnClick;
        this.onRightRotateBtnClick = onRightRotateBtnClick;
    }

    public void Reset()
    {
        leftRotateBtnObj.SetActive(false);
        rightRotateBtnObj.SetActive(false);
        this.onConfirmBtnClick = null;
        this.onRemoveBtnClick = null;
        this.onLeftRotateBtnClick = null;
        this.onRightRotateBtnClick = null;
    }

    /// <summary>
    /// Hiding is immediate. Showing fades from 0 to 1: with isFadeIn, the UI manager's fade step is
    /// used and any earlier fade is stopped first; otherwise a step of 1 is used and the coroutine
    /// isn't tracked.
    /// </summary>
    public void SetBtnActive(bool isActive, bool isFadeIn = true)
    {
        if (!isActive)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        if(isFadeIn)
        {
            SetFadeIn();
            return;
        }
        else
        {
            StartCoroutine(GameManager.FadeInOutCoroutine(0.0f, 1.0f, 1, gameObject));
        }

    }

    private void SetFadeIn()
    {
        // Stopping the previous fade keeps two fades from driving the same object at once.
        if (FadeInCoroutine != null)
            StopCoroutine(FadeInCoroutine);
        FadeInCoroutine = StartCoroutine(GameManager.FadeInOutCoroutine(0.0f, 1.0f, mapCreationManager.uiManager.UIFadeInStep, gameObject));
    }

    public void OnLeftRotateBtnClick()
    {
        if (onLeftRotateBtnClick != null)
        {
            onLeftRotateBtnClick();
        }

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnRightRotateBtnClick()
    {
        if (onRightRotateBtnClick != null)
        {
            onRightRotateBtnClick();
        }

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnConfirmBtnClick()
    {
        if (onConfirmBtnClick != null)
        {
            onConfirmBtnClick();
        }
        // Runs after the object's own handler, so confirm and remove always end by closing the
        // intro panel.
        mapCreationManager.OnAdditionalObjectIntroPanelCloseBtnClick();

        AudioManager.Instance.PlayGeneralConfirmSFX();
    }

    public void OnRemoveBtnClick()
    {
        if (onRemoveBtnClick != null)
        {
            onRemoveBtnClick();
        }
        mapCreationManager.OnAdditionalObjectIntroPanelCloseBtnClick();
        AudioManager.Instance.PlayGeneralConfirmSFX();
    }
}
