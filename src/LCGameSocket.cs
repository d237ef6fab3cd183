using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Transports;
using Dallatix.Core;
using Dallatix.UI.AlertPopup;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using static GameDataCtx;

/// <summary>
/// Singleton that owns one Socket.IO manager for the whole app; every listener below runs on the
/// socket's callbacks and reads scene objects found after each scene load, so those references can
/// be null until the matching scene has loaded.
/// </summary>
public class LCGameSocket : Singleton<LCGameSocket>
{
    /// <summary>
    /// Null means no connection exists yet; IsManagerOpen and OnEnable both rebuild it on demand,
    /// and DisconnectRoom or CloseSocket set it back to null so the next call builds a fresh one.
    /// </summary>
    private SocketManager Manager;
    /// <summary>
    /// Set once the "connection" event has been sent for the current manager, so Update does not
    /// emit it again every frame.
    /// </summary>
    public bool isRegistered;

    public static System.Action<List<CollaborativeClassroomStudentDetails>> CollabClassroomStudentSelectedEvent;

    private TeacherInvitation teacherInvitation;
    private SingleModeCodingGameManager singleModeCodingGameManager;
    private CollaborationCodingGameManager collaborationCodingGameManager;
    private LCMultiplayerManager multiplayerManager;

    //classroom
    public ClassroomModeCommonUIObjectManager classroomCommonUIMang;

    //variables and lists to store user data
    private List<UserJSON> savedUserJsonList = new List<UserJSON>();

    //variables to store how many users were checked inside the room
    private List<PlayerReadyStatus> allPlayerReadyStatus = new List<PlayerReadyStatus>();

    //local variables
    private int totalUserInRoom = 0, questionId = 0;

    //variables to store the room questions
    private AskToJoinRoom roomDetails;
    /// <summary>
    /// Holds the last start_game payload until the game scene reads it; cleared on leave, kick, end
    /// game and a not-in-game status, and SaveGameDetailsAndGoIntoGame refuses to continue while it
    /// is null.
    /// </summary>
    private RoomDetailsJson savedStartGameJson;

    //reconnection boolean
    private bool isWaitingForAnimation = false;

    //game pauased socket called
    private bool isGamePaused = false;

    //player ready status
    private UserReadyList userReadyList = new UserReadyList();
    private OnlinePlayerList onlinePlayerList = new OnlinePlayerList();

    //simulate json object
    private JSONObject simulateUserJsonObject;

    //popup shown when the connection to the teacher app is lost
    private AlertPopupViewControllerBase collabClassroomDisconnectPopup;

    /// <summary>
    /// Unsubscribes the scene-loaded handler added in OnEnable so a disabled singleton does not
    /// keep refreshing its scene references.
    /// </summary>
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

