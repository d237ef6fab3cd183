/*
 * Runs a collaborative round. It wires the game-ready, game-finished and exit events to the stage
 * result, sets up the user profile and UI, and picks the camera orbit point from the user's seat
 * among the room's players. When the game is ready, it checks the socket's reconnection status to
 * either resume a running simulation or show the result panel. Camera drag starts blocked and is
 * unblocked when StartNewGame hides the compass.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollaborationGameSceneManager : CodingGameSceneManagerBase
{
    public CollaborationGameSceneUIManager uiManager;
    public CollaborationCodingGameManager codingGameManager;
    public LCMultiplayerManager multiplayerManager;

    /// <summary>
    /// Orbit points by seat index when the room holds two users; only SetCameraRotatePoint reads
    /// them.
    /// </summary>
    readonly Vector3[] twoPlayerPositionArray =
    {
        new Vector3(5.5f, 0f, 8f),
        new Vector3(11.5f, 1f, 8f),
    };

    readonly Vector3[] fourPlayerPositionArray =
    {
        new Vector3(5.5f, 0f, 4.5f),
        new Vector3(11.5f, 1f, 4.5f),
        new Vector3(11.5f, 1f, 10.5f),
        new Vector3(5.5f, 1f, 10.5f)
    };

    /// <summary>
    /// Both camera lists are indexed by the same focus player index, so InitCamera accepts 0 to 3.
    /// </summary>
    List<Vector3> perspectiveCameraInitialLocalPosList = new List<Vector3>()
    {
        new Vector3(6.33f, 7.67f, 0.58f),
        new Vector3(12.54f, 7.67f, 0.58f),
        new Vector3(10.32f, 7.67f, 16.56f),
        new Vector3(4.9f, 7.67f, 16.56f),
    };

    List<Vector3> perspectiveCameraInitialLocalEulerAnglesList = new List<Vector3>()
    {
        new Vector3(49, 1.549f, 0),
        new Vector3(49, 1.549f, 0),
        new Vector3(49f, 180f, 0),
        new Vector3(49f, 180f, 0),
    };

    protected override void SetCameraRotatePoint()
    {
        var positionIndex = 0;
        // Any room count other than 2 uses the four-seat array.
        var cachedPositionArray = Singleton<LCGameSocket>.instance.GetUserInRoomCount() == 2
            ? twoPlayerPositionArray
            : fourPlayerPositionArray;

        // The seat index is the user's position among the players in the room list, skipping
        // other roles.
        foreach (var usersInRoomJson in Singleton<LCGameSocket>.instance.GetUsersInRoomJson())
        {
            // Example: a room list of another player, a teacher, then this user as a player gives
            // index 1, the second seat of the chosen array. If the user is never found as a
            // player, middlePosition keeps its previous value.
            if (usersInRoomJson.amsID == Singleton<AccountManager>.instance.AmsId &&
                usersInRoomJson.role.Contains("player"))
            {
                middlePosition = cachedPositionArray[positionIndex];
                return;
            }

            if (usersInRoomJson.role.Contains("player"))
                positionIndex++;
        }
    }

    protected override void InitUserProfile()
    {
        uiManager.SetUserProfile(Singleton<AccountManager>.instance.UserGender,
            Singleton<AccountManager>.instance.CollaborationMissionNum);
    }

    public override void SetCompassAndBlockCameraDrag(bool isShowCompass)
    {
        uiManager.ShowCompassWithAnim(isShowCompass);
        UpdateCameraBlock(isShowCompass);
    }

    public override bool CheckIsAbleToDragCommands()
    {
        return !multiplayerManager.CheckIsBlockedDraging();
    }

    void Start()
    {
        // Subscriptions are undone in OnDestroy, and StartNewGame runs after them so the handlers
        // are in place before Init.
        codingGameManager.gameReadyEvent += OnCodingGameReady;
        codingGameManager.gameFinishedEvent += OnCodingGameFinished;

        resultPanel.exitGameEvent += OnExitGameAfterFinishedQuestion;

        ResetClientAnimSpeedLevel();
        StartNewGame();
    }

    void OnDestroy()
    {
        codingGameManager.gameReadyEvent -= OnCodingGameReady;
        codingGameManager.gameFinishedEvent -= OnCodingGameFinished;

        resultPanel.exitGameEvent -= OnExitGameAfterFinishedQuestion;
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

        // Passing false hides the compass and clears the drag block, which UpdateCameraBlock
        // cannot set again.
        SetCameraRotatePoint();
        SetCompassAndBlockCameraDrag(false);
    }

    public void SetIsObserver(bool isObserver)
    {
        multiplayerManager.OpenObserverOverlay(isObserver);
    }


    public void InitCamera(int focusPlayerIndex)
    {
        perspectiveCamera.transform.localPosition =
            perspectiveCameraInitialLocalPosList[focusPlayerIndex];
        perspectiveCamera.transform.localEulerAngles =
            perspectiveCameraInitialLocalEulerAnglesList[focusPlayerIndex];
    }

    void CheckForReconnectionStatus()
    {
        // Any other status leaves the scene as it started.
        switch (Singleton<LCGameSocket>.instance.GetReconnectionStatus())
        {
            case (LCGameSocket.ReconnectionStatus.IN_GAME_RUNNING):
                var simulateData = Singleton<LCGameSocket>.instance.GetSimulateAllUserJson();
                codingGameManager.StartCollaborationSimulation(simulateData);
                break;
            case (LCGameSocket.ReconnectionStatus.IN_GAME_WAITING):
                stageResult.HideUICanvas();
                // The waiting status passes true and the ready status passes false to
                // ShowResultPanel; both hide the UI canvas first.
                stageResult.ShowResultPanel(true);
                break;
            case (LCGameSocket.ReconnectionStatus.IN_GAME_READY):
                stageResult.HideUICanvas();
                stageResult.ShowResultPanel(false);
                break;
        }
    }

    public void UpdateUsersOnlineStatus(int[] userIds)
    {
        multiplayerManager.UpdateUsersOnlineStatus(userIds);
    }

    void OnCodingGameReady()
    {
        CheckForReconnectionStatus();
    }

    void OnCodingGameFinished()
    {
        stageResult.GameEnd();
    }

    void OnExitGameAfterFinishedQuestion()
    {
        stageResult.BackToMainMenu();
    }
}
