/*
 * Drives the single-player in-game HUD by swapping the player's avatar sprite and mission label,
 * toggling the in-game canvas and pause panel, flipping between the two fast-forward buttons and
 * playing the top-button fade-in. Localized texts are set from LanguageManager on Start and again
 * whenever its language-change event fires, until the object is destroyed.
 */
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class SingleModeGameSceneUIManager : MonoBehaviour {
    public GameObject inGameCanvas;
    /// <summary>
    /// ShowCompassWithAnim picks one of these two animator state names, depending on whether the
    /// compass is shown.
    /// </summary>
    private static string TopButtonShowCompassAnimStateName = "TopButtons_FadeIn1";
    private static string TopButtonNotShowCompassAnimStateName = "TopButtons_FadeIn2";

    public Image userGenderImage;
    public Text usernameText;
    public Text missionNumberText;
    public Sprite maleAstronautSprite, femaleAstronautSprite;

    public GameObject fastForwardButton_x1, fastForwardButton_x2, pauseButton, resetCommandsButton;
    public Animator topButtonsAnimator;

    public GameObject leaveRoomPanel;

    [Header("Localization")]
    public Text leaveRoomPanelTitleText;
    public Text leaveRoomPanelResumeBtnText;
    public Text leaveRoomPanelLeaveBtnText;
    public Text ARInstructionText;

    void Start() {
        // Subscribing and then calling directly means the texts are localized at once, not only
        // after the next language change.
        LanguageManager.onLangChangeEvent += OnLangChanged;
        OnLangChanged();
    }

    private void OnDestroy() {
        // Unsubscribing stops the static event from calling this handler after the object is
        // destroyed.
        LanguageManager.onLangChangeEvent -= OnLangChanged;
    }

    void OnLangChanged() {
        Dictionary<Text, string> dic = new Dictionary<Text, string>();
        // Left empty, so none of these keys gets format arguments.
        Dictionary<Text, string[]> param = new Dictionary<Text, string[]>();

        // Dictionary.Add throws if two of these Text fields reference the same component, or if
        // one is unassigned.
        dic.Add(leaveRoomPanelTitleText, "LEAVE_THE_GAME_SINGLE");
        dic.Add(leaveRoomPanelResumeBtnText, "RESUME");
        dic.Add(leaveRoomPanelLeaveBtnText, "LEAVE");
        dic.Add(ARInstructionText, "AR_REMIND_ARKIT");

        LanguageManager.instance.SetWord(dic, param, false);
    }

    public void SetInGameCanvasActive(bool isActive) {
        inGameCanvas.SetActive(isActive);
    }

    public void SetUserProfile(string displayName, AccountManager.Gender gender
        , int questionId) {
        if (gender == AccountManager.Gender.Female) {
            userGenderImage.sprite = femaleAstronautSprite;
        } else {
            userGenderImage.sprite = maleAstronautSprite;
        }
        usernameText.text = displayName;
        missionNumberText.font = LanguageManager.instance.GetFont();
        // The "000" format pads to at least three digits, so 7 becomes "007" while 1234 stays
        // "1234".
        missionNumberText.text = LanguageManager.instance.GetWord("MISSION") + " " + questionId.ToString("000");
    }

    public void UpdateAnimSpeedBtn(int speedOfNextBtnClick) {
        switch (speedOfNextBtnClick) {
            case 1:
                fastForwardButton_x1.SetActive(false);
                fastForwardButton_x2.SetActive(true);
                break;
            case 2:
                fastForwardButton_x1.SetActive(true);
                fastForwardButton_x2.SetActive(false);
                break;
            // Any speed other than 2 gets the same buttons as speed 1, with only the x2 button
            // visible.
            default:
                fastForwardButton_x1.SetActive(false);
                fastForwardButton_x2.SetActive(true);
                break;
        }
    }

    public void ShowCompassWithAnim(bool isShowCompass) {
        topButtonsAnimator.enabled = true;
        // Passed to StartSingleAnim, which turns the animator off again when it invokes this
        // callback.
        System.Action animEvent = delegate {
            topButtonsAnimator.enabled = false;
        };
        string stateName = isShowCompass ? TopButtonShowCompassAnimStateName : TopButtonNotShowCompassAnimStateName;
        Singleton<GameUtil>.Instance.StartSingleAnim(topButtonsAnimator, stateName, animEvent);
    }

    public void SetPausePanelActive(bool isActive) {
        // The pause panel is the leave-room panel.
        leaveRoomPanel.SetActive(isActive);
    }

}
