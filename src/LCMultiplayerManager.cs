/*
 * Sets up the in-game multiplayer screen when the scene starts, and passes connection, pause and
 * end-of-game events on to the pause and observer menus. Start runs its setup steps in a fixed
 * order: it fills the local and other players' bars from the room's user list, swaps the result
 * panel art outside ACG mode, writes the team number and player names, places the bases by player
 * count, and then opens the pause overlay if the socket reports a paused game. In Classroom mode
 * the socket's room data is not read, and the player count comes from GameDataCtx. Dragging is
 * blocked while the reconnecting panel or either menu is showing.
 */
using System;
using System.Collections.Generic;
using Dallatix.Core;
using UnityEngine;
using UnityEngine.UI;

public class LCMultiplayerManager : MonoBehaviour
{
    // Pause main menu
    public CollaborationPauseMenu pauseMenu;
    public CollaborationPauseMenu observerMenu;
    public Text usernameText;

    // Base Gameobject
    public GameObject allBaseObjects;
    public GameObject levelOneBase;
    public GameObject levelOneCrystal; // Remove crystal for collab
    public GameObject levelTwoBase;
    public GameObject levelTwoCrystal; // Remove crystal for collab
    /// <summary>
    /// Local positions given to both level bases when exactly two players are counted.
    /// </summary>
    public Vector3 twoPlayerbasePosition;
    /// <summary>
    /// Local positions given to both level bases when exactly four players are counted.
    /// </summary>
    public Vector3 fourPlayerbasePosition;

    // Other UI
    public GameObject reconnectingPanel;
    public Transform topButtons;
    public GameObject userPanel;
    public Transform othersPlayersParent; // Other player main parent
    public Transform otherPlayersWaitingParent; // Other player parent for waiting screen
    public GameObject ownUserBarBase;
    public Transform otherPlayers;
    /// <summary>
    /// Indexed by seat position, so it needs one entry for each seat that is used.
    /// </summary>
    public Sprite[] readyColor;
    /// <summary>
    /// Indexed by seat position, plus 4 when the user's gender string contains "F", so female
    /// avatars come from a second block of entries.
    /// </summary>
    public Sprite[] playerColor;
    public Sprite collaborationPanel;
    public Image ownReadyCase;
    public Image ownPlayerAvatar;
    public Image mainPanel; // (result panel)
    public RectTransform mainPanelMask; // (result panel)
    public Text singleRunButtonText;
    public Image singleRunButtonImage;
    public Text collaborationTeamNumber;
    public Text[] resultPlayerNames;

    private void Start()
    {
        ownUserBarBase.SetActive(false);

        // InitPlayersUIPosition hands the avatar to the pause menu before CheckIfGameIsPaused can
        // open that menu, so the overlay already shows the local player's image when it opens.
        InitPlayersUIPosition();
        InitMultiplayerUI();
        SetResultPanelDetails();
        AdjustBaseForMultiplayer();
        CheckIfGameIsPaused();
    }

    /// <summary>
    /// Returns false when no menu is assigned, so CheckIsBlockedDraging does not fail on a missing
    /// menu.
    /// </summary>
    private bool GetIsPauseOverlayOpen() {
        if (pauseMenu == null) {
            return false;
        }
        return pauseMenu.GetIsMenuOpen();
    }

    private bool GetIsObserverOpen() {
        if (observerMenu == null) {
            return false;
        }
        return observerMenu.GetIsMenuOpen();
    }


    public void OpenPauseOverlay(bool isTrue)
    {
        pauseMenu.OpenMenu(isTrue);
    }


    public void OpenObserverOverlay(bool isTrue)
    {
        observerMenu.OpenMenu(isTrue);
    }

    public void SelfDisconnected()
    {
        // While an overlay is open, the disconnect is shown inside both menus and the method
        // returns, so the reconnecting panel stays hidden.
        if (GetIsPauseOverlayOpen() || GetIsObserverOpen())
        {
            pauseMenu.SelfDisconnected();
            observerMenu.SelfDisconnected();
            return;
        }

        reconnectingPanel.SetActive(true);
    }

