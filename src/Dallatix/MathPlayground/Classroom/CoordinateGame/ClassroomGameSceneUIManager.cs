/*
 * Keeps the classroom coding game's on-screen UI in step: localized labels, the mission number,
 * the top-button animation, the ready-go overlay, the try-again button and the leave-room panel.
 * Start subscribes OnLangChanged to language changes and runs it once, and OnDestroy unsubscribes
 * it, so the labels are refreshed whenever the language switches. OnLangChanged also resolves a
 * random difficulty into a concrete one from the map data and writes it back to AccountManager.
 * The remaining public methods are thin show/hide switches, several of them called by the
 * classroom scene manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Dallatix.MathPlayground.Classroom.CoordinateGame
{
    public class ClassroomGameSceneUIManager : MonoBehaviour
    {
        #region Property

        public GameObject inGameCanvas;

        public Text missionNumberText;

        public Animator topButtonsAnimator;
        public GameObject tryAgainButton;
        /// <summary>
        /// Animator state names used by ShowCompassWithAnim: FadeIn1 plays when the compass is
        /// shown, FadeIn2 when it is not.
        /// </summary>
        private static string TopButtonShowCompassAnimStateName = "TopButtons_FadeIn1";
        private static string TopButtonNotShowCompassAnimStateName = "TopButtons_FadeIn2";

        public GameObject readyGoCanvas;

        public GameObject leaveBtnObj;
        public GameObject leaveRoomPanel;

        [Header("Localization")]
        public Text tryAgainBtnText;
        public Text pauseTitleText;
        public Text resultTitleText;
        public Text missionSuccessText;

        public Text selfReadyText;
        public Text playerTwoReadyText;
        public Text playerThreeReadyText;
        public Text playeFourReadyText;

        public Text leaveRoomPanelTitleText;
        public Text leaveRoomPanelResumeBtnText;
        public Text leaveRoomPanelLeaveBtnText;

        [Space(10)]
        public Text playModeDescMissionTitleText;
        public Text playModeDescPlayModeTitleText;
        public Text playModeDescStartBtnText;

        private List<string> playModeDescMissionStrings = new List<string>();
        private List<string> playModeDescStrings = new List<string>();
        /// <summary>
        /// Maps a play-mode description page number to indexes in playModeDescStrings: page 1
        /// covers two strings (0 and 1), and pages 2 and 3 cover one each.
        /// </summary>
        private readonly Dictionary<int, int[]> pageToDescStringsIndexDict = new Dictionary<int, int[]>()
        {
            {1, new []{0, 1}},
            {2, new []{2}},
            {3, new []{3}},
        };

        #endregion


        #region Customized Function

        void Start()
        {
            LanguageManager.onLangChangeEvent += OnLangChanged;
            OnLangChanged();
        }

        private void OnDestroy()
        {
            LanguageManager.onLangChangeEvent -= OnLangChanged;
        }

        void OnLangChanged()
        {
            // Each Text is a dictionary key, so every label field must be assigned and distinct;
            // Add throws on a null or repeated key.
            Dictionary<UnityEngine.UI.Text,string> staticPairs = new Dictionary<UnityEngine.UI.Text,string>();
            Dictionary<UnityEngine.UI.Text,string[]> dynamicPairs = new Dictionary<UnityEngine.UI.Text,string[]>();

            staticPairs.Add(tryAgainBtnText, "TRY_AGAIN");
            staticPairs.Add(pauseTitleText, "PAUSED");
            staticPairs.Add(resultTitleText, "RESULT");
            staticPairs.Add(missionSuccessText, "MISSION_SUCCESS");

            staticPairs.Add(selfReadyText, "READY");
            staticPairs.Add(playerTwoReadyText, "READY");
            staticPairs.Add(playerThreeReadyText, "READY");
            staticPairs.Add(playeFourReadyText, "READY");

            staticPairs.Add(leaveRoomPanelTitleText, "LEAVE_THE_GAME_SINGLE");
            staticPairs.Add(leaveRoomPanelResumeBtnText, "RESUME");
            staticPairs.Add(leaveRoomPanelLeaveBtnText, "LEAVE");

            staticPairs.Add(playModeDescMissionTitleText, "MISSION");
            staticPairs.Add(playModeDescPlayModeTitleText, "CS_COLLAB_INTRO_PLAYMODE_TITLE");
            staticPairs.Add(playModeDescStartBtnText, "START");

            // The play mode enum is passed as its integer value in text; for example, a mode whose
            // value is 2 becomes "2".
            var modeNum = ((int)AccountManager.Instance.ClassroomCollabChosenPlayMode).ToString();

            var difficulty = "";

            // For random, the map's difficulty string is matched case-insensitively against the
            // enum names easy, intermediate and hard. The match is stored back as the chosen
            // difficulty, so later calls take the else branch. A string that matches none leaves
            // the choice at random but is still displayed.
            if (AccountManager.Instance.ClassroomCollabChosenDifficulty == ClassroomCollabQuestionSelectionPanelManager.Difficulty.random)
            {
                difficulty = AccountManager.Instance.classroomCollabMapDataInfo.GetDifficulty();
                var easy = ClassroomCollabQuestionSelectionPanelManager.Difficulty.easy;
                if (string.Equals(difficulty, easy.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    AccountManager.Instance.ClassroomCollabChosenDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.easy;
                }
                else
                {
                    var intermediate = ClassroomCollabQuestionSelectionPanelManager.Difficulty.intermediate;
                    if (string.Equals(difficulty, intermediate.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        AccountManager.Instance.ClassroomCollabChosenDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.intermediate;
                    }
                    else
                    {
                        var hard = ClassroomCollabQuestionSelectionPanelManager.Difficulty.hard;
                        if (string.Equals(difficulty, hard.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            AccountManager.Instance.ClassroomCollabChosenDifficulty = ClassroomCollabQuestionSelectionPanelManager.Difficulty.hard;
                        }
                    }
                }
            }
            else
            {
                difficulty = AccountManager.Instance.ClassroomCollabChosenDifficulty.ToString();
            }
            // Capitalises the first character, so "intermediate" becomes "Intermediate". The
            // string must be non-empty, because First throws on an empty sequence.
            difficulty = difficulty.First().ToString().ToUpper() + difficulty.Substring(1);


            // The play-mode title gets both a static key and these two arguments, mode number then
            // difficulty; SetWord receives both dictionaries together and decides how they
            // combine.
            dynamicPairs.Add(playModeDescPlayModeTitleText, new []{modeNum, difficulty});
            
            LanguageManager.Instance.SetWord(staticPairs, dynamicPairs);
        }

        public void SetInGameCanvasActive(bool isActive)
        {
            inGameCanvas.SetActive(isActive);
        }

        public void ResetGameButtons()
        {
        }

        public void SetUserProfile(int missionNo)
        {
            // Uses the current language's font and builds the localized MISSION word, a space,
            // then the number; for example, missionNo 3 ends in " 3".
            missionNumberText.font = LanguageManager.Instance.GetFont();
            missionNumberText.text = LanguageManager.Instance.GetWord("MISSION") + " " + missionNo.ToString();
        }

        public void ShowCompassWithAnim(bool isShowCompass)
        {
            // The animator is enabled only for this one animation; the callback handed to
            // StartSingleAnim switches it off again.
            topButtonsAnimator.enabled = true;

            Action stopAnimFunc = delegate
            {
                topButtonsAnimator.enabled = false;
            };

            string animStateName = TopButtonNotShowCompassAnimStateName;
            if (isShowCompass)
            {
                animStateName = TopButtonShowCompassAnimStateName;
            }

            GameUtil.Instance.StartSingleAnim(topButtonsAnimator, animStateName, stopAnimFunc);
        }

        /// <summary>
        /// The leave button is hidden while the overlay shows, and the coroutine restores it after
        /// lastingTime seconds of scaled game time. If this component is disabled or destroyed
        /// first, the coroutine stops and neither the overlay nor the button is reset.
        /// </summary>
        public void ShowReadyGoCanvas(float lastingTime)
        {
            leaveBtnObj.SetActive(false);
            readyGoCanvas.SetActive(true);
            StartCoroutine(SetReadyGoCanvasInactive(lastingTime));
        }

        IEnumerator SetReadyGoCanvasInactive(float waitingTime)
        {
            yield return new WaitForSeconds(waitingTime);
            readyGoCanvas.SetActive(false);
            leaveBtnObj.SetActive(true);
        }

        public void SetTryAgainButtonActive(bool isActive)
        {
            tryAgainButton.SetActive(isActive);
        }

        public void SetPausePanelActive(bool isActive)
        {
            // The pause panel is leaveRoomPanel, the same object whose title and resume and leave
            // buttons OnLangChanged labels.
            leaveRoomPanel.SetActive(isActive);
        }
        #endregion
    }
}
