using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Start;

namespace Game.Tests
{
    /// Steps of the online team game and the LAN classroom tests: accounts and the teacher's side through
    /// the server's API and /test paths, the second player as a plain Socket.IO client.
    static class OnlineAndLanSteps
    {
        public static JSONNode Post(string path, string json) => TestHost.PostJson(path, json)["result"];

        /// A new student account (a unique name, as the server lives through the whole run): its user info.
        public static JSONNode Register(string prefix) => TestHost.Post("/api/user/register", new System.Collections.Generic.Dictionary<string, string> {
            ["username"] = prefix + Guid.NewGuid().ToString("N").Substring(0, 6), ["password"] = "pw12345", ["userType"] = "student" })["result"];

        /// Runs frames until the server's state satisfies the condition (asked every few frames).
        public static bool UntilServer(Func<JSONNode, bool> condition, double seconds = 10)
        {
            int n = 0;
            return TestHost.RunUntil(() => n++ % 10 == 0 && condition(TestHost.ServerState()), seconds);
        }

        public static bool IsOnline(JSONNode state, JSONNode user) => state["online"].AsArray.Any(o => o["userId"].AsInt == user["userId"].AsInt);

        public static string[] SocketEvents(JSONNode state, string name, string socketId) =>
            state["socketEvents"].AsArray.Where(e => e["event"].Value == name && e["socketId"].Value == socketId).Select(e => e["args"].ToString()).ToArray();

        /// Logs in on the login panel of VerifyAppData, and waits for the socket's login on the server.
        public static void LogIn(JSONNode user)
        {
            UnityEngine.Object.FindObjectOfType<LCLoginManager>().OnOpenLoginPanelBtnClick();
            Commands.Type(Commands.Find("usernameField"), user["username"].Value);
            Commands.Type(Commands.Find("passwordField"), "pw12345");
            UnityEngine.Object.FindObjectOfType<LCLoginManager>().OnLoginBtnClick();
            Assert.True(UntilServer(s => IsOnline(s, user)), "socket login");
        }

        /// Sends a teacher's announcement once the game's listener holds its port.
        public static void SendUdp(string json)
        {
            var listener = UnityEngine.Object.FindObjectOfType<UDPReceive>();
            Assert.True(TestHost.RunUntil(() => TestHost.Field<UdpClient>(listener, "client") != null), "UDP listener");
            // Past the listener's first expiry check (its second frame), which hides the button when no course is listed yet.
            TestHost.Wait(0.2);
            using var udp = new UdpClient();
            var bytes = Encoding.UTF8.GetBytes(json);
            udp.Send(bytes, bytes.Length, "127.0.0.1", 18475);
        }

        /// Sets a private field (e.g. a course button's last announcement time).
        public static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }

    /// The second player of a team game: a plain Socket.IO client logged in with the account's token.
    sealed class Teammate : IDisposable
    {
        readonly SocketIOClient.SocketIO client;
        public readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();

        public Teammate(string token)
        {
            client = new SocketIOClient.SocketIO(TestHost.ServerURL, new SocketIOClient.SocketIOOptions { Path = "/socket.io" });
            client.OnAny((name, response) => Events.Enqueue(name));
            client.ConnectAsync().Wait(5000);
            Emit("login", token, "teammate", "test");
        }

        public void Emit(string name, params object[] args) => client.EmitAsync(name, args).Wait(5000);

        public void Dispose() => client.DisconnectAsync().Wait(5000);
    }
}
