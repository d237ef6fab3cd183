// Stand-in for UnityEngine.Networking (UnityWebRequest, its handlers, UnityWebRequestTexture/Multimedia) and
// the legacy WWW/WWWForm: real HTTP through HttpClient, finished on a worker thread and polled by the game.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { payload = data; } }

    public class DownloadHandler : IDisposable
    {
        internal byte[] received;
        public byte[] data => received;
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
        public bool isDone { get; internal set; }
        internal virtual void Complete(byte[] bytes) { received = bytes; isDone = true; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public bool removeFileOnAbort { get; set; }
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Complete(byte[] bytes)
        {
            // Writes the whole body to the file only when the response has arrived, whereas Unity
            // writes the file as data is received.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path)));
            System.IO.File.WriteAllBytes(path, bytes);
            base.Complete(bytes);
        }
    }
    public class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D tex;
        public DownloadHandlerTexture() { }
        /// <summary>
        /// The readable flag is ignored here, whereas in Unity it decides whether the texture's
        /// pixels stay readable from script.
        /// </summary>
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture { get { if (tex == null && received != null) { tex = new Texture2D(2, 2); tex.LoadImage(received); } return tex; } }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }
    public class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly AudioType type;
        public DownloadHandlerAudioClip(string url, AudioType audioType) { type = audioType; }
        /// <summary>
        /// Nothing is decoded: this builds a silent mono 44100 Hz clip with one sample per two
        /// received bytes, whereas Unity decodes the downloaded audio.
        /// </summary>
        public AudioClip audioClip => received == null ? null : AudioClip.Create(type.ToString(), Math.Max(1, received.Length / 2), 1, 44100, false);
        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { public UnityWebRequest webRequest { get; internal set; } }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";
        /// <summary>
        /// With automatic redirects turned off, redirect responses come back as they are and
        /// redirectLimit is never read, whereas Unity follows redirects up to redirectLimit.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(100) };
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders;
        volatile bool done;
        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        /// <summary>
        /// A timeout of 0 still gives a 100-second limit in Transfer, whereas in Unity 0 means no
        /// timeout.
        /// </summary>
        public int timeout { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isDone => done;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress here only jumps from 0 to 1, whereas Unity reports fractional progress during
        /// the transfer.
        /// </summary>
        public float downloadProgress => done ? 1f : 0f;
        public float uploadProgress => done ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler dh, UploadHandler uh) { this.url = url; this.method = method; downloadHandler = dh; uploadHandler = uh; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string url) => new UnityWebRequest(url, kHttpVerbDELETE);
        public static UnityWebRequest Head(string url) => new UnityWebRequest(url, kHttpVerbHEAD);
        public static UnityWebRequest Put(string url, string body) => Put(url, Encoding.UTF8.GetBytes(body));
        public static UnityWebRequest Put(string url, byte[] body) => new UnityWebRequest(url, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
        public static UnityWebRequest Post(string url, string postData)
        {
            var r = new UnityWebRequest(url, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(EscapeForm(postData))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        /// <summary>
        /// The string is passed through unchanged, so Post(url, string) sends postData as given,
        /// whereas Unity URL-escapes it first.
        /// </summary>
        static string EscapeForm(string s) => s;
        public static UnityWebRequest Post(string url, WWWForm form)
        {
            var r = new UnityWebRequest(url, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(form?.data ?? new byte[0]));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string url, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var kv in formFields) form.AddField(kv.Key, kv.Value);
            return Post(url, form);
        }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this, doneCheck = () => done };
            Task.Run(Transfer);
            return op;
        }
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        async Task Transfer()
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler?.payload != null)
                {
                    msg.Content = new ByteArrayContent(uploadHandler.payload);
                    var ct = requestHeaders.TryGetValue("Content-Type", out var h) ? h : uploadHandler.contentType ?? "application/octet-stream";
                    msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                }
                foreach (var kv in requestHeaders)
                    if (!kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && !msg.Headers.TryAddWithoutValidation(kv.Key, kv.Value))
                        msg.Content?.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                using var cts = new System.Threading.CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(100));
                using var resp = await client.SendAsync(msg, cts.Token);
                var bytes = await resp.Content.ReadAsByteArrayAsync();
                var headers = new Dictionary<string, string>();
                foreach (var hh in resp.Headers.Concat(resp.Content.Headers)) headers[hh.Key] = string.Join(", ", hh.Value);
                responseHeaders = headers;
                responseCode = (long)resp.StatusCode;
                downloadHandler?.Complete(bytes);
                if (responseCode >= 400) { result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase; }
                else result = Result.Success;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                responseCode = 0;
            }
            done = true;
        }
        /// <summary>
        /// Abort only marks the request done with an error, and the HttpClient transfer keeps
        /// running and later sets result, error and responseCode, whereas Unity stops the transfer.
        /// </summary>
        public void Abort() { if (!done) { result = Result.ConnectionError; error = "Request aborted"; done = true; } }
        /// <summary>
        /// Dispose does nothing here and disposeDownloadHandlerOnDispose is not read, whereas Unity
        /// releases the request and, when that flag is set, its download handler.
        /// </summary>
        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }
}

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<(string key, string value)> fields = new List<(string, string)>();
        public void AddField(string fieldName, string value) => fields.Add((fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => fields.Add((fieldName, i.ToString()));
        /// <summary>
        /// Binary data becomes a Base64 text field in a URL-encoded body, whereas Unity switches
        /// the form to multipart/form-data with the raw bytes; the file name and MIME type overload
        /// below drops both.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents) => fields.Add((fieldName, Convert.ToBase64String(contents)));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => AddBinaryData(fieldName, contents);
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.key) + "=" + Uri.EscapeDataString(f.value))));
    }

    /// <summary>The legacy web loader, over UnityWebRequest.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        public WWW(string url) { request = url.StartsWith("file://") || !url.Contains("://") ? null : UnityWebRequest.Get(url); this.url = url; if (request != null) request.SendWebRequest(); else LoadFile(); }
        public WWW(string url, WWWForm form) { this.url = url; request = UnityWebRequest.Post(url, form); request.SendWebRequest(); }
        public WWW(string url, byte[] postData) { this.url = url; request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(postData)); request.SendWebRequest(); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            request = new UnityWebRequest(url, postData == null ? "GET" : "POST", new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            foreach (var kv in headers) request.SetRequestHeader(kv.Key, kv.Value);
            request.SendWebRequest();
        }
        byte[] fileBytes; string fileError;
        void LoadFile()
        {
            var path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { fileBytes = System.IO.File.ReadAllBytes(path); } catch (Exception e) { fileError = e.Message; }
        }
        public string url { get; }
        public bool isDone => request == null || request.isDone;
        public override bool keepWaiting => !isDone;
        public string error => request == null ? fileError : (request.isDone && request.result != UnityWebRequest.Result.Success ? request.error : null);
        public byte[] bytes => request == null ? fileBytes ?? new byte[0] : request.downloadHandler?.data ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public float progress => isDone ? 1f : 0f;
        public int bytesDownloaded => bytes.Length;
        public Dictionary<string, string> responseHeaders => request?.GetResponseHeaders() ?? new Dictionary<string, string>();
        public ThreadPriority threadPriority { get; set; }
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AudioClip GetAudioClip() => AudioClip.Create(url, Math.Max(1, bytes.Length / 2), 1, 44100, false);
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type) => GetAudioClip();
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public void Dispose() { }
    }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }
}
