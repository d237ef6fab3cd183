/*
 * Runs the learning-kit scene: it switches between the chapter page item and the AR board game
 * item, refreshes the UI that depends on activation, and handles the buttons that leave the scene.
 * Start picks the first item to show, subscribes to the static activation and account-binding
 * events, and then asks the chapter page for the level list. When the list callback arrives, the
 * activation state decides between the activation banner and the activated UI. Every item switch
 * and button visibility change is passed on to the scene's UI manager, and OnDestroy removes both
 * event handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Dallatix.Core;

public class LearningKitSceneManager : MonoBehaviour
{
    // Scene Item Index:
    // 0 -> Chapter Page item
    // 1 -> ARBG item
    readonly Dictionary<int, string> sceneItemIndexToAnimTriggerKeyDict = new Dictionary<int, string>
    {
        { 0, "GemsMode" },
        { 1, "ARMode" }
    };

    public LearningKitSceneUIManager uIManager;

    [Header("Chapter Page")]
    public LKChapterPageManager chapterPageManager;

    [Header("Activation")]
    public LKActivationController activationContoller;

    [Header("Background Models")]
    public Animator modelAnimator;
    public Animator codiAnimator;
    public Animator spacemanAnimator;
    public ParticleSystem ringVfxParticle;

    void Start()
    {
        // Default first show ChapterPage item, and re-show ARBG item after player back from ARBG
        ShowSceneItem(GameDataCtx.isBackToLKFromARBG ? 1 : 0);
        // The flag is cleared right after it is read, so only the first scene load after returning
        // from the board game opens on item 1.
        GameDataCtx.isBackToLKFromARBG = false;

        // These are static events, so both handlers are removed in OnDestroy; otherwise the events
        // would keep a reference to the destroyed manager.
        LKActivationController.ActivationSuccessEvent += OnActivationSuccessed;
        LKAccountBindingController.BindAccConfirmedSuccessEvent += OnBindAccConfirmedSuccess;

        Init();
    }

    void OnDestroy()
    {
        LKActivationController.ActivationSuccessEvent -= OnActivationSuccessed;
        LKAccountBindingController.BindAccConfirmedSuccessEvent -= OnBindAccConfirmedSuccess;
    }

    #region Intialization
    
    void Init()
    {
        UpdateIARBtn();
        UpdateStageStatusAndUI();
    }
    #endregion

    #region Update

    void OnActivationSuccessed()
    {
        UpdateStageStatusAndUI();
    }

    void OnBindAccConfirmedSuccess(bool isBindedExistingAcc)
    {
        // If new account activated LK : stage status must has been updated after activation like to unblock stage 06
        // If no new account activated LK : stage status shall update after confirmed rebind account
        if (isBindedExistingAcc == true)
        {
            UpdateStageStatusAndUI();
        }
    }

    /// <summary>
    /// Fires the same trigger on the three model animators, replays the ring effect, and then lets
    /// the UI manager swap the visible item and the button states.
    /// </summary>
    void ShowSceneItem(int itemIndex)
    {
        string triggerKey = sceneItemIndexToAnimTriggerKeyDict[itemIndex];
        modelAnimator.SetTrigger(triggerKey);
        codiAnimator.SetTrigger(triggerKey);
        spacemanAnimator.SetTrigger(triggerKey);
        ringVfxParticle.Play();

        uIManager.ShowSceneItem(itemIndex);
    }

    /// <summary>
    /// Stage status is refreshed by reloading the level list. The choice between banner and
    /// activated UI happens only inside the success callback, so the UI changes only once
    /// GetLevelList invokes it.
    /// </summary>
    void UpdateStageStatusAndUI()
    {
        System.Action onGetLevelListSuccess = () =>
        {
            // not activated, show banner, else none
            if (Singleton<AccountManager>.Instance.HasActivatedLearningKit == false)
            {
                activationContoller.SetBannerActive(true);
                uIManager.SetARBGSelectGameBtnActive(false);
            }
            else
            {
                ShowActivatedUI();
            }
        };

        chapterPageManager.GetLevelList(onGetLevelListSuccess);
    }

    void ShowActivatedUI()
    {
        bool isProgramCurrentlyValid = Singleton<AccountManager>.Instance.GetIsProgramCurrentlyValid(LCEnum.ProgramType.LearningKit);
        // The welcome flag is set even when the program is not currently valid, so this block runs
        // only while the flag is still false.
        if (Singleton<AccountManager>.Instance.HasShownLearningKitWelcome == false)
        {
            // Looks like Chapter Page UI has something going on, so also need delay for this timetolearn popup
            if (isProgramCurrentlyValid == true)
            {
                StartCoroutine(DelayShowTimeToLearnPanel(0.2f));
            }
            Singleton<AccountManager>.Instance.HasShownLearningKitWelcome = true;
        }
        // The board-game select button follows program validity, so an activated kit whose program
        // is no longer valid gets a non-interactable button.
        uIManager.SetARBGSelectGameBtnActive(isProgramCurrentlyValid);
        UpdateIARBtn();
    }

    // Show Time To Learn !!
    IEnumerator DelayShowTimeToLearnPanel(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        activationContoller.ShowTimeToLearnPanel();
    }

    /// <summary>
    /// The in-app report button needs both an activated kit and the global GameDataCtx flag; if
    /// either is false, the button is hidden.
    /// </summary>
    void UpdateIARBtn()
    {
        bool isShowIARBtn = Singleton<AccountManager>.Instance.HasActivatedLearningKit
                            && GameDataCtx.isShowInAppReportBtn;
        uIManager.SetIARBtnActive(isShowIARBtn);
    }
    #endregion

    #region OnBtnClick
    public void OnBackBtnClick()
    {
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        GameUtil.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
    }
    /// <summary>
    /// Logs the tap, then enters the board game only after the camera permission check reports that
    /// access is granted. If it is denied, the no-permission popup is shown, and its first callback
    /// opens the settings app. The return flag is set before loading, so that Start reopens on item
    /// 1 when the player comes back.
    /// </summary>
    public void OnSpacwWalkBtnClick()
    {
        Singleton<PLLogManager>.instance.logEvent("Button", PLLog.TouchEventType.TouchEventTypeTouchUp, "Board Game", "tap_BoardGame_SpaceWalk");

        System.Action goIntoARBG = () =>
        {
            GeneralLoadingScreen.instance.ShowLoadingScreen();
            GameDataCtx.isBackToLKFromARBG = true;
            GameUtil.Instance.LoadScene(SceneMapping.Scene.ARBoardGame);
        };

        System.Action<bool> onCheckCameraPermissionFinish = (isPermissionGranted =>
        {
            if (isPermissionGranted == true)
            {
                goIntoARBG();
            }
            else
            {
                GameManager.ShowNoPermissionAlertPopup(() => GameUtil.instance.IosOpenSettingsApp(), null);
            }
        });

        GameUtil.Instance.CheckPermissionGranted(Dallatix.Core.FrameworkConstant.PermissionType.Camera, onCheckCameraPermissionFinish);
    }
    public void OnChapterItemBtnClick()
    {
        ShowSceneItem(0);
    }
    public void OnARBGItemBtnClick()
    {
        ShowSceneItem(1);
    }
    public void OnInAppReportBtnClick()
    {
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        GameDataCtx.IAREntryScene = GameUtil.GetCurrentSceneMappingScene();
        GameUtil.Instance.LoadScene(SceneMapping.Scene.InAppReport);
    }
    #endregion
}
