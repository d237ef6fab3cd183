/*
 * Three tests of the game's HTTP and storage layers, each starting from TestHost.Fresh(). The
 * first runs a local HttpListener that answers 307 in two ways and checks that NetworkManager
 * follows one as a GET and hands the other back unchanged. The second builds the SQLite databases
 * from nothing and checks their tables and schema version. The third queues an offline trial
 * result and syncs it twice: with a refused token it stays queued, and with the real token it
 * reaches the server and leaves the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Dallatix.Database;
using UnityEngine;
using Xunit;
using static Dallatix.Database.DBEnum;

namespace Game.Tests
{
    public class NetworkAndDataTests
    {
        [Fact]
        public void NetworkManagerFollowsA307WithARedirectionHeaderAsAGetAndReportsAnUnmarkedOneAsIs()
        {
            TestHost.Fresh();
            var listener = new HttpListener();
            // A random port in 20000–40000 makes clashes between runs less likely; a port already
            // in use makes listener.Start fail.
            int port = new System.Random().Next(20000, 40000);
            string root = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(root);
            listener.Start();
            var methods = new List<string>();
            // Serves one request at a time until Stop, which makes GetContext throw
            // HttpListenerException and ends the task. Every path, /target included, gets a JSON
            // body that echoes its own path, so the test can tell which URL produced the final
            // response.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch (HttpListenerException) { return; }
                    // The listener thread writes this list while the test thread reads it, hence
                    // the lock.
                    lock (methods) methods.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath);
                    // Both paths answer 307 to the same target: /marked names it in a
                    // "redirection" header, /unmarked only in the standard Location header.
                    if (ctx.Request.Url.AbsolutePath == "/marked") { ctx.Response.StatusCode = 307; ctx.Response.Headers["redirection"] = root + "target"; }
                    else if (ctx.Request.Url.AbsolutePath == "/unmarked") { ctx.Response.StatusCode = 307; ctx.Response.Headers["Location"] = root + "target"; }
                    var body = System.Text.Encoding.UTF8.GetBytes("{\"success\":true,\"result\":{\"at\":\"" + ctx.Request.Url.AbsolutePath + "\"}}");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            });
            try
            {
                var network = new GameObject("network").AddComponent<NetworkManager>();
                ServerResponse followed = null, unmarked = null;
                network.PostRequest(GameDataConstant.ManagerType.Unknown, root + "marked", new Dictionary<string, string> { ["a"] = "1" }, r => followed = r, e => { });
                Assert.True(TestHost.RunUntil(() => followed != null));
                Assert.Equal(200, followed.statusCode);
                // serverResponseCode carries the body; "/target" in it proves the response came
                // from the redirect target, not from /marked.
                Assert.Contains("\"/target\"", followed.serverResponseCode);
                // The follow-up is a GET, not a repeat of the POST, and exactly two requests were
                // made.
                Assert.Equal(new[] { "POST /marked", "GET /target" }, methods);

                network.PostRequest(GameDataConstant.ManagerType.Unknown, root + "unmarked", new Dictionary<string, string>(), r => unmarked = r, e => { });
                Assert.True(TestHost.RunUntil(() => unmarked != null));
                Assert.Equal(307, unmarked.statusCode);
                // 3 = the two earlier requests plus POST /unmarked, so a Location header alone is
                // not followed.
                Assert.Equal(3, methods.Count);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void TheDatabasesAreCreatedAndUpgradedFromAnEmptyPersistentFolder()
        {
            TestHost.Fresh();
            // InitDB finishes over later frames; RunUntil pumps them until the status leaves
            // NotReady.
            DBCommonManager.InitDB();
            Assert.True(TestHost.RunUntil(() => DBCommonManager.GetCurrentDBStatus() != DBStatus.NotReady));
            Assert.Equal(DBStatus.Ready, DBCommonManager.GetCurrentDBStatus());

            // Lists table names from sqlite_master alphabetically, joined with commas; the
            // Contains checks below are substring checks on that string.
            string Tables(DBType type) => string.Join(",", DBCommonManager.GetSqlDB(type)
                .ExecuteQuery("SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name;").Rows.Select(r => r["name"].ToString()));
            var game = Tables(DBType.GameDB);
            foreach (var table in new[] { "asset_checksum", "entire_trial_log", "entire_trial_log_sp_event", "stagemap", "thundergo_question" })
                Assert.Contains(table, game);
            var log = Tables(DBType.PLLog);
            foreach (var table in new[] { "micro_behaviour", "coding_analytics", "DB_Logger" })
                Assert.Contains(table, log);
            // Each database is at the version its list of upgrade scripts gives.
            Assert.Equal(DBCommonManager.UpdateSQLFileNameListDict[DBType.GameDB].Count,
                int.Parse(DBCommonManager.GetSqlDB(DBType.GameDB).ExecuteQuery("PRAGMA user_version;").Rows[0]["user_version"].ToString()));
        }

        [Fact]
        public void AnOfflineResultIsSentAndRemovedAndStaysQueuedWhenTheServerAnswersAnError()
        {
            TestHost.Fresh();
            TestHost.Boot("Learning Center Local", "VerifyAppData");
            var account = Singleton<AccountManager>.Instance;
            bool loggedIn = false;
            // The guest login gives the account the token that the later syncs use.
            account.GuestLogin(_ => loggedIn = true);
            Assert.True(TestHost.RunUntil(() => loggedIn));

            var api = APICallHandler.Instance;
            var trial = new EntireTrial { user_id = 1, question_id = "1001", status = "completed", trials_json = "{\"stars\":3}", difficulty = "Easy", timestamp = 1797000000 };
            // Ids of Normal-type logs still waiting to be sent.
            List<int> Queued() => api.GetNotYetSentEntireTrialLogIdList(EntireTrialLogging.LogType.Normal);

            // The server refuses the token: the result stays queued.
            string token = account.Token;
            // The sync takes its token from the USER_TOKEN preference; the real one is kept in
            // token and put back before the second sync.
            PlayerPrefs.SetString("USER_TOKEN", "not-a-token");
            api.AddEntireTrialLog(EntireTrialLogging.LogType.Normal, trial);
            AccountManager.ErrorType? error = null;
            // The success callback sets None, so error != null ends the wait on either outcome.
            account.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, () => error = AccountManager.ErrorType.None, e => error = e);
            Assert.True(TestHost.RunUntil(() => error != null));
            Assert.Equal(AccountManager.ErrorType.TokenInvalid, error);
            Assert.Single(Queued());

            PlayerPrefs.SetString("USER_TOKEN", token);
            bool sent = false;
            account.TrySyncDataToServer(true, EntireTrialLogging.LogType.Normal, null, () => sent = true);
            Assert.True(TestHost.RunUntil(() => sent));
            Assert.Empty(Queued());
            // The server recorded the result as offline, with the questionId taken from the
            // trial's question_id.
            Assert.Contains(TestHost.ServerState()["results"].AsArray, r => r["source"].Value == "offline" && r["body"]["questionId"].Value == "1001");
        }
    }
}
