/*
 * Runs a horizontal ScrollRect carousel of game-mode cards that comes to rest with one card
 * centered. On start it sizes the layout padding and spacing from the screen, snaps to the first
 * card and sets the arrows. A drag or arrow tap cancels running coroutines and puts every card in
 * swiping mode. On release it predicts where inertia will carry the content, waits until the
 * scroll nears that card, then steps onto it and tells each card whether it is focused. Card
 * positions are index times 1/(count-1) in normalized scroll units.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dallatix.Core;


public class ARBoardGameModeObjectSwiper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public Transform stageObjectContainerTransform;
    ScrollRect stageObjectScrollRect;
    public HorizontalLayoutGroup stageObjectLayoutGroup;


    List<ARBoardGameModeObjectManager> stageObjectManagerList = new List<ARBoardGameModeObjectManager>();
    


    float totalContentWidth = -1f;
    float totalScrollViewCountWidth = -1f;

    /// <summary>
    /// Normalized distance between neighbouring cards, cached on first use. A value of -1 means it
    /// has not been computed yet.
    /// </summary>
    float normalizedScrollValueInterval = -1f;

    const float LayoutGroupSpacingAdditionalFactor = 0.9f;

    int targetFocusStageObjectIndex;


    const float StartAdjustSpeedRangeFactor = 0.7f;
    const float FineAdjustSpeed = 0.05f;
    public Transform focusRefPos;
    public Transform smallestScaleRefPosLeft;
    public Transform smallestScaleRefPosRight;


    [Header("Arrow Buttons")]
    public GameObject leftArrowBtnObj;
    public GameObject rightArrowBtnObj;


    float leftRefPosX;
    float centerRefPosX;
    float rightRefPosX;


    float decelaretionRate;
    float totalViewportWidth;


    /// <summary>
    /// Half an interval: a scroll value belongs to a card when it lies within this many intervals
    /// of that card's position.
    /// </summary>
    const float ScrollObjectTolarateFactor = 0.5f;


    bool isSetScrollRectDetails = false;

    const float ARROW_BTN_MOVING_DURATION = 0.15f;


    void Start()
    {
        stageObjectScrollRect = gameObject.GetComponent<ScrollRect>();
        // The deceleration rate and viewport width are read once here, so later changes to the
        // ScrollRect are not picked up.
        decelaretionRate = stageObjectScrollRect.decelerationRate;
        totalViewportWidth = stageObjectScrollRect.viewport.GetComponent<RectTransform>().sizeDelta.x;


        // Marker positions are in world space, matching the world x each card reports from its
        // Update.
        leftRefPosX = smallestScaleRefPosLeft.position.x;
        centerRefPosX = focusRefPos.position.x;
        rightRefPosX = smallestScaleRefPosRight.position.x;

        stageObjectManagerList = stageObjectContainerTransform.GetComponentsInChildren<ARBoardGameModeObjectManager>().ToList();


        // Stage key 1 maps to index 0. The arrows are checked afterwards because they read the
        // focus flags that this call sets.
        InitSwiper(1);
        CheckAndShowArrowBtns();
    }

    public void InitSwiper(int stageKey)
    {
        if (stageObjectManagerList == null || stageObjectManagerList.Count == 0)
        {
            Debug.LogWarning("Invalid input to init stage object swiper. Do not do anything.");
            return;
        }

        // Canvas width in reference units. With a 1920x1080 reference (ratio 1.78) and a 2400x1080
        // screen (ratio 2.22), it is 1920 / 1.78 * 2.22 = 2400; screens of ratio 1.78 or less keep
        // 1920.
        float actualViewRatio = (float)Screen.width / (float)Screen.height;
        float rawCanvasViewRatio = gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.x / gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.y;
        float canvasWidth;
        if (actualViewRatio <= rawCanvasViewRatio)
        {
            canvasWidth = gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.x;
        }
        else
        {
            canvasWidth = gameObject.transform.root.GetComponent<CanvasScaler>().referenceResolution.x / rawCanvasViewRatio * actualViewRatio;
        }


        float objectWidth = stageObjectManagerList[0].GetComponent<RectTransform>().sizeDelta.x;


        // Padding of half the leftover width lets the end cards sit centered. A canvas of 1920 and
        // a card of 600 give 660 on each side.
        int stageObjectContainerBorderSpacing = (int)((canvasWidth - objectWidth) * 0.5f);


        // Spacing puts neighbouring centers 0.45 canvas widths apart: 1920 * 0.5 * 0.9 - 600 =
        // 264, so centers are 864 apart. Cards wider than 864 get zero spacing.
        float stageObjectSpacingWidth = Mathf.Max(canvasWidth * 0.5f * LayoutGroupSpacingAdditionalFactor - objectWidth, 0f);


        stageObjectLayoutGroup.padding.left = stageObjectContainerBorderSpacing;
        stageObjectLayoutGroup.padding.right = stageObjectContainerBorderSpacing;

        stageObjectLayoutGroup.spacing = stageObjectSpacingWidth;

        GameUtil.InsertChildrenListToParentTransform<ARBoardGameModeObjectManager>(stageObjectContainerTransform, stageObjectManagerList, true);

        InitStageObjectPosition(ConvertStageKeyToIndex(stageKey));
    }


    /// <summary>
    /// Maps a world x to how focused a card there is. It is 0 at or past either side marker and
    /// rises linearly to 1 at the center marker. With markers at -5, 0 and 5, both x = -2.5 and x =
    /// 2.5 give 0.5.
    /// </summary>
    public float GetStageObjecInterpolation(float currentPosX)
    {
        if (currentPosX <= leftRefPosX)
        {
            return 0f;
        }


        if (currentPosX >= rightRefPosX)
        {
            return 0f;
        }


        float currentScaleRefPosX;
        if (currentPosX <= centerRefPosX)
        {
            currentScaleRefPosX = leftRefPosX;
        }
        else
        {
            currentScaleRefPosX = rightRefPosX;
        }


        float interpolation = (currentPosX - currentScaleRefPosX) / (centerRefPosX - currentScaleRefPosX);

        return interpolation;
    }

    /// <summary>
    /// Jumps without animation to the given card, gives it full focus and every other card the
    /// smallest display, then activates all the cards.
    /// </summary>
    void InitStageObjectPosition(int initFocusIndex)
    {
        float targetScrollValue = GetStageObjectNormalizedScrollValue(initFocusIndex);

        stageObjectScrollRect.horizontalNormalizedPosition = targetScrollValue;

        for (int i = 0; i < stageObjectManagerList.Count; i++)
        {
            if (i == initFocusIndex)
            {
                stageObjectManagerList[i].UpdateDisplay(true, 1f);
            }
            else
            {
                stageObjectManagerList[i].UpdateDisplay(false, 0f);
            }

            stageObjectManagerList[i].gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// With 5 cards the interval is 1 / 4 = 0.25, so index 2 maps to 0.5. Because the interval is
    /// cached, it keeps the card count from the first call.
    /// </summary>
    float GetStageObjectNormalizedScrollValue(int index)
    {
        if (normalizedScrollValueInterval < 0)
        {
            normalizedScrollValueInterval = 1f / ((float)stageObjectManagerList.Count - 1f);
        }


        return normalizedScrollValueInterval * (float)index;
    }




    /// <summary>
    /// The destination is fixed from the position and velocity at release. The ScrollRect's own
    /// inertia then runs until the position is within 0.7 intervals of that card, checked once per
    /// physics step. For index 2 with an interval of 0.25, that window is 0.325 to 0.675.
    /// </summary>
    IEnumerator CheckScrollNearlyStopCoroutine()
    {
        int destIndex = CalculateDestFocusObjectIndex(stageObjectScrollRect.horizontalNormalizedPosition, stageObjectScrollRect.velocity.x);


        float targetLowerBound = normalizedScrollValueInterval * ((float)destIndex - StartAdjustSpeedRangeFactor);
        float targetUpperBound = normalizedScrollValueInterval * ((float)destIndex + StartAdjustSpeedRangeFactor);


        while (stageObjectScrollRect.horizontalNormalizedPosition < targetLowerBound || stageObjectScrollRect.horizontalNormalizedPosition > targetUpperBound)
        {
            yield return new WaitForFixedUpdate();
        }


        FineAdjustScrollRect(destIndex);
    }

    void FineAdjustScrollRect(int destIndex)
    {
        targetFocusStageObjectIndex = destIndex;
        StartCoroutine(FineAdjustScrollRectCoroutine());
    }

    /// <summary>
    /// Steps 0.05 per physics step toward the target until the gap is under one step, then
    /// StopSwiping sets the exact value. From 0.43 to 0.5 it steps once to 0.48, then snaps.
    /// </summary>
    IEnumerator FineAdjustScrollRectCoroutine()
    {
        float currentScrollValue = stageObjectScrollRect.horizontalNormalizedPosition;
        float finalScrollValue = GetStageObjectNormalizedScrollValue(targetFocusStageObjectIndex);


        while (Mathf.Abs(finalScrollValue - currentScrollValue) >= FineAdjustSpeed)
        {
            float newVal;
            if (finalScrollValue > currentScrollValue)
            {
                newVal = currentScrollValue + FineAdjustSpeed;
            }
            else
            {
                newVal = currentScrollValue - FineAdjustSpeed;
            }

            stageObjectScrollRect.horizontalNormalizedPosition = newVal;
            currentScrollValue = newVal;


            yield return new WaitForFixedUpdate();
        }


        StopSwiping(targetFocusStageObjectIndex);
    }

    /// <summary>
    /// Snaps exactly onto the card and ends swiping on all cards, with only the chosen one focused.
    /// It then shows only the arrows whose end card is not focused.
    /// </summary>
    void StopSwiping(int index)
    {
        stageObjectScrollRect.horizontalNormalizedPosition = GetStageObjectNormalizedScrollValue(index);


        for (int i = 0; i < stageObjectManagerList.Count; i++)
        {
            if (i == index)
            {
                stageObjectManagerList[i].StopSwiping(true, 1f);
            }
            else
            {
                stageObjectManagerList[i].StopSwiping(false, 0f);
            }
        }


        CheckAndShowArrowBtns();
    }

    int ConvertStageKeyToIndex(int stageKey)
    {
        return stageKey - 1;
    }

    /// <summary>
    /// Dividing the pixel displacement by the scrollable width turns it into a normalized offset,
    /// which is added to the start value. A result at or beyond either end picks the first or last
    /// card.
    /// </summary>
    int CalculateDestFocusObjectIndex(float initialNormalizedScrollValue, float initialVelocity)
    {
        float totalDisplacement = CalculateTotalDisplacement(initialVelocity);


        if (!isSetScrollRectDetails)
        {
            SetScrollRectDetails();
        }


        float totalNormScrollValue = totalDisplacement / totalScrollViewCountWidth;


        float destNormalizedScrollValue = initialNormalizedScrollValue + totalNormScrollValue;


        if (destNormalizedScrollValue <= 0f)
        {
            return 0;
        }
        else if (destNormalizedScrollValue >= 1f)
        {
            return stageObjectManagerList.Count - 1;
        }

        else
        {
            // The starting card is the first one within half an interval of the start value, or 0
            // if no card matches.
            int initialFocus = 0;
            for (int i = 0; i < stageObjectManagerList.Count; i++)
            {
                if (Mathf.Abs(GetStageObjectNormalizedScrollValue(i) - initialNormalizedScrollValue) <= ScrollObjectTolarateFactor * normalizedScrollValueInterval)
                {
                    initialFocus = i;
                    break;
                }
            }


            int destFocusIndex = initialFocus;
            // Walks outward from the starting card while the destination is past the next card's
            // half-interval boundary. With an interval of 0.25, a start of 0.5 (card 2) and a
            // destination of 0.8, card 3's boundary of 0.625 is passed but card 4's 0.875 is not,
            // so card 3 is chosen.
            if (destNormalizedScrollValue >= initialNormalizedScrollValue)
            {
                for (int i = initialFocus + 1; i < stageObjectManagerList.Count; i++)
                {
                    if (destNormalizedScrollValue <= Mathf.Abs(GetStageObjectNormalizedScrollValue(i) - ScrollObjectTolarateFactor * normalizedScrollValueInterval))
                    {
                        break;
                    }
                    destFocusIndex = i;
                }


            }
            else
            {
                for (int i = initialFocus - 1; i > -1; i--)
                {
                    if (destNormalizedScrollValue >= Mathf.Abs(GetStageObjectNormalizedScrollValue(i) + ScrollObjectTolarateFactor * normalizedScrollValueInterval))
                    {
                        break;
                    }
                    destFocusIndex = i;
                }


            }


            return destFocusIndex;
        }


    }


    /// <summary>
    /// Negated because content moving left has negative velocity while the normalized position
    /// grows.
    /// </summary>
    float CalculateTotalDisplacement(float initialVelocity)
    {
        initialVelocity *= -1f;


        return CalculateDisplacementWithDecelaretionRate(initialVelocity);
    }


    /// <summary>
    /// An input of 1000 with a rate of 0.135 gives 1000 * 0.135 / 0.865 ≈ 156 pixels.
    /// </summary>
    float CalculateDisplacementWithDecelaretionRate(float initialVelocity)
    {
        initialVelocity *= decelaretionRate;


        // Solve the integral Sum(intialVelocity * Math.Pow(decelaretionRate, 1 / 50)) tends to infinity


        float returnVal = 0;

        returnVal = (initialVelocity / (1 - decelaretionRate));


        return returnVal;
    }

    /// <summary>
    /// Content width minus viewport width is how far the content can travel, which is the span that
    /// normalized 0 to 1 covers.
    /// </summary>
    void SetScrollRectDetails()
    {
        totalContentWidth = stageObjectScrollRect.content.GetComponent<RectTransform>().sizeDelta.x;
        totalScrollViewCountWidth = totalContentWidth - totalViewportWidth;
        isSetScrollRectDetails = true;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        BeginDragActions();
    }

    public void OnEndDrag(PointerEventData data)
    {
        EndDragActions();
    }

    void BeginDragActions()
    {
        HideArrowBtns();


        // Cancels any pending snap or arrow animation so it cannot fight the new input. Each card
        // then switches to scaling driven by its position.
        StopAllCoroutines();

        foreach (ARBoardGameModeObjectManager stageObjectManager in stageObjectManagerList)
        {
            stageObjectManager.StartSwiping();
        }
    }
    void EndDragActions()
    {
        StartCoroutine(CheckScrollNearlyStopCoroutine());
    }

    /// <summary>
    /// Animates one interval to the left, then goes through the same release path as a drag.
    /// </summary>
    public void OnLeftArrowBtnClick()
    {
        BeginDragActions();


        StartCoroutine(
            MoveScrollRectCoroutine(
                stageObjectScrollRect.horizontalNormalizedPosition,
                stageObjectScrollRect.horizontalNormalizedPosition - (1f / ((float)stageObjectManagerList.Count - 1))));
    }

    public void OnRightArrowBtnClick()
    {
        BeginDragActions();


        StartCoroutine(
            MoveScrollRectCoroutine(
                stageObjectScrollRect.horizontalNormalizedPosition,
                stageObjectScrollRect.horizontalNormalizedPosition + (1f / ((float)stageObjectManagerList.Count - 1))));
    }

    void HideArrowBtns()
    {
        leftArrowBtnObj.SetActive(false);
        rightArrowBtnObj.SetActive(false);
    }

    void CheckAndShowArrowBtns()
    {
        //for left and right arrow btn, if stage object is focused (meaning at position at extreme left btn or extreme right, respectively), btn will be invisible to 
        //make visual sense


        leftArrowBtnObj.SetActive(!stageObjectManagerList[0].GetIsFocusing());


        rightArrowBtnObj.SetActive(!stageObjectManagerList[stageObjectManagerList.Count - 1].GetIsFocusing());
    }

    /// <summary>
    /// Yields before each step, so the first move happens on the next frame. On the last step t
    /// passes 1 and Mathf.Lerp clamps it, so the move ends exactly on the target.
    /// </summary>
    IEnumerator MoveScrollRectCoroutine(float startingNormPosX, float targetNormPosX)
    {
        float movingTime = 0;
        while (movingTime < ARROW_BTN_MOVING_DURATION)
        {
            yield return null;
            movingTime += Time.deltaTime;
            stageObjectScrollRect.horizontalNormalizedPosition = Mathf.Lerp(startingNormPosX, targetNormPosX, movingTime / ARROW_BTN_MOVING_DURATION);
        }


        EndDragActions();
    }
}