    public void SelfReconnected()
    {
        reconnectingPanel.SetActive(false);
    }

    private void CheckIfGameIsPaused()
    {
        // In Classroom mode the socket's pause state is not checked.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            return;
        }
        
        if (Singleton<LCGameSocket>.instance.GetIsGamePaused())
        {
            OpenPauseOverlay(true);
        }
    }

    private void InitPlayersUIPosition() {
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
            return;
        }

        // Makes two passes over the same list: the first finds out whether the local user, matched
        // by AmsId, is an observer, and the second places the players.
        List<LCGameSocket.UsersInRoomJson> usersInRoomJson = Singleton<LCGameSocket>.instance.GetUsersInRoomJson();
        int playerPosition = 0;
        int ownerPosition = 0;
        int readyIndex = 0;
        bool isObserver = false;
        bool isFemaleObserver = false;

        foreach (var userJson in usersInRoomJson) {
            if (userJson.amsID == Singleton<AccountManager>.instance.AmsId && userJson.role.Contains("observer")) {
                if (userJson.gender.Contains("F")) {
                    isFemaleObserver = true;
                }
                
                isObserver = true;
                break;
            }
        }
        
        if (isFemaleObserver) {
            observerMenu.SetOwnImageAsFemaleObserver();
        }

        // An observer gets no player bars and no avatar on the pause menu; only the female
        // observer image may have been set.
        if (isObserver) {
            return;
        }
        
        // Seats count only non-observers, in list order. For example, the list [A, B observer, C
        // self, D] gives A seat 0, C seat 1 and D seat 2, while A and D take otherPlayers children
        // 0 and 1 through readyIndex, which counts only other players.
        foreach (var userJson in usersInRoomJson) {
            if (userJson.role.Contains("observer")) {
                continue;
            }
            
            if (Singleton<AccountManager>.instance.AmsId == userJson.amsID) {
                int index = 0;
                // For example, a female player at seat 1 gets playerColor[5], and a non-female
                // player gets playerColor[1].
                index = userJson.gender.Contains("F") ? playerPosition + 4 : playerPosition;
                ownPlayerAvatar.sprite = playerColor[index];
                ownReadyCase.sprite = readyColor[playerPosition];
                ownerPosition = playerPosition;
                usernameText.text = userJson.name;
            } else {
                Sprite playerReadyFrame = readyColor[playerPosition];
                int idx = userJson.gender.Contains("F") ? playerPosition + 4 : playerPosition;
                Sprite playerColorFrame = playerColor[idx];

                GameObject otherPlayerPrefab = otherPlayers.GetChild(readyIndex).gameObject;
                
                InGamePlayerStatus inGamePlayerStatus = otherPlayerPrefab.GetComponent<InGamePlayerStatus>();
                inGamePlayerStatus.SetPlayerValues(false, userJson.name, playerReadyFrame, playerColorFrame, userJson.amsID);
                // The online field is compared as a string, so any value that does not contain
                // "true" shows the player as disconnected.
                if (!userJson.online.Contains("true")) {
                    // Display as if it is disconnected
                    inGamePlayerStatus.SetDisconnect();
                }
                
                otherPlayerPrefab.SetActive(true);
                readyIndex++;
            }

            playerPosition++;
        }

        // ownerPosition stays 0 if the local user is not found among the non-observers.
        pauseMenu.SetOwnUserImage(ownPlayerAvatar.sprite, ownerPosition);
    }
    
    public void InitMultiplayerUI()
    {
        if (GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ACG)
        {
            mainPanel.sprite = collaborationPanel;
            // This mask size goes with the collaboration panel sprite.
            mainPanelMask.sizeDelta = new Vector2(590, 1460);
        }
    }

    public void SetResultPanelDetails()
    {
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
            return;
        }
        
        LCGameSocket.RoomDetailsJson roomDetailsJson = Singleton<LCGameSocket>.instance.GetRoomDetailsJson();
        // A room number of 0 leaves the team label empty; room 3 shows the translated "TEAM" word,
        // a space, then 3.
        if (roomDetailsJson.roomNum != 0) {
            collaborationTeamNumber.text = Singleton<LanguageManager>.instance.GetWord("TEAM", null, false) + " " +
                                           roomDetailsJson.roomNum.ToString();
        } else {
            collaborationTeamNumber.text = "";
        }
        
        // Names fill resultPlayerNames in list order, skipping observers, and each label's parent
        // is switched on, so only the filled slots appear.
        int index = 0;
        foreach (var player in roomDetailsJson.playerList) {
            if (player.role.Contains("observer")) {
                continue;
            }

            resultPlayerNames[index].text = player.name;
            resultPlayerNames[index].transform.parent.gameObject.SetActive(true);
            index++;
        }
    }

    public void AdjustBaseForMultiplayer() {
        // A count other than 2 or 4 leaves the base layout as it is.
        int noOfPlayers = 1;
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
            noOfPlayers = GameDataCtx.numberOfPlayers;
        } else {
            noOfPlayers = Singleton<LCGameSocket>.instance.GetSavedUserJsonList().Count;
        }
        
        if(noOfPlayers == 2)
        {
            Vector3 tempVector = allBaseObjects.transform.localPosition;
            // With two players, only the container's z is set, to -1; x and y are kept.
            allBaseObjects.transform.localPosition = new Vector3(tempVector.x, tempVector.y, -1.0f);
            levelOneBase.transform.localPosition = twoPlayerbasePosition;
            levelTwoBase.transform.localPosition = twoPlayerbasePosition;
        }
        else if(noOfPlayers == 4)
        {
            levelOneBase.transform.localPosition = fourPlayerbasePosition;
            levelTwoBase.transform.localPosition = fourPlayerbasePosition;
            // With four players, the crystals of both levels are hidden as well as the bases being
            // moved.
            levelOneCrystal.SetActive(false);
            levelTwoCrystal.SetActive(false);
        }
    }

    public void UpdateUsersOnlineStatus(int[] userIds)
    {
        pauseMenu.UpdateUsersOnlineStatus(userIds);
        observerMenu.UpdateUsersOnlineStatus(userIds);
    }

    public void EndGameButton()
    {
        EndGame();
    }

    public void EndGame()
    {
        // Set to true on every path before any scene is loaded.
        GameDataCtx.isSinglePlayer = true;

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter)
        {
            // Intranet login always returns to LearningCenterLevel, whatever program type is
            // selected.
            if (Singleton<AccountManager>.Instance.IsUseIntranetLogin)
            {
                Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LearningCenterLevel);
                return;
            }

            switch (Singleton<AccountManager>.Instance.LCSelectedProgramType)
            {
                case LCEnum.ProgramType.FullVersion:
                case LCEnum.ProgramType.Explorer:
                case LCEnum.ProgramType.HourOfCode:
                case LCEnum.ProgramType.CodingParty:
                    Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LearningCenterLevel);
                    break;
                case LCEnum.ProgramType.LearningKit:
                    Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LearningKit);
                    break;
                // A program type not listed above goes to VerifyAppData.
                default:
                    Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.VerifyAppData);
                    break;
            }
            return;
        }

        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)//For Classroom mode
        {
            Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.Classroom);
        }
        else
        {
            Singleton<GameUtil>.Instance.LoadScene(SceneMapping.Scene.LevelMap);
        }
    }

    public bool CheckIsBlockedDraging() // Check if dragging is blocked
    {
        // True while the reconnecting panel is visible or either menu reports itself open.
        return reconnectingPanel.activeSelf || GetIsPauseOverlayOpen() || GetIsObserverOpen();
    }

    public void OnClickReplayGame() //ACG only
    {
        ReplayGame();
    }

    /// <summary>
    /// Reloads the game scene in ACG mode.
    /// </summary>
    private void ReplayGame() => GameManager.LoadGameScene(GameDataCtx.InGameGameMode.ACG);
}
