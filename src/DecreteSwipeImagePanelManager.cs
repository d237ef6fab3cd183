/*
 * Drives a paged image panel with descriptions that turns on horizontal drags or left/right
 * buttons, with an optional bottom button and a close button. InitAndShow hands a Settings object
 * to the view, stores the bottom-button callback and records the scene it was opened in. Show
 * later resets the view and reopens it, reusing that stored scene. In the VerifyAppData and
 * LearningCenterLevel scenes, navigation and close actions are logged. In LearningCenterLevel,
 * upsell popup logs record the shown page number on opening and after each page change the view
 * accepts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Dallatix.Core;

public class DecreteSwipeImagePanelManager : MonoBehaviour, IEndDragHandler
{
    #region Public Var
    public DecreteSwipeImagePanelView view;
    #endregion
    #region Variables

    private System.Action bottomButtonClicked;

    /// <summary>
    /// Captured once by InitAndShow; Show and all the click handlers branch on this value rather
    /// than reading the current scene again.
    /// </summary>
    private SceneMapping.Scene currentScene;
    #endregion

    #region Constants
    /// <summary>
    /// Minimum horizontal distance, in screen pixels, between the press and release positions for a
    /// drag to turn the page; shorter drags change nothing.
    /// </summary>
    private const float SWITCH_PAGE_TRIGGER_DRAG_DIST = 200f;
    #endregion

    #region Public Function
    public void InitAndShow(Settings settings)
    {
        currentScene = GameUtil.GetCurrentSceneMappingScene();

        view.InitUI(settings.orderedSwipeSpriteList, settings.orderedDescriptionTextList, settings.isShowBottomButton, settings.isShowBrowserIconObject, settings.titleTextKey, settings.bottomButtonTextKey);
        view.ShowPanel();

        // May be null when Settings was built without a callback; OnBottomBtnClick checks for
        // that.
        bottomButtonClicked = settings.bottomButtonClicked;

        // Add Upsell popup log
        if (GameUtil.GetCurrentSceneMappingScene() == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<MicroBehaviourManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(false, GetSwipeImageNo());
            Singleton<CodingAnalyticsManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(false, GetSwipeImageNo());
        }
    }

    public void Show()
    {
        view.ResetUI();
        view.ShowPanel();

        // Add Upsell popup log
        if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<MicroBehaviourManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(false, GetSwipeImageNo());
            Singleton<CodingAnalyticsManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(false, GetSwipeImageNo());
        }
    }
    #endregion
    #region Private Logic
    private void Hide()
    {
        view.HidePanel();
    }

    /// <summary>
    /// Converts the view's 0-based index into the 1-based page number the logs report: index 0 is
    /// logged as page 1.
    /// </summary>
    private int GetSwipeImageNo()
    {
        return view.GetCurrentSwipeIndex() + 1;
    }

    /// <summary>
    /// Paging is left to the view; the upsell logs run only when TrySwipe reports that the move
    /// happened, and they report the page reached after the move.
    /// </summary>
    private void SwitchImage(DiscreteSwipeModel.SwipeDirection direction, bool isGetFullVersionPanel)
    {
        if (view.TrySwipe(direction))
        {
            if (isGetFullVersionPanel)
            {
                Singleton<MicroBehaviourManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(true, GetSwipeImageNo());
                Singleton<CodingAnalyticsManager>.Instance.AddSelectGetFullVersionUpsellPopupLog(true, GetSwipeImageNo());
            }
        }
    }
    #endregion
    #region Button Click

    /// <summary>
    /// A drag toward the left advances, so this swipes in direction Right, and OnSwipeRight mirrors
    /// it with Left; the button handlers below use the same mapping.
    /// </summary>
    private void OnSwipeLeft()
    {
        bool isGetFullVersionPanel = false;

        if (currentScene == SceneMapping.Scene.VerifyAppData)
        {
            Singleton<PLLogManager>.instance.logEvent("Swipe", PLLog.TouchEventType.TouchEventTypeUnknown, "Explorer Program Guest", "swipe_ExploreProgramGuest_NextScreen");
        }
        else if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<PLLogManager>.instance.logEvent("Swipe", PLLog.TouchEventType.TouchEventTypeUnknown, "Full Version Guest", "swipe_FullVersionGuest_NextScreen");

            isGetFullVersionPanel = true;
        }

        SwitchImage(DiscreteSwipeModel.SwipeDirection.Right, isGetFullVersionPanel);
    }

    private void OnSwipeRight()
    {
        bool isGetFullVersionPanel = false;

        if (currentScene == SceneMapping.Scene.VerifyAppData)
        {
            Singleton<PLLogManager>.instance.logEvent("Swipe", PLLog.TouchEventType.TouchEventTypeUnknown, "Explorer Program Guest", "swipe_ExploreProgramGuest_PreviousScreen");
        }
        else if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<PLLogManager>.instance.logEvent("Swipe", PLLog.TouchEventType.TouchEventTypeUnknown, "Full Version Guest", "swipe_FullVersionGuest_PreviousScreen");

            isGetFullVersionPanel = true;
        }

        SwitchImage(DiscreteSwipeModel.SwipeDirection.Left, isGetFullVersionPanel);
    }

    public void OnLeftBtnClick()
    {
        bool isGetFullVersionPanel = false;

        if (currentScene == SceneMapping.Scene.VerifyAppData)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program Guest", "tap_ExploreProgramGuest_PreviousScreen");
        }
        else if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "tap_FullVersionGuest_PreviousScreen");

            isGetFullVersionPanel = true;
        }

        SwitchImage(DiscreteSwipeModel.SwipeDirection.Left, isGetFullVersionPanel);
    }

    public void OnRightBtnClick()
    {
        bool isGetFullVersionPanel = false;

        if (currentScene == SceneMapping.Scene.VerifyAppData)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program Guest", "tap_ExploreProgramGuest_NextScreen");
        }
        else if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "tap_FullVersionGuest_NextScreen");

            isGetFullVersionPanel = true;
        }

        SwitchImage(DiscreteSwipeModel.SwipeDirection.Right, isGetFullVersionPanel);
    }

    /// <summary>
    /// The panel stays open here; closing it is left to the callback or to the close button.
    /// </summary>
    public void OnBottomBtnClick()
    {
        if (bottomButtonClicked != null)
        {
            bottomButtonClicked();
        }
    }

    /// <summary>
    /// In LearningCenterLevel, closing also asks the analytics manager to send its collected logs;
    /// in every scene the panel is hidden afterwards.
    /// </summary>
    public void OnCloseBtnClick()
    {
        if (currentScene == SceneMapping.Scene.VerifyAppData)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Explorer Program Guest", "tap_ExploreProgramGuest_CancelButton");
        }
        else if (currentScene == SceneMapping.Scene.LearningCenterLevel)
        {
            Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Full Version Guest", "tap_FullVersionGuest_CancelButton");

            Singleton<CodingAnalyticsManager>.Instance.CheckAndSendLogsToServer(false);
        }

        Hide();
    }

    /// <summary>
    /// Only the horizontal offset counts. A press at x=100 released at x=350 gives 250 &gt; 200, so
    /// the view moves back a page. A release at x=-150 gives -250 &lt; -200, so it moves forward.
    /// Offsets of exactly ±200 or less do nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.position.x - eventData.pressPosition.x > SWITCH_PAGE_TRIGGER_DRAG_DIST)
        {
            OnSwipeRight();
        }
        else if (eventData.position.x - eventData.pressPosition.x < -1 * SWITCH_PAGE_TRIGGER_DRAG_DIST)
        {
            OnSwipeLeft();
        }
    }
    #endregion

    #region Nested Class
    /// <summary>
    /// Options for InitAndShow, set only through the constructor. Left out, they mean no bottom
    /// button, no browser icon, null text keys and no callback. The two ordered lists are handed to
    /// the view side by side.
    /// </summary>
    public class Settings
    {
        public List<Sprite> orderedSwipeSpriteList
        {
            get;
            private set;
        }

        public List<string> orderedDescriptionTextList
        {
            get;
            private set;
        }

        public bool isShowBottomButton
        {
            get;
            private set;
        }

        public bool isShowBrowserIconObject
        {
            get;
            private set;
        }

        public string titleTextKey
        {
            get;
            private set;
        }

        public string bottomButtonTextKey
        {
            get;
            private set;
        }

        public System.Action bottomButtonClicked
        {
            get;
            private set;
        }

        public Settings(List<Sprite> orderedSwipeSpriteList, List<string> orderedDescriptionTextList, bool isShowBottomButton = false, bool isShowBrowserIconObject = false, string titleTextKey = null, string bottomButtonTextKey = null, System.Action bottomButtonClicked = null)
        {
            this.orderedSwipeSpriteList = orderedSwipeSpriteList;
            this.orderedDescriptionTextList = orderedDescriptionTextList;
            this.isShowBottomButton = isShowBottomButton;
            this.isShowBrowserIconObject = isShowBrowserIconObject;
            this.titleTextKey = titleTextKey;
            this.bottomButtonTextKey = bottomButtonTextKey;
            this.bottomButtonClicked = bottomButtonClicked;
        }
    }
    #endregion
}
