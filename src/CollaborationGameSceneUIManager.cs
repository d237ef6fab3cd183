/*
 * Drives the collaboration game's on-screen state. This covers localized labels that refresh on
 * every language change, the player's avatar and mission label, the top-button compass animation,
 * the ready-go banner, and the ready, waiting and connection display of the self and other-player
 * panels. Readiness is shown by moving the panels between their normal parents and the waiting
 * overlay. Per-player ready and connection markers are found by matching playerId on the
 * InGamePlayerStatus children of otherPlayersPanelTransform.
 */
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class CollaborationGameSceneUIManager : MonoBehaviour
{
    /// <summary>
    /// Animator state names: ShowCompassWithAnim plays the first when the compass is shown and the
    /// second otherwise.
    /// </summary>
    static string TopButtonShowCompassAnimStateName = "TopButtons_FadeIn1";
    static string TopButtonNotShowCompassAnimStateName = "TopButtons_FadeIn2";

    public GameObject inGameCanvas;

    public Image userGenderImage;
    public Text missionNumberText;

    public Sprite maleAstronautSprite;
    public Sprite femaleAstronautSprite;

    public Animator topButtonsAnimator;

    public GameObject runButton;
    public GameObject tryAgainButton;

    public GameObject readyGoCanvas;
    public GameObject waitingOverlayPanel;
    public GameObject selfUserPanel;
    public GameObject selfUserPanelReadyObject;
    public Transform selfUserPanelNonWaitingParentTransform;
    public Transform otherPlayersPanelTransform;
    public Transform othersPlayersNonWaitingParentTransform;
    public Transform otherPlayersWaitingParentTransform;

    #region  Localization
    [Header("Localization")]
    public Text tryAgainBtnText;

    public Text pauseTitleText;
    public Text waitForTurnText;
    public Text waitForOtherTeammatesText;
    public Text giveHintText;

    public Text resultTitleText;
    public Text missionTitleText;
    public Text missionOneDescriptionText;
    public Text missionTwoDescriptionText;
    public Text missionSuccessText;
    public Text goodJobText;

    public Text selfReadyText;
    public Text playerTwoReadyText;
    public Text playerThreeReadyText;
    public Text playeFourReadyText;
    #endregion

    void Start()
    {
        // Subscribing before the first call keeps the labels in step with any later language
        // change; the handler is removed in OnDestroy.
        LanguageManager.onLangChangeEvent += this.OnLangChanged;
        this.OnLangChanged();
    }

    private void OnDestroy()
    {
        LanguageManager.onLangChangeEvent -= this.OnLangChanged;
    }

    void OnLangChanged()
    {
        // Every Text field below becomes a dictionary key, so each must be assigned and distinct,
        // because Dictionary.Add throws on a null or repeated key. The long-word dictionary is
        // passed empty.
        var textWordDict = new System.Collections.Generic.Dictionary<Text, string>();
        var textLongWordDict = new System.Collections.Generic.Dictionary<Text, string[]>();
        textWordDict.Add(this.tryAgainBtnText, "TRY_AGAIN");

        textWordDict.Add(this.pauseTitleText, "PAUSED");
        textWordDict.Add(this.waitForTurnText, "WAIT_FOR_NEXT_TURN");
        textWordDict.Add(this.waitForOtherTeammatesText, "WAITING_FOR_TEAMMATES");
        textWordDict.Add(this.giveHintText, "GIVE_SOME_HINTS");

        textWordDict.Add(this.resultTitleText, "RESULT");
        textWordDict.Add(this.missionTitleText, "MISSION");
        textWordDict.Add(this.missionOneDescriptionText, "HELP_YOUR_TEAMMATE");
        textWordDict.Add(this.missionTwoDescriptionText, "REACH_THE_GOAL");
        textWordDict.Add(this.missionSuccessText, "MISSION_SUCCESS");
        textWordDict.Add(this.goodJobText, "GOOD_JOB_ESCAPE_PLANET");

        // All four ready labels share one word key.
        textWordDict.Add(this.selfReadyText, "READY");
        textWordDict.Add(this.playerTwoReadyText, "READY");
        textWordDict.Add(this.playerThreeReadyText, "READY");
        textWordDict.Add(this.playeFourReadyText, "READY");

        Singleton<LanguageManager>.instance.SetWord(textWordDict, textLongWordDict, false);
    }

    public void SetInGameCanvasActive(bool isActive)
    {
        inGameCanvas.SetActive(isActive);
    }

    public void ResetGameButtons()
    {
    }

    public void SetUserProfile(AccountManager.Gender gender, int missionNo)
    {
        if (gender == AccountManager.Gender.Female)
            userGenderImage.sprite = femaleAstronautSprite;
        else
            userGenderImage.sprite = maleAstronautSprite;

        missionNumberText.font = Singleton<LanguageManager>.instance.GetFont();
        // Example: missionNo 3 gives the localized MISSION word, a space, then 3.
        missionNumberText.text =
            Singleton<LanguageManager>.instance.GetWord("MISSION", null, false) + " " + missionNo.ToString();
    }

    public void ShowCompassWithAnim(bool isShowCompass)
    {
        // The animator is enabled only for this transition; the callback handed to StartSingleAnim
        // switches it off again.
        topButtonsAnimator.enabled = true;

        System.Action animationCallback = () => { topButtonsAnimator.enabled = false; };

        var stateName = TopButtonNotShowCompassAnimStateName;
        if (isShowCompass) stateName = TopButtonShowCompassAnimStateName;

        Singleton<GameUtil>.Instance.StartSingleAnim(topButtonsAnimator, stateName, animationCallback);
    }

    public void ShowReadyGoCanvas(float lastingTime)
    {
        // Hides the run button and returns the panels to their normal parents before the banner
        // shows.
        SetRunningCommandsUI();

        readyGoCanvas.SetActive(true);
        StartCoroutine(SetReadyGoCanvasInactive(lastingTime));
    }

    System.Collections.IEnumerator SetReadyGoCanvasInactive(float waitingTime)
    {
        // Each call starts its own coroutine, so the earliest one to finish hides the banner.
        yield return new WaitForSeconds(waitingTime);
        readyGoCanvas.SetActive(false);
    }

    public void SetTryAgainButtonActive(bool isActive)
    {
        tryAgainButton.SetActive(isActive);
    }

    public void SetReadyUI(bool isReady)
    {
        // When not ready, the self ready marker is also hidden; when ready, the marker is left
        // untouched.
        SetUserPanelReady(isReady);
        runButton.SetActive(!isReady);

        if (!isReady) selfUserPanelReadyObject.SetActive(false);
    }

    void SetRunningCommandsUI()
    {
        SetUserPanelReady(false);
        runButton.SetActive(false);
    }

    void SetUserPanelReady(bool isReady)
    {
        if (isReady)
        {
            // SetParent with worldPositionStays true keeps each panel's world position while it
            // moves under the waiting overlay or back to its normal parent.
            selfUserPanel.transform.SetParent(waitingOverlayPanel.transform, true);
            otherPlayersPanelTransform.SetParent(otherPlayersWaitingParentTransform, true);
        }
        else
        {
            selfUserPanel.transform.SetParent(selfUserPanelNonWaitingParentTransform, true);
            otherPlayersPanelTransform.SetParent(othersPlayersNonWaitingParentTransform, true);
        }

        waitingOverlayPanel.SetActive(isReady);
    }

    InGamePlayerStatus GetInGamePlayerStatus(int playerId)
    {
        // Only direct children are searched, and each one must carry InGamePlayerStatus, or
        // GetComponent returns null here. The method returns null when no playerId matches, and
        // the callers then do nothing.
        foreach (Transform otherPlayerTransform in otherPlayersPanelTransform)
        {
            var inGamePlayerStatus = otherPlayerTransform.GetComponent<InGamePlayerStatus>();
            if (inGamePlayerStatus.playerId == playerId) return inGamePlayerStatus;
        }

        return null;
    }

    public void SetAllPlayersNotReady()
    {
        selfUserPanelReadyObject.SetActive(false);

        // Clears the ready marker on every other-player entry as well as on the self panel.
        foreach (Transform otherPlayerTransform in otherPlayersPanelTransform)
        {
            var inGamePlayerStatus = otherPlayerTransform.GetComponent<InGamePlayerStatus>();
            inGamePlayerStatus.readyCase.SetActive(false);
        }
    }

    public void SetSelfReady()
    {
        selfUserPanelReadyObject.SetActive(true);
    }

    public void SetOtherPlayerReady(int playerId)
    {
        var inGamePlayerStatus = GetInGamePlayerStatus(playerId);
        if (inGamePlayerStatus != null)
            inGamePlayerStatus.readyCase.SetActive(true);
    }

    public void SetAllOtherPlayersDisconnected()
    {
        // Marks every other-player entry disconnected; SetOtherPlayerConnected restores them one
        // playerId at a time.
        foreach (Transform otherPlayerTransform in otherPlayersPanelTransform)
        {
            var inGamePlayerStatus = otherPlayerTransform.GetComponent<InGamePlayerStatus>();
            inGamePlayerStatus.SetDisconnect();
        }
    }

    public void SetOtherPlayerConnected(int playerId)
    {
        var inGamePlayerStatus = GetInGamePlayerStatus(playerId);
        if (inGamePlayerStatus != null)
            inGamePlayerStatus.SetReconnect();
    }
}