    //when the level is loaded it resets the data and refind all the required data
    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        // References found here belong to the scene just loaded; listeners that use them assume
        // the matching scene is active, which is why most of them first check the current scene.
        SceneMapping.Scene currentScene = GameUtil.ConvertToSceneMappingScene(scene);
        // Classroom mode only needs the classroom UI manager; the multiplayer, single and
        // collaboration managers and the teacher invitation are looked up only outside classroom
        // mode.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            if (currentScene == SceneMapping.Scene.Classroom)
            {
                classroomCommonUIMang = FindObjectOfType<ClassroomModeCommonUIObjectManager>();
            }
        }
        else
        {
            if (SceneMapping.CheckIsGameScene(currentScene))
            {
                multiplayerManager = FindObjectOfType<LCMultiplayerManager>();
            }

            if (currentScene == SceneMapping.Scene.ARGameMode_Single_ARKit ||
                currentScene == SceneMapping.Scene.ARGameMode_Single_Vuforia)
            {
                singleModeCodingGameManager = FindObjectOfType<SingleModeCodingGameManager>();
            }
            else if (currentScene == SceneMapping.Scene.ARGameMode_Collaboration)
            {
                collaborationCodingGameManager = FindObjectOfType<CollaborationCodingGameManager>();
            }

            // Looked up on every non-classroom scene load, so it is null in scenes without a
            // TeacherInvitation, the game scenes among them; listeners that touch it assume one is
            // present, and those that also run in a game scene leave it alone there.
            teacherInvitation = FindObjectOfType<TeacherInvitation>();
        }
    }

    //start the update process
    public void StartSocketAndLogin()
    {
        print("StartSocketAndLogin");
        // The login is sent from a coroutine because the socket opens asynchronously and LoginUser
        // must not run before it is open.
        StartCoroutine(CheckSocketOpenAndLogin());
    }

    //this will run until it connect to manager socket
    IEnumerator CheckSocketOpenAndLogin()
    {
        // Polls every half second with no timeout; if the server never opens the socket this
        // coroutine keeps waiting and login never happens.
        while (!IsManagerOpen())
        {
            yield return new WaitForSeconds(.5f);
        }
        print("Socket is opened. Start socket login.");
        LoginUser();
    }

    //check if the manager is open
    public bool IsManagerOpen()
    {
        // Creates the manager lazily so calling this check alone is enough to start a connection.
        if (Manager == null)
        {
            InitManagerSocket();
        }

        return Manager.Socket.IsOpen;
    }

    void Update()
    {
        // Registration is done here rather than right after Open because the socket becomes open
        // only some frames later.
        if (Manager != null && Manager.Socket.IsOpen && !isRegistered)
        {
            RegisterSocket();
            // Reset whenever a new manager is built, so "connection" is emitted once for each new
            // socket.
            isRegistered = true;
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        // Subscribing before opening the socket means scene references are refreshed on every
        // later load, including loads started by socket events.
        InitManagerSocket();
    }

    #region manager socket

    //initialize the manager socket
    public void InitManagerSocket()
    {
        // Uses the URL and transport from the game configuration.
        InitManagerSocket(GameConfig.SocketURL, GameConfig.SocketTransportType);
    }

    public void InitManagerSocket(string socketUrl, GameConfigEnum.SocketTransportType socketTransportType)
    {
        print($"Switch socketUrl to: {socketUrl} SocketTransportType: {socketTransportType}");
        // Only the first call builds a manager; a different URL or transport has no effect until
        // the current manager is set back to null.
        if (Manager != null) { return; }

        SocketOptions socketOptions = new SocketOptions();
        // AutoConnect is off so every listener is attached before Open is called at the end, and
        // no early event is missed.
        socketOptions.AutoConnect = false;

        // Any transport value other than Polling or WebSocket leaves the library default in place.
        if (socketTransportType == GameConfigEnum.SocketTransportType.Polling)
        {
            socketOptions.ConnectWith = TransportTypes.Polling;
        }
        else if (socketTransportType == GameConfigEnum.SocketTransportType.WebSocket)
        {
            socketOptions.ConnectWith = TransportTypes.WebSocket;
        }

        //manager with initial socket path with url
        Manager = new SocketManager(new System.Uri(socketUrl), socketOptions);
        isRegistered = false;

        //all listener
        Manager.Socket.On("login_callback", SaveUserIdListener);
        // Event names here must match the server exactly; an unmatched name is silently never
        // received.
        Manager.Socket.On("room_full", RoomFullListener);
        Manager.Socket.On("users_in_room", SyncUsersToClient);
        Manager.Socket.On("new_user_arrived", AddNewUserThatEntered);
        Manager.Socket.On("user_left_room", UserLeaveRoomListener);
        Manager.Socket.On("update_host", UpdateHostInRoomListener);
        Manager.Socket.On("start_game", StartGameListener);
        Manager.Socket.On("user_ready", UpdateUserReadyStatus);
        Manager.Socket.On("simulation_start", SimulationStartListener);
        Manager.Socket.On("end_game", EndGameListener);
        Manager.Socket.On("ask_for_join_room", AskForJoinRoomListener);
        Manager.Socket.On("reconnect", ReconnectListener);
        Manager.Socket.On("list_online_players", ListOnlinePlayersListener);
        Manager.Socket.On("check_reconnect_status", CheckReconnectListener);
        Manager.Socket.On("user_reconnect_to_game", UserReconnectedToGameListener);
        // "reconnect" and "disconnect" are the socket's own connection events, so login, room
        // rejoin and the disconnect popup depend on them rather than on a server message.
        Manager.Socket.On("disconnect", DisconnectListener);
        Manager.Socket.On("pause_room", PauseRoomListener);
        Manager.Socket.On("unpause_room", UnPauseRoomListener);
        Manager.Socket.On("kick_out", KickUserListener);
        Manager.Socket.On("game_status", GetGameStatusListener);
        Manager.Socket.On("in_game_status", CheckInGameStatusListener);
        Manager.Socket.On("list_selected_students", CollabClassroomStudentSelectListener);
        Manager.Socket.On("classroom_stopped", CollabClassroomStoppedListener);

        // QR and login success events are used only by classroom mode; their listeners return
        // early in other modes.
        Manager.Socket.On("qrcode", SetClassroomQRCodeListener);
        Manager.Socket.On("loginSuccess", ClassroomLoginListener);

        // Must stay last so no event arrives before its handler is registered.
        Manager.Open();
    }

    #endregion manager socket

    #region register & login

    //intial method to register the user in manager socket
    public void RegisterSocket()
    {
        // Called from Update once the socket is open.
        Manager.Socket.Emit("connection");
    }

    //login into with the saved token in the acount manager
    public void LoginUser()
    {
        string deviceName = SystemInfo.deviceName;
        // The token comes from the account manager, so it must already hold a valid token; the
        // device name and OS string are sent with it.
        Manager.Socket.Emit("login", AccountManager.instance.Token, deviceName, GameManager.GetOSAndVersionString());
    }

    public void LogoutUser()
    {
        Manager.Socket.Emit("logout", AccountManager.instance.Token);
    }

    public void GetGroupStatus()
    {
        Manager.Socket.Emit("get_group_status");
    }

    public void EnterRoom()
    {
        print("room Id ::" + AccountManager.instance.RoomId);
        // The room id is compared with the literal text "null", which marks that no room is set;
        // an actual null reference here would throw.
        if (AccountManager.instance.RoomId.Equals("null"))
        {
            return;
        }
        Manager.Socket.Emit("join_room", AccountManager.instance.RoomId);
    }

    public void ReconnectToSocket()
    {
        Manager.Socket.Emit("user_reconnect_to_socket", AccountManager.instance.Token, AccountManager.instance.RoomId);
    }

    public void UpdateWebPortalQuestion(string groupUniqueId)
    {
        Manager.Socket.Emit("web_portal_update_question", AccountManager.instance.Token, groupUniqueId);
    }

    public void ReconnectToGame()
    {
        // Same "null" text check as EnterRoom, so a rejoin is not sent without a room.
        if (AccountManager.instance.RoomId.Equals("null"))
        {
            return;
        }
        Manager.Socket.Emit("user_reconnect_to_game", AccountManager.instance.RoomId);
    }

    #endregion register & login

    #region game

    //LEAVE ROOM METHOD CALLED BY BUTTON ============================
    public void LeaveRoom()
    {
        // The local player list and saved start payload are cleared before the leave is sent, so
        // local state is empty even if the server never answers.
        savedUserJsonList.Clear();
        ResetSavedGameJson();
        Manager.Socket.Emit("leave_room", AccountManager.instance.RoomId);
    }

    public void StartGame()
    {
        Manager.Socket.Emit("start_game", AccountManager.instance.ChosenLevelKey);
    }

    public void SendCommandsToServer(string token, int questionId, int starsCollected, int collectablesCollected, float timeSpent, string answerJson)
    {
        // This overload sends the token, scores and room id; the shorter one below sends only the
        // question, time and answer, so the server must accept both argument shapes for
        // "submit_cmd".
        Manager.Socket.Emit("submit_cmd", token, questionId, starsCollected, collectablesCollected, timeSpent, answerJson, AccountManager.instance.RoomId);
    }

    public void SendCommandToServer(int questionId, float timeSpent, string answerJson)
    {
        Manager.Socket.Emit("submit_cmd", questionId, timeSpent, answerJson);
    }

    public void CompleteSimulationSuccess()
    {
        Manager.Socket.Emit("mission_complete");
    }

    public void CompleteSimulationFail()
    {
        Manager.Socket.Emit("mission_fail");
    }

    public void ArrangeMoves()
    {
        Manager.Socket.Emit("cancel_cmd", AccountManager.instance.ChosenStageId);
    }

    #endregion game

    #region disconnection

    /// <summary>
    /// use to completely disconnect from the socket
    /// </summary>
    public void DisconnectRoom()
    {
        // Setting Manager to null after Disconnect lets IsManagerOpen or InitManagerSocket build a
        // new manager later.
        Manager.Socket.Disconnect();
        Manager = null;
    }

    /// <summary>
    /// close the socket from the web socket
    /// </summary>
    public void CloseSocket()
    {
        // Safe to call more than once; a second call finds Manager null and does nothing.
        if (Manager != null)
        {
            Manager.Close();
            Manager = null;
        }
    }

    #endregion disconnection

    /// <summary>
    /// Copies the saved start payload into the account manager and loads the collaboration scene;
    /// the scene reads these values when it starts.
    /// </summary>
    public void SaveGameDetailsAndGoIntoGame()
    {
        if (savedStartGameJson == null)
        {
            print("saved start game is null, cannot continue");
            return;
        }

        AccountManager.instance.RoomId = savedStartGameJson.roomID;
        AccountManager.instance.ChosenStageId = savedStartGameJson.questionID;
        AccountManager.instance.CollaborationMissionNum = savedStartGameJson.missionNum;
        // Marks the player as in a game, so later disconnect and reconnect events take the in-game
        // paths.
        AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.ReconnectingGame;

        //reset the automation
        GameDataCtx.isDeveloperMode = false;
        GameDataCtx.isShowTutorial = false;

        // Player count decides the level key: 1 entry means single player, 2 or 3 entries use key
        // 1, 4 or more use key 2. For example 3 entries gives key 1 and 5 entries gives key 2.
        bool isThreePlayers = true;
        if (savedStartGameJson.playerList.Count > 1)
        {
            GameDataCtx.isSinglePlayer = false;
            if (savedStartGameJson.playerList.Count >= 4)
                isThreePlayers = false;
        }
        else
        {
            GameDataCtx.isSinglePlayer = true;
        }

        AccountManager.instance.ChosenLevelKey = isThreePlayers ? 1 : 2;

        print("SceneManager.GetActiveScene().name :: " + SceneManager.GetActiveScene().name);
        GameManager.LoadGameScene(InGameGameMode.Collaboration);
    }

    public void ResetSavedGameJson()
    {
        savedStartGameJson = null;
    }

    #region listener

    //receive the game status from the socket
    public void GetGameStatusListener(Socket socket, Packet packet, params object[] args)
    {
        print("get game status listener");
        // Assumes the single mode game manager exists and has at least one command manager in use;
        // the first one's main panel answer is sent.
        string answerJson = singleModeCodingGameManager.GetAllInUseCommandManagers()[0].GetAnswerJSONString(CommandManagerDetails.PanelType.MainPanel);
        Manager.Socket.Emit("init_webgl", AccountManager.instance.ChosenStageId, answerJson);
    }

    //when connect into room, the players will come into the scene and socket reconnect
    public void ReconnectListener(Socket socket, Packet packet, params object[] args)
    {
        print("reconnect");

        //only applicable if intranet
        if (AccountManager.Instance.IsUseIntranetLogin)
        {
            // To close it in case it is still up somehow
            if (collabClassroomDisconnectPopup != null)
            {
                Destroy(collabClassroomDisconnectPopup.gameObject);
                collabClassroomDisconnectPopup = null;
            }
        }

        // Classroom mode does no automatic login or room rejoin after a reconnect.
        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom)
        {
            return;
        }

        LoginUser();

        print("room id ::: " + AccountManager.instance.RoomId);
        // A non-zero disconnected status means the player was in a room or game, so the room and
        // game are rejoined after the new login.
        if (AccountManager.instance.DisconnectedStatus != AccountManager.DisconnectedStatusType.IsOnline)
        {
            if (AccountManager.instance.RoomId.Equals("null"))
            {
                print("RoomId == null, return");
                return;
            }
            EnterRoom();

            if (GameManager.CheckIsCurrentSceneGameScene())
            {
                ReconnectToGame();

                // Needs multiplayerManager, which is found only when a game scene loads.
                multiplayerManager.SelfReconnected();
            }
        }
    }

    //when a character is disconted or logout from the game, the scene will be sent back to the map select scene
    public void DisconnectListener(Socket socket, Packet packet, params object[] args)
    {
        print("disconnect");

        //if the game is single player
        if (GameDataCtx.isSinglePlayer)
        {
            if (AccountManager.Instance.IsUseIntranetLogin)
            {
                //intranet responses
                //the reason is that during intranet login, the teacher need to disconnect the socket via abruptly stoppping the app
                //due to not possible to do that from web filter side, the teacher needs to disconnect the socket in logout event
                //this happens automatically in the intranet web server app.
                //so to detect if the web server app is forced to close, this disconnect listener is invoked when the student app within the  intranet login is forced to close.
                //this is always true in the intranet login if the teacher forced close the student app.
                collabClassroomDisconnectPopup = GameManager.PopupGeneralNetworkErrorPanel(true, false, "CONNECT_TEACHER_APP_FAIL"
                , () =>
                {
                    ExitIntranet();
                });
            }
        }
        else
        { //multiplayer mode

            //only process this if in game
            if (AccountManager.instance.DisconnectedStatus != AccountManager.DisconnectedStatusType.IsOnline)
            {
                if (GameManager.CheckIsCurrentSceneGameScene())
                {
                    multiplayerManager.SelfDisconnected();
                }
            }
        }
    }

    //called from the sockey listener, it is used to prevent the user from being disconnected from the game in between room
    public void CheckReconnectListener(Socket socket, Packet packet, params object[] args)
    {
        print("check reconnect status");
        // Ignored inside a game scene; this status is handled only from menus.
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            return;
        }

        string data = packet.ToString();
        print("return data:::" + data);

        JSONObject j = new JSONObject(data);
        print(j);
        // The packet is an array whose index 0 is the event name, so the data sits at index 1; a
        // count of 1 would make j[1] invalid, so the check relies on the server always sending
        // data.
        if (j.Count >= 1)
        {
            AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.IsOnline;
            JSONObject userData = j[1];

            roomDetails = JsonUtility.FromJson<AskToJoinRoom>(userData.ToString());

            teacherInvitation.waitingAnimationPanel.SetActive(false);

            if (roomDetails.status.Equals("WAITING") || roomDetails.status.Equals("WAITING_ROOM"))
            {
                // Index 2 of the data holds the question details, which SetRoomDetails parses
                // apart from the room itself.
                SetRoomDetails(userData[2].ToString(), userData.ToString(), true);
            }
            else if (roomDetails.status.Equals("IN_GAME"))
            {
                SetRoomDetails(userData[2].ToString(), userData.ToString(), false);
                // In a running game, the room is rejoined and the reconnect panel is shown instead
                // of the invite panel.
                EnterRoom();

                teacherInvitation.overlay.SetActive(true);
                teacherInvitation.reconnectPanel.SetActive(true);
            }
            else if (roomDetails.status.Equals("PLAYING_ANIMATION"))
            {
                isWaitingForAnimation = true;
                print("currently playing animation, wait for a while");
                // While the group animation plays, the status is asked again after 3 seconds; the
                // next answer arrives back in this listener.
                Invoke("GetGroupStatus", 3);

                teacherInvitation.overlay.SetActive(true);
                teacherInvitation.waitingAnimationPanel.SetActive(true);
            }
            else if (roomDetails.status.Equals("ROUND_ENDED"))
            {
                // The round end panel is shown only if this client was waiting on the animation,
                // so a plain ROUND_ENDED answer shows nothing.
                if (isWaitingForAnimation)
                {
                    print("round ended");
                    teacherInvitation.overlay.SetActive(true);
                    teacherInvitation.roundEndPanel.SetActive(true);
                }
                isWaitingForAnimation = false;
            }
        }
    }

    //call this method to setup the userId after login
    public void SaveUserIdListener(Socket socket, Packet packet, params object[] args)
    {
        // The first argument is the user id as text; a non-numeric value makes int.Parse throw.
        string userIdString = args[0].ToString();
        print("int.Parse(userIdString) :: " + int.Parse(userIdString));
        AccountManager.instance.UserId = int.Parse(userIdString);
    }

    //return if the assigned room is full from the socket
    public void RoomFullListener(Socket socket, Packet packet, params object[] args)
    {
        print(args[0].ToString());
    }

    //max three users will connect to the corresponding room
    public void SyncUsersToClient(Socket socket, Packet packet, params object[] args)
    {
        print("sync all users in the list");
        JSONObject j = new JSONObject(packet.ToString());

        //if there is an other data is received from the socket
        if (j.Count >= 1)
        {
            JSONObject userData = j[1];

            print("userdata::" + userData);
            savedUserJsonList.Clear(); //clear the previous data

            JoinRoomJSON roomData = JsonUtility.FromJson<JoinRoomJSON>(userData.ToString());
            totalUserInRoom = roomData.total;
            questionId = roomData.question_id;

            // Exactly 2 users give level key 1; every other total, including 1 or 3, gives key 2.
            if (totalUserInRoom == 2)
            {
                AccountManager.instance.ChosenLevelKey = 1;
            }
            else
            {
                AccountManager.instance.ChosenLevelKey = 2;
            }
            AccountManager.instance.ChosenStageId = questionId;
            // The stage id and stage number are both set from the same question id.
            AccountManager.instance.ChosenStageNum = questionId;

            //save the users for each user in the list
            for (int i = 0; i < roomData.userList.Count; i++)
            {
                UserJSON user = roomData.userList[i];
                print(user.id + "   " + user.name + "    " + user.isHost.ToString());

                //set the player number
                if (user.name.Contains(AccountManager.instance.DisplayName))
                {
                    AccountManager.instance.PlayerNumber = user.playerNum;
                }

                //save the data
                savedUserJsonList.Add(new UserJSON(user.id, user.name, user.isHost, user.playerNum));
            }

            //check the count
            print("saved user list count:::" + savedUserJsonList.Count);

            // The waiting room's slots are on the menus; a game scene rejoining the room after a
            // reconnect only keeps the saved list.
            if (!GameManager.CheckIsCurrentSceneGameScene())
            {
                teacherInvitation.SetUsersInRoom();
            }
        }
    }

    /// <summary>
    /// a new user entered into the game
    /// new user instance is created on the scene by the Network script(networkGO prefab)
    /// the new user prefab will be monitored on update method of each scene
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="packet"></param>
    /// <param name="args"></param>
    public void AddNewUserThatEntered(Socket socket, Packet packet, params object[] args)
    {
        print("a new user arrive");
        JSONObject j = new JSONObject(packet.ToString());

        if (j.Count >= 1)
        {
            // The new user is appended without a duplicate check, so a repeated arrival event adds
            // the same user twice.
            UserJSON user = JsonUtility.FromJson<UserJSON>(j[1].ToString());
            print(user.id + "   " + user.name + "    " + user.isHost.ToString());

            //save the data
            savedUserJsonList.Add(new UserJSON(user.id, user.name, user.isHost, user.playerNum));

            //check the count
            print("saved user list count:::" + savedUserJsonList.Count);
        }
    }

    //a user just left the room
    public void UserLeaveRoomListener(Socket socket, Packet packet, params object[] args)
    {
        print("a user just left the room");

        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            JSONObject j = new JSONObject(packet.ToString());
            string userData = j[1].ToString();

            print("username::" + userData);
        }

        var currentScene = GameUtil.GetCurrentSceneMappingScene();
        // The user list is kept only on the map screens; elsewhere a departure leaves the saved
        // list unchanged.
        if (currentScene == SceneMapping.Scene.LevelMap || currentScene == SceneMapping.Scene.StageMap)
        {
            //find out which user has left from the list
            JSONObject j = new JSONObject(packet.ToString());
            print("userdata::" + j);

            if (j.Count >= 1)
            {
                JSONObject arrOfArr = j[1];
                print("userData.ToString() :: " + arrOfArr.ToString());
                // The text form of the departure data is compared, so it may include JSON quotes;
                // Contains still matches a stored name inside it.
                string userName = arrOfArr.ToString();

                //remove the user from the list one by one
                int removeUserIndex = -1;

                for (int i = 0; i < savedUserJsonList.Count; i++)
                {
                    print("test name :::" + userName + "             saveruser :::" + savedUserJsonList[i].name);
                    // Keeps the last matching index, so with overlapping names only one entry, the
                    // last, is removed.
                    if (userName.Contains(savedUserJsonList[i].name))
                    {
                        removeUserIndex = i;
                    }
                }

                if (removeUserIndex > -1)
                {
                    savedUserJsonList.RemoveAt(removeUserIndex);
                }

                print("user count:::" + savedUserJsonList.Count);
                teacherInvitation.SetUsersInRoom();
            }
        }
    }

    //when the player is reconnected into the game, delete the UI that indicates the user not connecteds
    public void UserReconnectedToGameListener(Socket socket, Packet packet, params object[] args)
    {
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            JSONObject j = new JSONObject(packet.ToString());
            string userData = j[1].ToString();
            print("username::" + userData);
        }
    }

    public void UpdateHostInRoomListener(Socket socket, Packet packet, params object[] args)
    {
        print("update room host");
        JSONObject j = new JSONObject(packet.ToString());

        if (j.Count >= 1)
        {
            UserJSON hostData = JsonUtility.FromJson<UserJSON>(j[1].ToString());

            // The new host is marked, but earlier hosts keep their flag, so more than one entry
            // can be host.
            int hostUserId = hostData.id;

            for (int i = 0; i < savedUserJsonList.Count; i++)
            {
                print("savedUserJsonList[i].id ::: " + savedUserJsonList[i].id + "    testid:::" + hostUserId);

                if (savedUserJsonList[i].id == hostUserId)
                {
                    savedUserJsonList[i].isHost = true;
                }
            }
        }
    }

    public void StartGameListener(Socket socket, Packet packet, params object[] args)
    {
        string data = packet.ToString();
        print("return data ::" + data);

        JSONObject j = new JSONObject(data);

        if (j.Count >= 1)
        {
            JSONObject userData = j[1];
            print(userData);

            RoomDetailsJson startGameJson = JsonUtility.FromJson<RoomDetailsJson>(userData.ToString());

            //if already in game scene, do nothing, we might already sent it from another socket
            if (GameManager.CheckIsCurrentSceneGameScene())
            {
                print("AccountManager.instance.ChosenStageId :: " + AccountManager.instance.ChosenStageId + "       startGameJson.questionID :: " + startGameJson.questionID);
                // A start for the question already being played is ignored, so a repeated start
                // does not reload the scene; a different question reloads.
                if (AccountManager.instance.ChosenStageId == startGameJson.questionID)
                {
                    return;
                }
            }

            savedStartGameJson = startGameJson;
            SaveGameDetailsAndGoIntoGame();
        }
    }

    //triggered when any player updates ready status, and will be ready to start the game
    public void UpdateUserReadyStatus(Socket socket, Packet packet, params object[] args)
    {
        string data = packet.ToString();
        print("return data ::" + data);

        JSONObject j = new JSONObject(data);

        if (j.Count >= 1)
        {
            JSONObject userData = j[1];
            // Replaces the whole ready list each time; the game manager reads it through
            // GetUserReadyList.
            userReadyList = JsonUtility.FromJson<UserReadyList>(userData.ToString());

            if (GameManager.CheckIsCurrentSceneGameScene())
            {
                if (collaborationCodingGameManager != null)
                {
                    collaborationCodingGameManager.SetPlayerReadyStatus();
                }
                else
                {
                    print("CollaborationCodingGameManager == null, cannot SetPlayerReadyStatus");
                }
            }
        }
    }

    public void ListOnlinePlayersListener(Socket socket, Packet packet, params object[] args)
    {
        string data = packet.ToString();
        print("list online players return data ::" + data);

        JSONObject j = new JSONObject(data);

        if (j.Count >= 1)
        {
            JSONObject userData = j[1];
            // Replaces the whole online list; the game manager reads it through GetUserOnlineList.
            onlinePlayerList = JsonUtility.FromJson<OnlinePlayerList>(userData.ToString());

            if (GameManager.CheckIsCurrentSceneGameScene())
            {
                if (collaborationCodingGameManager != null)
                {
                    collaborationCodingGameManager.SetPlayerConnectionStatus();
                }
                else
                {
                    print("CollaborationCodingGameManager == null, cannot SetPlayerConnectionStatus");
                }
            }
        }
    }

    //the scene will be paused
    public void PauseRoomListener(Socket socket, Packet packet, params object[] args)
    {
        print("pause was run by teacher");
        // The flag is set even outside a game scene, so a scene loaded later can read it through
        // GetIsGamePaused.
        isGamePaused = true;
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            multiplayerManager.OpenPauseOverlay(true);
        }
    }

    //the scene will be back to normal
    public void UnPauseRoomListener(Socket socket, Packet packet, params object[] args)
    {
        print("unpause was run by teacher");
        isGamePaused = false;
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            multiplayerManager.OpenPauseOverlay(false);
        }
    }

    //the user is kicked out and the game ends
    public void KickUserListener(Socket socket, Packet packet, params object[] args)
    {
        print("kick user");
        ResetSavedGameJson();
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            multiplayerManager.EndGame();
        }
    }

    //event triggered after submitting commands by teacher
    public void SimulationStartListener(Socket socket, Packet packet, params object[] args)
    {
        print("ready to simulate all players");
        string data = packet.ToString();
        print("return data:::" + data);

        JSONObject j = new JSONObject(data);

        if (j.Count >= 1)
        {
            JSONObject userData = j[1];
            print("userdata:::" + userData);
            // Kept so a collaboration scene can fetch it later with GetSimulateAllUserJson even if
            // it was not active when the event came.
            simulateUserJsonObject = userData;

            if (GameUtil.GetCurrentSceneMappingScene() == SceneMapping.Scene.ARGameMode_Collaboration)
            {
                if (collaborationCodingGameManager != null)
                {
                    collaborationCodingGameManager.StartCollaborationSimulation(userData);
                }
                else
                {
                    print("CollaborationCodingGameManager == null, cannot StartCollaborationSimulation");
                }
            }
        }
    }

    //the scene is back to normal in which socket send back to the player is mission completed or not
    public void EndGameListener(Socket socket, Packet packet, params object[] args)
    {
        print("end game now go back to main menu");
        // Clears the in-game status first so later disconnects are not treated as drops from a
        // game.
        AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.IsOnline;
        ResetSavedGameJson();
        if (GameManager.CheckIsCurrentSceneGameScene())
        {
            multiplayerManager.EndGame();
        }
    }

    /// <summary>
    /// sometimes the player does not leave the room, but still got disconnected.
    /// this listener is mainly use if the player send the answers into the game but still received this command
    /// </summary>
    /// <param name="socket"></param>
    /// <param name="packet"></param>
    /// <param name="args"></param>
    public void CheckInGameStatusListener(Socket socket, Packet packet, params object[] args)
    {
        print("CheckInGameStatusListener");
        //return true if still in game
        bool isInGame = (bool)args[0];

        if (!isInGame)
        {
            if (GameManager.CheckIsCurrentSceneGameScene())
            {
                // Only multiplayer games are ended; single player ignores a not-in-game status.
                if (!GameDataCtx.isSinglePlayer)
                {
                    ResetSavedGameJson();
                    multiplayerManager.EndGame();
                }
            }
        }
    }

    public void AskForJoinRoomListener(Socket socket, Packet packet, params object[] args)
    {
        string data = packet.ToString();
        print("return data:::" + data);

        JSONObject j = new JSONObject(data);
        print(j);

        if (j.Count >= 1)
        {
            AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.IsOnline;
            JSONObject userData = j[1];

            //save the json name into the application persistent path
            File.WriteAllText(Application.persistentDataPath + "/roomData.txt", userData.ToString());
            SetRoomDetails(userData[2].ToString(), userData.ToString(), true);
        }
    }

    public void SetClassroomQRCodeListener(Socket socket, Packet packet, params object[] args)
    {
        if (GameConfig.GameMode != GameConfigEnum.GameMode.Classroom || GameUtil.GetCurrentSceneMappingScene() != SceneMapping.Scene.Classroom)
        {
            return;
        }

        // Finds the classroom UI again if the reference was lost since the scene loaded.
        if (!classroomCommonUIMang)
        {
            classroomCommonUIMang = FindObjectOfType<ClassroomModeCommonUIObjectManager>();
        }

        classroomCommonUIMang.loginPanelCtrl.ShowQRCodeImageByBase64Data(args[0].ToString());
    }

    public void ClassroomLoginListener(Socket socket, Packet packet, params object[] args)
    {
        if (GameConfig.GameMode != GameConfigEnum.GameMode.Classroom)
        {
            return;
        }

        SimpleJSON.JSONNode classroomLoginJsonNode = SimpleJSON.JSON.Parse(args[0].ToString());
        // Assumes classroomCommonUIMang is already set; unlike the QR listener it does not look it
        // up again.
        classroomCommonUIMang.loginPanelCtrl.OnLoginSuccessEventReceived(classroomLoginJsonNode["userToken"].Value, classroomLoginJsonNode["userDisplayName"].Value);
    }

    private void CollabClassroomStudentSelectListener(Socket socket, Packet packet, params object[] args)
    {
        // Index 1 of the packet array is the data object, which holds the student list.
        SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(packet.ToString())[1];
        print("Login Socket: " + jsonNode.ToString());

        var studentLoggedInList = new List<CollaborativeClassroomStudentDetails>();
        foreach (var studentJsonNode in jsonNode["studentList"].AsArray)
        {
            var details = GameUtil.GetClassFromJSONString<CollaborativeClassroomStudentDetails>(studentJsonNode.ToString());
            studentLoggedInList.Add(details);
        }

        // Subscribers get the full list each time; nothing happens if there are none.
        CollabClassroomStudentSelectedEvent?.Invoke(studentLoggedInList);
    }

    private void CollabClassroomStoppedListener(Socket socket, Packet packet, params object[] args)
    {
        print("Collab Classroom Stopped");
        //clean up
        if (!AccountManager.Instance.IsUseIntranetLogin)
        {
            //in case of not intranet login, there is no popup since we expect the student to be in the screen at all times.
            return;
        }

        //forcer
        ExitIntranet();
    }

    public void SetRoomDetails(string questionDetailData, string json, bool showPanel)
    {
        QuestionDetails questionDetails = JsonUtility.FromJson<QuestionDetails>(questionDetailData);

        roomDetails = JsonUtility.FromJson<AskToJoinRoom>(json);
        roomDetails.questionDetails = questionDetails;
        // A missing group id is stored as an empty string, not the "null" text, so EnterRoom's
        // "null" check does not catch it.
        AccountManager.instance.RoomId = roomDetails.groupId ?? "";

        print("save room iddddd::" + AccountManager.instance.RoomId);

        teacherInvitation.SetInviteDetails(
            roomDetails.teacherDisplayName,
            roomDetails.questionDetails.mapName,
            roomDetails.questionDetails.levelName,
            roomDetails.groupId,
            int.Parse(roomDetails.questionDetails.totalPlayer),
            roomDetails.questionDetails.thumbnail,
            roomDetails.mission,
            showPanel
        );
    }

    private IEnumerator DelayedReturnClassroomMenu()
    {
        yield return new WaitForSeconds(5);
        if (GameUtil.GetCurrentSceneMappingScene() != SceneMapping.Scene.Classroom)
        {
            GameUtil.Instance.LoadScene(SceneMapping.Scene.Classroom);
        }
    }

    //force logout
    private void ExitIntranet()
    {
        //show loading
        GameUtil.Instance.ShowLoadingCanvas();

        AccountManager.Instance.ForceLogout();
        AccountManager.Instance.ToggleIntranet(false);
    }

    #endregion listener

    #region getter

    public List<PlayerReadyStatus> GetAllPlayerReadyStatus() { return allPlayerReadyStatus; }

    public int GetTotalUserInRoom() { return totalUserInRoom; }

    public int GetQuestionId() { return questionId; }

    public List<UserJSON> GetSavedUserJsonList() { return savedUserJsonList; }

    public AskToJoinRoom GetRoomDetails() { return roomDetails; }

    public RoomDetailsJson GetRoomDetailsJson() { return savedStartGameJson; }


    //reconnection status
    public enum ReconnectionStatus
    {
        UNKNOWN,
        IN_GAME,
        IN_GAME_RUNNING,
        IN_GAME_WAITING,
        IN_GAME_READY,
    }

    public ReconnectionStatus GetReconnectionStatus()
    {
        // Throws if no start payload is saved or its room status is null; the comparison ignores
        // case.
        string roomStatus = Singleton<LCGameSocket>.instance.GetRoomDetailsJson().roomStatus;
        if (roomStatus.ToUpper() == ReconnectionStatus.IN_GAME.ToString().ToUpper())
            return ReconnectionStatus.IN_GAME;
        if (roomStatus.ToUpper() == ReconnectionStatus.IN_GAME_RUNNING.ToString().ToUpper())
            return ReconnectionStatus.IN_GAME_RUNNING;
        if (roomStatus.ToUpper() == ReconnectionStatus.IN_GAME_WAITING.ToString().ToUpper())
            return ReconnectionStatus.IN_GAME_WAITING;
        if (roomStatus.ToUpper() == ReconnectionStatus.IN_GAME_READY.ToString().ToUpper())
            return ReconnectionStatus.IN_GAME_READY;
        return ReconnectionStatus.UNKNOWN;
    }

    public List<UsersInRoomJson> GetUsersInRoomJson() { return savedStartGameJson.playerList; }

    public int GetUserInRoomCount()
    {
        int count = 0;

        // Counts only entries whose role contains "player", because the list also holds the
        // teacher.
        foreach (UsersInRoomJson user in savedStartGameJson.playerList)
        {
            //cannot check user.name.Contains(AccountManager.instance.DisplayName) because user includes teacher.
            if (user.role.Contains("player"))
            {
                count++;
            }
        }

        return count;
    }

    public UserReadyList GetUserReadyList() { return userReadyList; }

    public OnlinePlayerList GetUserOnlineList() { return onlinePlayerList; }

    public bool GetIsGamePaused() { return isGamePaused; }

    public JSONObject GetSimulateAllUserJson() { return simulateUserJsonObject; }

    #endregion getter

    #region json

    public class JoinRoomJSON
    {
        public int total;
        public int question_id;
        public List<UserJSON> userList;
    }

    [System.Serializable]
    public class UserJSON
    {
        public int id;
        public string name;
        public bool isHost;
        public int playerNum;

        public UserJSON(int id, string name, bool isHost, int playerNum)
        {
            this.id = id;
            this.name = name;
            this.isHost = isHost;
            this.playerNum = playerNum;
        }
    }

    [System.Serializable]
    public class UserIsSubmittedJSON
    {
        public int userId;
        public bool isSubmitted;
    }

    public class AskToJoinRoom
    {
        public string groupId;
        public string teacherDisplayName;
        public QuestionDetails questionDetails;
        public List<string> mission;
        public string status;
    }

    public class QuestionDetails
    {
        public string mapName;
        public string levelName;
        public string totalPlayer;
        public string thumbnail;
    }

    [System.Serializable]
    public class RoomDetailsJson
    {
        public string roomID;
        public RoomInfoJson roomInfo;
        public string roomStatus;
        public int roomNum;
        public List<UsersInRoomJson> playerList;
        public int questionID;
        public int missionNum;
    }

    [System.Serializable]
    public class RoomInfoJson
    {
        public string map;
        public string level;
    }

    [System.Serializable]
    public class UsersInRoomJson
    {
        public int amsID;
        public string name;
        public string gender;
        public string online;
        public string role;
    }

    public class PlayerReadyStatus
    {
        public bool playerReady;
        public string displayName;
    }

    [System.Serializable]
    public class UserReadyList
    {
        // Empty until the first user_ready, which the game scene reads at start.
        public int[] playerList = new int[0];
    }

    [System.Serializable]
    public class OnlinePlayerList
    {
        public int[] playerList;
    }

    #endregion json
}
