/*
 * Runs the AR-mode side of a game scene. It fades out an AR instruction overlay, picks the camera
 * rotation point from the player's seat in a multiplayer room, and gates AR toggling behind
 * tutorial completion and a camera-permission check. When permission is denied it shows a
 * localized popup. A slider rescales the game base and its point lights, and also sets gravity.
 * Light ranges are captured once in Start, and the slider handler scales from those originals, so
 * Start must run before the slider is used.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using Dallatix.UI.LoadingScreen;
using UnityEngine;
using UnityEngine.UI;

public class LCARModeManager : MonoBehaviour
{
    private const float AR_KIT_SCALE_FACTOR = 0.03f;
    private const float arKitSliderScale = 0.5f;
    public List<Light> gameBasePointLightList = new List<Light>();
    /// <summary>
    /// Parallel to gameBasePointLightList by index, holding each light's range as it was at Start.
    /// </summary>
    private List<float> gameBasePointLightRangeList = new List<float>();

    public LCARModeView lcArMoreUiManager;

    public Transform imageTarget;

    public GameObject gameBase; //only use if in non-AR mode

    public Camera perspectiveCamera;

	public Renderer waterRenderer_Lv1Base;
	public Renderer waterRenderer_Lv2Base;

    public Button openTrackerImageButton;
    public Text openTrackerImageButtonText;
    public GameObject openTrackerConfirmPanel;
    public Text openTrackerConfirmPanelCentreText;
    public Text openTrackerConfirmPanelConfirmText;
    public GameObject cameraSlider;
    public GameObject gameScnARObject;    

    private Vector3 originalGameBaseRotation;
    private float angleOfRotation = 90f;
    private Vector3 middlePosition = new Vector3(8.5f, 0f, 9f);
    /// <summary>
    /// Seat positions indexed by a player's order among the players in the room list: the two-seat
    /// set for a two-user room, the four-seat set otherwise.
    /// </summary>
    private Vector3[] twoPlayerPositionArray = new Vector3[] { new Vector3(5.5f, 0f, 8f), new Vector3(11.5f, 1f, 8f) };
    private Vector3[] fourPlayerPositionArray = new Vector3[]
    {
        new Vector3(5.5f, 0f, 4.5f),
        new Vector3(11.5f, 1f, 4.5f),
        new Vector3(11.5f, 1f, 10.5f),
        new Vector3(5.5f, 1f, 10.5f)
    };

    private bool isArMode;

    private int cameraView = 0;
    private Vector3 minCameraPositionBoundry;
    private Vector3 minCameraRotationBoundry;
    private Vector3 maxCameraPositionBoundry;
    private Vector3 maxCameraRotationBoundry;
    private bool isMinBoundarySet = false;
    private bool isMaxBoundarySet = false;

    private bool onPointerDown = false;

    public Image arInstructionImg;
    public Image arInstructionMask;
    public Text arInstructionText;
    /// <summary>
    /// Black at alpha 150/255 (about 0.59), the mask's colour while fully shown and the start point
    /// of its fade.
    /// </summary>
    private static readonly Color maskOriginalColor = new Color(0, 0, 0, 150f / 255f);
    private bool isARInstructionFadingOut = false;
    private float arInstructionFadeOutTimer = 0;
    private const float fadeOutAnimationLength = 3f;

    #region ---- Vuforia mode ----

    [Header("Vuforia Object")]
    public Camera vuforiaCam;

    private bool isTrackerFound;

    #endregion

    #region ---- ARKit mode ----

    [Header("ARKit Object")]
    public Camera arKitCam;
    public Transform arKitGameBaseParent;

    private bool isARKitGameBaseFixed;

    #endregion

    private bool isCameraPermissionOpen;

    public event Action vuforiaTrackerFoundEvent;

    public event Action vuforiaTrackerLostEvent;

    public event Action arKitFixedEvent;

    public event Action arKitUnfixedEvent;

    void Start()
    {
        // Seat-based rotation points apply only outside single-player. Single-player keeps the
        // default middlePosition.
        if (!GameDataCtx.isSinglePlayer)
        {
            SetCameraRotatePoint();
        }

        // The original ranges are stored so that repeated slider changes multiply from them
        // instead of compounding on already-scaled ranges.
        foreach (Light light in gameBasePointLightList)
        {
            gameBasePointLightRangeList.Add(light.range);
        }
    }

    void OnDestroy()
    {
    }

    private void Update()
    {
        if (arInstructionMask.gameObject.activeSelf)
        {
            if (isARInstructionFadingOut)
            {
                // Fades the image, text and mask to clear over three seconds, with a linear ratio
                // of timer over length (at 1.5 s the ratio is 0.5, so half the alpha). Once past
                // the length, the overlay is deactivated and the fade flag is cleared.
                arInstructionFadeOutTimer += Time.deltaTime;
                if (arInstructionFadeOutTimer < fadeOutAnimationLength)
                {
                    arInstructionImg.color = Color.Lerp(Color.white, Color.clear, arInstructionFadeOutTimer / fadeOutAnimationLength);
                    arInstructionText.color = Color.Lerp(Color.white, Color.clear, arInstructionFadeOutTimer / fadeOutAnimationLength);
                    arInstructionMask.color = Color.Lerp(maskOriginalColor, Color.clear, arInstructionFadeOutTimer / fadeOutAnimationLength);
                }
                else if (arInstructionFadeOutTimer > fadeOutAnimationLength)
                {
                    arInstructionMask.gameObject.SetActive(false);
                    isARInstructionFadingOut = false;
                }
            }
        }
    }

    #region ---- Camera Rotate ----

    public void SetCameraRotatePoint()
    {
        // In classroom mode middlePosition keeps its default of (8.5, 0, 9).
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            return;
        }

        int index = 0;
        var Positions = LCGameSocket.instance.GetUserInRoomCount() == 2 ? twoPlayerPositionArray : fourPlayerPositionArray;
        foreach (var user in LCGameSocket.instance.GetUsersInRoomJson())
        {
            // index counts only players, skipping other roles, so seats follow the user's position
            // among the players in the room list.
            if (user.amsID == AccountManager.instance.AmsId && user.role.Contains("player"))
            {
                // If no player entry matches this account, middlePosition is left unchanged.
                middlePosition = Positions[index];
            }
            if (user.role.Contains("player"))
                index++;
        }
    }

    public void OnRotationPointerDown()
    {
        onPointerDown = true;
    }

    public void OnRotationPointerUp()
    {
        onPointerDown = false;
    }

    #endregion

    public void BackButton()
    {
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.StageMap);
    }

    public void IsShowArMode(bool isShow)
    {
        lcArMoreUiManager.ShowArModeButton(isShow);
    }

    [Obsolete]
    public void OnArModeToggleClick()
    {
        OnOffARMode();
    }

    public void OnOffARMode(Action<bool> onFinishedOnOff = null)
    {
        // When blocked, onFinishedOnOff is not invoked at all, so callers get no callback in this
        // case.
        if (!LCInGameTutorial.instance.GetIsTutorialFlowCompleted())
        {
            Debug.Log("AR mode toggle is blocked before completion of tutorial.");
            return;
        }

        // With permission granted, AR is initialized and toggled and the caller gets true. Without
        // it, a popup offers to open the iOS settings app and the caller gets false.
        Action<bool> onCheckFinished = (isPermissionGranted) =>
        {
            if (isPermissionGranted)
            {
                InitializeVuforia();

                ARModeToggle();
                onFinishedOnOff?.Invoke(true);
            }
            else
            {
                ShowNoPermissionAlertPopup(() => Singleton<GameUtil>.instance.IosOpenSettingsApp(), null);
                onFinishedOnOff?.Invoke(false);
            }
        };

        Singleton<GameUtil>.Instance.CheckPermissionGranted(FrameworkConstant.PermissionType.Camera, onCheckFinished);

        // This is logged whatever the permission result turns out to be.
        Singleton<MicroBehaviourManager>.instance.AddGeneralActionLog(MicroBehaviourEnum.InGameActionType.AR);
    }

    void ShowNoPermissionAlertPopup(Action onConfirmBtnClick, Action onCancelBtnClick)
    {
        // Stays true while the popup is up. Each button's wrapper clears it before running the
        // caller's callback, so GetIsCameraPermissionOpen reflects whether the popup is showing.
        isCameraPermissionOpen = true;

        Action onCancelActionFinal = () =>
        {
            isCameraPermissionOpen = false;

            onCancelBtnClick?.Invoke();
        };

        Action onConfirmActionFinal = () =>
        {
            isCameraPermissionOpen = false;

            onConfirmBtnClick?.Invoke();
        };

        string titleKey = "NO_CAMERA_PERMISSION_TITLE";
        string[] titleValues = null;
        string contentKey = "PLEASE_ENABLE_CAMERA_SETTINGS";
        string appName = "APP_NAME_LC";
        // The localized app name fills the content text's value slot, and MERS mode swaps in its
        // own name key.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS)
        {
            appName = "APP_NAME_MERS";
        }
        string[] contentValues = new string[] { Singleton<LanguageManager>.Instance.GetWord(appName, null, false) };

        List<AlertPopupButtonDetails> buttonList = new List<AlertPopupButtonDetails>();
        var cancelButton = new AlertPopupButtonDetails("CANCEL", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, false, true, onCancelActionFinal);
        buttonList.Add(cancelButton);
        var confirmButton = new AlertPopupButtonDetails("CONFIRM", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, onConfirmActionFinal);
        buttonList.Add(confirmButton);

        AlertPopupDetails details = AlertPopupDetails.CreateLocalizedAlertPopupDetails(titleKey, titleValues, contentKey, contentValues, buttonList);
        GameUtil.CreateAlertPopupInstance(details).Show();
    }

    public void SwitchOffARIfSwitchingOn()
    {
        // Toggles only when AR is on, so calling it while AR is off does nothing.
        if (isArMode)
        {
            ARModeToggle();
        }
    }

    void ARModeToggle()
    {
        // With neither camera assigned, the method logs an error and returns without toggling
        // anything.
        if (vuforiaCam == null && arKitCam == null)
        {
            Debug.LogError("AR mode manager is not set up properly in this game scene!");
            return;
        }
    }

    public void OnSliderChangeValue()
    {
        //The slider scale can't be too small. Since the AR kit model is much larger, we want to shrink down its threshold.
        var sliderValue = lcArMoreUiManager.baseSlider.value;

        if (GameUtil.IsSupportedARKit())
        {
            // Under ARKit the raw slider value is halved before use. For example, 1.0 becomes a
            // base scale of 0.5 and light ranges of 0.5 times the originals.
            sliderValue *= arKitSliderScale;
        }

        var sliderMappedValue = (sliderValue - lcArMoreUiManager.baseSlider.minValue) / (lcArMoreUiManager.baseSlider.maxValue - lcArMoreUiManager.baseSlider.minValue);
        var gravityValue = 1 - sliderMappedValue * .9f;    

        if (GameUtil.IsSupportedARKit())
        {
            arKitGameBaseParent.transform.localScale = new Vector3(sliderValue, sliderValue, sliderValue);
            for (int i = 0; i < gameBasePointLightList.Count; i++)
            {
                gameBasePointLightList[i].range = sliderValue * gameBasePointLightRangeList[i];
            }
            gravityValue = gravityValue / 10f / AR_KIT_SCALE_FACTOR;
        }
        else
        {
            gameBase.transform.localScale = new Vector3(sliderValue, sliderValue, sliderValue);
            for (int i = 0; i < gameBasePointLightList.Count; i++)
            {
                // Outside ARKit the range factor is value times 100, so a slider at 0.01 gives a
                // scale of 0.01 and light ranges equal to the originals.
                gameBasePointLightList[i].range = sliderValue * 100f * gameBasePointLightRangeList[i];
            }
        }

        if (imageTarget != null)
        {
            // This gravity uses the raw slider value, not the halved ARKit value. With a target Y
            // scale of 1 and a slider at 0.5, gravity is (0, -4.905, 0).
            Physics.gravity = new Vector3(0, -9.81f * imageTarget.transform.localScale.y * lcArMoreUiManager.baseSlider.value, 0);
        }
    }

    public void HideARTrackerButton()
    {
        openTrackerImageButton.gameObject.SetActive(false);
    }

    public void TrackerButtonOnClick()
    {
        Debug.Log("TrackerButtonOnClick");
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "", "print_ARTracker");
        // Opens the AR tracker image URL after logging the touch event.
        GameManager.OpenURL(GameDataConstant.arTrackerImageUrl, false, false, null);
    }

    public void TrackerDialogGoOnClick()
    {
        Debug.Log("TrackerDialogGoOnClick");
        openTrackerConfirmPanel.SetActive(false);
    }

    public void TrackerDialogCancelOnClick()
    {
        Debug.Log("TrackerDialogCancelOnClick");
        openTrackerConfirmPanel.SetActive(false);
    }

    public void SetARModeUIComponentInteractable(bool isInteractable)
    {
        lcArMoreUiManager.ChangeArModeInteractable(isInteractable);
    }

    public bool GetIsARMode()
    {
        return isArMode;
    }

    public void ShowARInstruction()
    {
        // Restores full colours and cancels any running fade, so it can interrupt a fade midway
        // and show the overlay again.
        isARInstructionFadingOut = false;
        arInstructionImg.color = Color.white;
        arInstructionText.color = Color.white;
        arInstructionMask.color = maskOriginalColor;
        arInstructionMask.gameObject.SetActive(true);
    }

    public void FadeOutARInstruction()
    {
        // Returns when the overlay is hidden or already fading, so repeated calls don't restart
        // the three-second timer.
        if (!arInstructionMask.gameObject.activeSelf || (arInstructionMask.gameObject.activeSelf && isARInstructionFadingOut))
        {
            return;
        }

        isARInstructionFadingOut = true;
        arInstructionFadeOutTimer = 0;
    }

    public bool GetIsCameraPermissionOpen()
    {
        return isCameraPermissionOpen;
    }

    private void InitializeVuforia()
    {
    }

    public bool GetIsTrackerFound()
    {
        return isTrackerFound;
    }
    public bool GetIsARKitGameBaseFixed()
    {
        return isARKitGameBaseFixed;
    }

    private void SetIsARKitGameBaseFixed(bool isFixed)
    {
    }
}
