/*
 * Drives one card in the game-mode carousel. It keeps the lock flag and the focus and swiping
 * state, and passes display changes on to its view. While the swiper has it swiping, each frame it
 * turns its own world x position into a focus value through the swiper, so the card's scale and
 * dimming follow the drag.
 */
using UnityEngine;
using Dallatix.Core;
using UnityEngine.UI;

public class ARBoardGameModeObjectManager : MonoBehaviour
{
    public ARBoardGameModeObjectView view;
    public ARBoardGameModeObjectSwiper swiper;

    public bool isLocked;
    bool isSwiping;

    bool isFocusing;

    void Update()
    {
        if (isSwiping && swiper != null)
        {
            float interpolation = swiper.GetStageObjecInterpolation(gameObject.transform.position.x);
            view.UpdateWithInterpolation(interpolation, isLocked);
        }
    }

    public void SetIsInteractable(bool isInteractable)
    {
        view.SetButtonInteractable(isInteractable);
    }
    
    public void UpdateDisplay(bool isFocus, float interpolation)
    {
        isFocusing = isFocus;


        view.UpdateDisplay(isFocus, isLocked, interpolation);
    }



    public void StartSwiping()
    {
        view.UpdateDisplay(false, isLocked, -1f);
        isSwiping = true;
    }


    public void StopSwiping(bool isFocus, float interpolation)
    {
        isFocusing = isFocus;


        view.UpdateDisplay(isFocus, isLocked, interpolation);


        isSwiping = false;
    }

    public bool GetIsFocusing()
    {
        return isFocusing;
    }


    /// <summary>
    /// Shows the card fully focused. The loading canvas is hidden here only when the chosen level
    /// id equals 56.
    /// </summary>
    public void OnEnterBtnClick()
    {
        view.UpdateDisplay(false, isLocked, 1f);
        System.Action delay = delegate {
            GameUtil.Instance.HideLoadingCanvas();
        };
        
        if (AccountManager.Instance.ChosenLevelId == 56) {
            delay();
        }
    }
    
     public void OnIslandImageClick()
    {
    }
}
