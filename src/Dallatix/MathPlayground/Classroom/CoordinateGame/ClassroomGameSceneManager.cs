/*
 * Drives the classroom collaborative coding game scene: it wires up the coding game and result
 * panel events, places the fixed camera, and routes pause, quit and exit back to an earlier scene.
 * Start subscribes four handlers, resets playback speed, shows the play-mode overlay, initialises
 * the tag manager and then calls StartNewGame; OnDestroy removes the same four handlers. A ready
 * event from the coding game places the camera, and a finished event ends the stage result. The
 * result panel's restart and exit events lead to RestartGame and GoBackToPreviousScene. Quitting
 * from the pause popup first hands the collaboration trials to the server, and the scene changes
 * only in that call's callback.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using UnityEngine;

namespace Dallatix.MathPlayground.Classroom.CoordinateGame
{
    public class ClassroomGameSceneManager : CodingGameSceneManagerBase
    {
        #region Property

        public ClassroomGameSceneUIManager uiManager;
        public ClassroomCodingGameManager codingGameManager;
        public LCMultiplayerManager multiplayerManager;
        public ClassroomCollaborationAllTagManager tagManager;

        public GameObject playModeDescriptionOverlayObj;

        /// <summary>
        /// Fixed camera pose and orbit centre for this scene: InitCamera applies the position and
        /// angles as local values, and SetCameraRotatePoint copies the rotate point into the base
        /// class's middlePosition.
        /// </summary>
        private static readonly Vector3 CR_COLLAB_CAM_POSITION = new Vector3(8.38f, 10.42f, 1.84f);

        private static readonly Vector3 CR_COLLAB_CAM_EULER_ANGLE = new Vector3(63.621f, 0f, 0f);

        private static readonly Vector3 CR_COLLAB_CAM_ROTATE_POINT = new Vector3(8.55f, 0.49f, 7.65f);

        #endregion


        #region Customized Function

        #region CodingGameSceneManagerBase

        protected override void SetCameraRotatePoint()
        {
            middlePosition = CR_COLLAB_CAM_ROTATE_POINT;
        }

        protected override void InitUserProfile()
        {
            uiManager.SetUserProfile(AccountManager.instance.CollaborationMissionNum);
        }

        public override void SetCompassAndBlockCameraDrag(bool isShowCompass)
        {
            uiManager.ShowCompassWithAnim(isShowCompass);
            // One flag drives both the compass animation and UpdateCameraBlock, so StartNewGame's
            // false hides the compass and also passes false to UpdateCameraBlock.
            UpdateCameraBlock(isShowCompass);
        }

        public override bool CheckIsAbleToDragCommands()
        {
            // Command dragging is allowed exactly when the multiplayer manager does not report
            // dragging as blocked.
            return !multiplayerManager.CheckIsBlockedDraging();
        }

        #endregion

        #region Events Handler

        void Start()
        {
            codingGameManager.gameReadyEvent += OnCodingGameReady;
            codingGameManager.gameFinishedEvent += OnCodingGameFinished;

            resultPanel.exitGameEvent += OnExitGameAfterFinishedQuestion;
            resultPanel.restartQuestionEvent += RestartGame;

            // Playback speed is set to level 1 only here, before the first game; RestartGame does
            // not reset it.
            ResetClientAnimSpeedLevel();

            playModeDescriptionOverlayObj.SetActive(true);

            tagManager.Init();
            // StartNewGame runs last, after every handler is attached and the tag manager is
            // initialised, so any ready event raised during codingGameManager.Init already reaches
            // OnCodingGameReady.
            StartNewGame();
        }

        private void OnDestroy()
        {
            codingGameManager.gameReadyEvent -= OnCodingGameReady;
            codingGameManager.gameFinishedEvent -= OnCodingGameFinished;

            resultPanel.exitGameEvent -= OnExitGameAfterFinishedQuestion;
            resultPanel.restartQuestionEvent -= RestartGame;
        }

        #endregion

        /// <summary>
        /// This is the restart path from the result panel. It hides the collaboration result panel,
        /// rebuilds the game through StartNewGame, hides the players, and then hands over to the
        /// coding game's try-again handling, in that order.
        /// </summary>
        void RestartGame()
        {
            stageResult.crCollabResultPanel.gameObject.SetActive(false);
            StartNewGame();
            codingGameManager.ShowPlayers(false);
            codingGameManager.OnTryAgainBtnClick();
        }

        public void ResetClientAnimSpeedLevel()
        {
            codingGameManager.SetAnimSpeed(1);
        }

        public void StartNewGame()
        {
            InitUserProfile();
            uiManager.SetInGameCanvasActive(true);
            codingGameManager.Init();
            SetCameraRotatePoint();
            SetCompassAndBlockCameraDrag(false);
        }

        public void SetIsObserver(bool isObserver)
        {
            multiplayerManager.OpenObserverOverlay(isObserver);
        }

        public void InitCamera()
        {
            perspectiveCamera.transform.localPosition = CR_COLLAB_CAM_POSITION;
            perspectiveCamera.transform.localEulerAngles = CR_COLLAB_CAM_EULER_ANGLE;
        }

        public void UpdateUsersOnlineStatus(int[] userIds)
        {
            multiplayerManager.UpdateUsersOnlineStatus(userIds);
        }

        void GoBackToPreviousScene()
        {
            // A non-null reading book with isBackFromGame set sends the player to
            // InteractiveLessons; every other case, including a null book, goes to Classroom.
            if (GameDataCtx.InteractiveLessonReadingBook != null && GameDataCtx.InteractiveLessonReadingBook.isBackFromGame)
            {
                GameUtil.Instance.LoadScene(SceneMapping.Scene.InteractiveLessons);
                return;
            }

            GameUtil.Instance.LoadScene(SceneMapping.Scene.Classroom);
        }

        #endregion


        #region Private Function

        void OnCodingGameReady()
        {
            InitCamera();
        }

        void OnCodingGameFinished()
        {
            stageResult.GameEnd();
        }

        void OnExitGameAfterFinishedQuestion()
        {
            GoBackToPreviousScene();
        }

        public void OnPauseBtnClick()
        {
            List<AlertPopupButtonDetails> buttonDetailsList = new List<AlertPopupButtonDetails>();
            // Cancel resumes the paused game and plays the confirm sound; Quit goes to
            // OnPauseMenuLevelBtnClick and does not resume.
            AlertPopupButtonDetails cancelButtonDetails = new AlertPopupButtonDetails("CANCEL", StandardUIEnum.StandardButtonStyle.GeneralWhite_LC, true, true, delegate{ codingGameManager.UnPause(); AudioManager.Instance.PlayGeneralConfirmSFX(); });
            buttonDetailsList.Add(cancelButtonDetails);
            AlertPopupButtonDetails setDefaultButtonDetail = new AlertPopupButtonDetails("QUIT", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, OnPauseMenuLevelBtnClick);
            buttonDetailsList.Add(setDefaultButtonDetail);

            // The game is paused only after the popup is shown; Cancel resumes it.
            AlertPopupDetails alertPopupDetails = AlertPopupDetails.CreateLocalizedAlertPopupDetails(titleKey:"SURE_TO_QUIT", contentKey:"PROGRESS_WILL_NOT_SAVE", buttonDetailsList);
            GameUtil.CreateAlertPopupInstance(alertPopupDetails, "Prefabs/LCGeneralPopupCanvas_Type2").Show();
            codingGameManager.Pause();
            AudioManager.Instance.PlayGeneralConfirmSFX();
        }

        public void OnPauseMenuResumeBtnClick()
        {
            codingGameManager.UnPause();
            // Resuming also hides leaveRoomPanel, which is the panel SetPausePanelActive toggles.
            uiManager.SetPausePanelActive(false);
            AudioManager.Instance.PlayGeneralConfirmSFX();
        }

        public void OnPauseMenuLevelBtnClick()
        {
            // The scene change is held in this callback and runs only when stageResult calls it
            // after handling the collaboration trials.
            Action cb = delegate
            {
                GoBackToPreviousScene();
            };
            stageResult.SendClassroomCollabEntireTrialsToServer(cb);
            AudioManager.Instance.PlayGeneralConfirmSFX();
        }

        #endregion

        /// <summary>
        /// Fixed positions for a two-player layout, at z 8, and for a four-player layout, with two
        /// points at z 4.5 and two at z 10.5.
        /// </summary>
        readonly Vector3[] twoPlayerPositionArray = new Vector3[]
        {
            new Vector3(5.5f, 0f, 8f),
            new Vector3(11.5f, 1f, 8f)
        };

        readonly Vector3[] fourPlayerPositionArray = new Vector3[]
        {
            new Vector3(5.5f, 0f, 4.5f),
            new Vector3(11.5f, 1f, 4.5f),
            new Vector3(11.5f, 1f, 10.5f),
            new Vector3(5.5f ,1f, 10.5f)
        };
    }
}
