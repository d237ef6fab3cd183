/*
 * Runs the invitation, waiting-room, reconnect and round-end panels for a hosted room.
 * SetInviteDetails fills the texts and shows player slots, JoinRoom enters the room through
 * LCGameSocket and swaps to the waiting room, and SetUsersInRoom redraws the player list from the
 * socket's saved users. ReconnectToGame sets the shared game flags from that same list before
 * loading the game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeacherInvitation : MonoBehaviour
{
    public GameObject overlay;
    public GameObject invitePanel;
    public GameObject waitingRoom;
    public GameObject reconnectPanel;
    public GameObject reconnectingPanel;
    public GameObject waitingAnimationPanel;
    public GameObject roundEndPanel;

    public Text teacherName;
    public Text mapName;
    public Text mapNameWaitingRoom;

    public Text levelName;
    public Text levelNameWaitingRoom;

    public Text[] missionTexts;
    public Text[] waitingRoomMissionTexts;

    public Text roomId;

    public Transform waitingRoomPlayerList;

    public GameObject playersList;
    public GameObject waitingText;

    public void SetInviteDetails(string _teacherName, string _mapName, string _levelName, string _roomId, int _numberOfPlayers, string _thumbnail, System.Collections.Generic.List<string> _mission,bool isShowPanel)
    {

        this.teacherName.text = _teacherName;
        this.mapName.text = _mapName;
        this.mapNameWaitingRoom.text = _mapName;

        this.levelName.text = _levelName;
        this.levelNameWaitingRoom.text = _levelName;

        this.roomId.text = _roomId;

        invitePanel.SetActive(isShowPanel);
        overlay.SetActive(isShowPanel);


        // Activates the first _numberOfPlayers children; count starts at 1, so with 3 players the
        // fourth child stops the loop, and later slots keep their current state.
        int count = 1;
        foreach (Transform child in waitingRoomPlayerList)
        {
            if (count > _numberOfPlayers)
                break;
            else
            {
                child.gameObject.SetActive(true);
            }
            count++;
        }

        
        Debug.Log("mission::" + _mission);
        // Each mission fills the same index in both text arrays, so the list must be no longer
        // than either array.
        for (int ctr = 0; ctr < _mission.Count; ctr++)
        {
            Debug.Log("mission ctr::" + _mission[ctr]);
            missionTexts[ctr].text = _mission[ctr];
            waitingRoomMissionTexts[ctr].text = _mission[ctr];
        }
    }

    public void OpenReconnectPanel()
    {
        reconnectingPanel.SetActive(true);
    }

    public void CloseReconnectPanel()
    {
        reconnectingPanel.SetActive(false);
    }

    public void RoundEndButton()
    {
        roundEndPanel.SetActive(false);
        overlay.SetActive(false);
    }

    public void JoinRoom () {
        LCGameSocket.instance.EnterRoom();
        invitePanel.SetActive(false);
        waitingRoom.SetActive(true);

    }


    public void SetUsersInRoom () {
        int max = LCGameSocket.instance.GetTotalUserInRoom();
        // Every slot is reset and hidden first so no earlier occupant remains; then the first max
        // are shown, which needs max at most the child count.
        foreach (Transform child in playersList.transform)
        {
            PlayerInfo player = child.GetComponent<PlayerInfo>();
            player.SetInfo(0, "", false,false);
            child.gameObject.SetActive(false);
        }

        for (int i = 0; i < max; i ++) {
            playersList.transform.GetChild(i).gameObject.SetActive(true);
        }

        //set info
        List<LCGameSocket.UserJSON> userList = LCGameSocket.instance.GetSavedUserJsonList();
        // Saved users fill slots in list order, so the list must not be longer than the child
        // count.
        int ctr = 0;
        foreach (LCGameSocket.UserJSON item in userList)
        {
            PlayerInfo player = playersList.transform.GetChild(ctr).GetComponent<PlayerInfo>();
            Debug.Log("user.id :: " + item.id + "   username::" + item.name + "    ishost::" + item.isHost);
            player.SetInfo(item.id, item.name, item.isHost,true);
            ctr++;
        }
        
        // The waiting text hides only when the saved list holds as many users as the room total;
        // nothing here shows it again.
        if (max == userList.Count)
            waitingText.SetActive(false);
       
    }

    public void ReconnectToGame()
    {
        List<LCGameSocket.UserJSON> userList = LCGameSocket.instance.GetSavedUserJsonList();
        AccountManager.Instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.ReconnectingGame;

        // Two or more saved users mean multiplayer; the developer and tutorial flags below are
        // cleared so the reconnected scene starts as a normal game.
        if (userList.Count > 1)
            GameDataCtx.isSinglePlayer = false;
        else
            GameDataCtx.isSinglePlayer = true;

        GameDataCtx.isDeveloperMode = false;
        GameDataCtx.isShowTutorial = false;

        LCGameSocket.instance.ReconnectToGame();
        GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
    }
}
