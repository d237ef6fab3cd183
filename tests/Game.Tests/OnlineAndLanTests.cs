/*
 * End-to-end tests of the online team game and the LAN classroom. Each boots the app into
 * VerifyAppData and drives its components directly. Checks read both the scene objects and the
 * test server's recorded state, which UntilServer polls. The team game uses three fresh accounts:
 * the game itself logs in as one, and the other two connect as raw Socket.IO Teammate clients. The
 * teacher's actions are posts to the server's /test paths. The classroom tests announce courses
 * over UDP; they check joining, picking a student name, one button per address and expiry after 30
 * silent seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Start;
using static Game.Tests.OnlineAndLanSteps;

namespace Game.Tests
{
    /// The online team game over Socket.IO and the LAN classroom.
    public class OnlineAndLanTests
    {
        /// <summary>
        /// A two-step answer in the submit_cmd format, both steps with actionId 5. The teammate
        /// submits it for the winning run; the failing run submits an empty answer.
        /// </summary>
        const string TwoForwards = "{\"answer\":[{\"id\":0,\"order\":1,\"actionId\":5,\"count\":0,\"condition\":0,\"child\":[]}," +
            "{\"id\":1,\"order\":2,\"actionId\":5,\"count\":0,\"condition\":0,\"child\":[]}]}";

        [Fact]
        public void TheTeamGameGoesFromTheInvitationThroughAFailedAndAWonRunWithTheRosterFollowingDropsAndReconnects()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var amy = Register("amy");
            var ben = Register("ben");
            var obs = Register("obs");
            LogIn(amy);
            // ben and obs connect as plain socket clients, logged in with the tokens their
            // registration returned.
            var mate = new Teammate(ben["userToken"].Value);
            var observer = new Teammate(obs["userToken"].Value);
            Commands.Find("programBtn_HOC").GetComponent<ProgramButtonController>().OnBtnClick();
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel"), "level screen");

            // The teacher's invitation; an observer and both players join the room, then the teacher starts the game.
            var group = "g" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // All three user ids are invited, obs also as an observer; totalPlayer is 2, so only
            // amy and ben play.
            Post("/test/room/invite", "{\"groupId\":\"" + group + "\",\"teacherDisplayName\":\"Ms Li\",\"questionId\":2001,\"questionDetails\":" +
                "{\"mapName\":\"Moon Base\",\"levelName\":\"Level 1\",\"totalPlayer\":\"2\",\"thumbnail\":\"\"},\"mission\":[\"Reach the goal\"]," +
                "\"userIds\":[" + amy["userId"] + "," + ben["userId"] + "," + obs["userId"] + "],\"observerIds\":[" + obs["userId"] + "]}");
            var invitation = UnityEngine.Object.FindObjectOfType<TeacherInvitation>();
            Assert.True(TestHost.RunUntil(() => invitation.invitePanel.activeSelf), "invitation");
            Assert.Equal("Ms Li", invitation.teacherName.text);
            // The observer joins first, so it precedes both players in the member list; the seat
            // check below depends on that order.
            observer.Emit("join_room", group);
            Assert.True(UntilServer(s => s["groups"][group]["members"].Count == 1), "observer in the room");
            invitation.JoinRoom();
            mate.Emit("join_room", group);
            Assert.True(UntilServer(s => s["groups"][group]["members"].Count == 3), "all in the room");
            bool ready = false;
            // The handler is attached on scene load because the manager exists only in the new
            // scene. It is attached before the start is posted, so the ready event cannot be
            // missed.
            SceneManager.sceneLoaded += (scene, mode) => UnityEngine.Object.FindObjectOfType<CollaborationCodingGameManager>().gameReadyEvent += () => ready = true;
            Post("/test/room/start", "{\"groupId\":\"" + group + "\"}");
            Assert.True(TestHost.RunUntil(() => ready, 20), "team game ready");
            var game = UnityEngine.Object.FindObjectOfType<CollaborationCodingGameManager>();
            // The first player takes the first seat of the two, though the observer is listed before them.
            var scene = UnityEngine.Object.FindObjectOfType<CollaborationGameSceneManager>();
            // Compares the first of the two-player seat positions with middlePosition.
            Assert.Equal(TestHost.Field<Vector3[]>(scene, "twoPlayerPositionArray")[0], TestHost.Field<Vector3>(scene, "middlePosition"));
            var ui = UnityEngine.Object.FindObjectOfType<CollaborationGameSceneUIManager>();
            var cm = UnityEngine.Object.FindObjectOfType<LCCommandManager>();
            var panel = cm.GetCommandPanelStructureFromPanelType(CommandManagerDetails.PanelType.MainPanel);
            // Amy's own program: two Forward blocks in the main panel at indices 0 and 1.
            for (int i = 0; i < 2; i++) cm.CreateUserCommandActionAnswerBlock(CommandDetails.CommandActions.Forward, false, panel, i);
            // Amy's socket id from the server's online list; it filters the events sent to her.
            var amySocket = TestHost.ServerState()["online"].AsArray.First(o => o["userId"].AsInt == amy["userId"].AsInt)["socketId"].Value;
            // Waits until the group's ready list on the server satisfies f.
            bool Ready(JSONNodeFn f) => UntilServer(s => f(s["groups"][group]["ready"]));

            // Submitted, cancelled, submitted again; the teammate's empty program leaves them short of the goal.
            game.OnReadyBtnClick();
            Assert.True(Ready(r => r.Count == 1) && TestHost.RunUntil(() => ui.selfUserPanelReadyObject.activeSelf), "ready");
            game.OnCancelReadyBtnClick();
            Assert.True(Ready(r => r.Count == 0) && TestHost.RunUntil(() => !ui.selfUserPanelReadyObject.activeSelf), "cancelled");
            game.OnReadyBtnClick();
            Assert.True(Ready(r => r.Count == 1), "ready again");
            // The empty answer leaves the team short of the goal, so the run fails.
            mate.Emit("submit_cmd", 2001, 1500, "{\"answer\":[]}");
            Assert.True(TestHost.RunUntil(() => ui.tryAgainButton.activeSelf, 20), "mission failed");
            // Exactly one mission_fail reaches Amy's socket.
            Assert.True(UntilServer(s => SocketEvents(s, "mission_fail", amySocket).Length == 1), "mission_fail sent");

            // The pause menu's roster: one row for the teammate, also after a second opening; its dot follows them.
            var pause = UnityEngine.Object.FindObjectsOfType<CollaborationPauseMenu>().First(m => m.name == "pauseMenu");
            // Turning the menu off and on gives a second opening, which must not add the rows
            // twice.
            pause.gameObject.SetActive(false);
            pause.gameObject.SetActive(true);
            TestHost.Wait(0.1);
            var rows = pause.userListParent.Cast<Transform>().Select(t => t.GetComponent<UserAndOnlineStatus>()).ToList();
            // Exactly two rows, observer then teammate; the player's own account is not listed.
            Assert.Equal(new[] { obs["displayName"].Value, ben["displayName"].Value }, rows.Select(r => r.usernameText.text));
            var row = rows[1];
            // The same row object turns red on disconnect and green after a new client sends the
            // reconnect event for the group.
            mate.Dispose();
            Assert.True(TestHost.RunUntil(() => row.onlineStatusImage.color == GameDataConstant.offlineRedColor), "teammate offline");
            mate = new Teammate(ben["userToken"].Value);
            mate.Emit("user_reconnect_to_game", group);
            Assert.True(TestHost.RunUntil(() => row.onlineStatusImage.color == GameDataConstant.onlineGreenColor), "teammate back");

            // Our own connection drops: the reconnecting panel shows until the socket is back in the room, whose user list
            // the game scene takes in without an exception.
            var multiplayer = UnityEngine.Object.FindObjectOfType<LCMultiplayerManager>();
            var log = new List<string>();
            // Wraps the log sink to record lines while still passing them on.
            var sink = Debug.Sink;
            Debug.Sink = s => { sink(s); lock (log) log.Add(s); };
            // The server cuts Amy's socket.
            Post("/test/socket/drop", "{\"userId\":" + amy["userId"] + "}");
            // (a quick reconnect may arrive in the same frame as the drop, so the panel may already be gone)
            Assert.True(TestHost.RunUntil(() => { lock (log) return multiplayer.reconnectingPanel.activeSelf || log.Contains("reconnect"); }), "reconnecting");
            Assert.True(TestHost.RunUntil(() => { lock (log) return !multiplayer.reconnectingPanel.activeSelf && log.Contains("sync all users in the list"); }, 20), "reconnected");
            lock (log) Assert.DoesNotContain(log, l => l.StartsWith("Exception: "));
            // After reconnecting, the room has three members again and Amy has one online entry,
            // not two.
            Assert.True(UntilServer(s => s["groups"][group]["members"].Count == 3 && s["online"].AsArray.Count(o => o["userId"].AsInt == amy["userId"].AsInt) == 1));

            // Try again: both programs reach the goal, and the mission is complete.
            game.OnTryAgainBtnClick();
            game.OnReadyBtnClick();
            Assert.True(Ready(r => r.Count == 1), "ready for the second run");
            mate.Emit("submit_cmd", 2001, 1500, TwoForwards);
            Assert.True(UntilServer(s => s["socketEvents"].AsArray.Any(e => e["event"].Value == "mission_complete"), 25), "mission complete");
            mate.Dispose();
            observer.Dispose();
        }

        /// <summary>
        /// Lets the Ready helper take a lambda over a JSONNode.
        /// </summary>
        delegate bool JSONNodeFn(SimpleJSON.JSONNode node);

        [Fact]
        public void AClassroomAnnouncedOnTheLanIsJoinedAndTheChildLogsInByPickingTheirName()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var kid = Register("kid");
            // Opens a classroom on the server with the new account as its only student.
            Post("/test/classroom/open", "{\"teacher\":\"Ms Li\",\"course\":\"P3\",\"students\":[\"" + kid["username"].Value + "\"]}");
            var verify = UnityEngine.Object.FindObjectOfType<VerifyAppData>();
            var list = verify.selectCollaborativeClassroomPanelController;
            SendUdp("{\"ip\":\"127.0.0.1\",\"port\":8080,\"teacher\":\"Ms Li\",\"course\":\"P3\",\"noOfPlayers\":2}");
            Assert.True(TestHost.RunUntil(() => list.GetControllerDict().Count == 1 && verify.uiManager.intranetCollabButton.activeSelf), "intranet button");
            var course = list.GetControllerDict()["http://127.0.0.1:8080"];
            Assert.Equal("P3", course.courseTitleTxt.text);
            // The classroom's socket, a new one, registers with the server as the online one did.
            int Connections(SimpleJSON.JSONNode s) => s["socketEvents"].AsArray.Count(e => e["event"].Value == "connection");
            Assert.True(TestHost.RunUntil(() => Singleton<LCGameSocket>.Instance.isRegistered), "online socket registered");
            Assert.True(UntilServer(s => Connections(s) > 0), "online socket's connection event");
            // Baseline taken before joining.
            int connections = Connections(TestHost.ServerState());

            course.OnJoinBtnClick();
            SelectStudentNameController name = null;
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "CollaborativeClassroom"
                && (name = UnityEngine.Object.FindObjectsOfType<SelectStudentNameController>().FirstOrDefault(s => s.studentNameTxt.text == kid["displayName"].Value)) != null, 15), "student list");
            // Joining switches to intranet login and points the API base URL at the classroom's
            // address.
            Assert.True(Singleton<AccountManager>.Instance.IsUseIntranetLogin);
            Assert.True(UntilServer(s => Connections(s) > connections), "classroom socket's connection event");
            Assert.Equal("http://127.0.0.1:8080/api/", GameDataConstant.APIBaseURL);
            // "Try another classroom" lists what is announced here too, the joined one greyed out.
            var here = UnityEngine.Object.FindObjectOfType<CollaborativeClassroomSceneManager>().selectCollaborativeClassroomPanelController;
            // The same announcement inside the classroom scene lists the course there, with its
            // join button disabled.
            SendUdp("{\"ip\":\"127.0.0.1\",\"port\":8080,\"teacher\":\"Ms Li\",\"course\":\"P3\",\"noOfPlayers\":2}");
            Assert.True(TestHost.RunUntil(() => here.GetControllerDict().Count == 1), "course listed in the classroom");
            Assert.False(here.GetControllerDict()["http://127.0.0.1:8080"].joinBtn.interactable);

            // Picking the name and confirming Yes logs in as that student and opens the level
            // screen with the full program.
            name.OnStudentNameBtnClick();
            var yes = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "Yes"));
            Commands.Click(yes.gameObject);
            Assert.True(TestHost.RunUntil(() => SceneManager.GetActiveScene().name == "LearningCenterLevel", 15), "level screen");
            Assert.Equal(kid["displayName"].Value, Singleton<AccountManager>.Instance.DisplayName);
            Assert.Equal(LCEnum.ProgramType.FullVersion, Singleton<AccountManager>.Instance.LCSelectedProgramType);
        }

        [Fact]
        public void TheLanCourseListHasOneButtonPerClassroomAndDropsOnesUnannouncedFor30Seconds()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var verify = UnityEngine.Object.FindObjectOfType<VerifyAppData>();
            var dict = verify.selectCollaborativeClassroomPanelController.GetControllerDict();
            // Two identical announcements and one for another port: the duplicates share a key, so
            // two buttons result.
            foreach (var (port, course) in new[] { (3000, "P3"), (3000, "P3"), (3001, "P4") })
                SendUdp("{\"ip\":\"10.0.0.5\",\"port\":" + port + ",\"teacher\":\"Ms Li\",\"course\":\"" + course + "\"}");
            Assert.True(TestHost.RunUntil(() => dict.Count == 2), "two classrooms");
            // A second's wait lets any late announcement land, so the key check sees the settled
            // list.
            TestHost.Wait(1);
            Assert.Equal(new[] { "http://10.0.0.5:3000", "http://10.0.0.5:3001" }, dict.Keys.OrderBy(k => k));
            // The socket URL is the key with "/socket.io/" appended.
            Assert.Equal("http://10.0.0.5:3001/socket.io/", dict["http://10.0.0.5:3001"].GetCourseDetails().socketUrl);

            // The first classroom was last heard 31 s ago: it goes at the next 30 s check, the other stays.
            Set(dict["http://10.0.0.5:3000"], "updatedTime", DateTime.Now.AddSeconds(-31));
            Assert.True(TestHost.RunUntil(() => dict.Count == 1, 30), "expired");
            Assert.True(dict.ContainsKey("http://10.0.0.5:3001") && verify.uiManager.intranetCollabButton.activeSelf);
            // Once the last course expires, the list is empty and the intranet button hides.
            Set(dict["http://10.0.0.5:3001"], "updatedTime", DateTime.Now.AddSeconds(-31));
            Assert.True(TestHost.RunUntil(() => dict.Count == 0 && !verify.uiManager.intranetCollabButton.activeSelf, 30), "all expired");
        }
    }
}
