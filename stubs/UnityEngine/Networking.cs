// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP requests with HttpClient. The
// frame loop waits for a request in flight, and its operation completes at the start of the next
// frame. Host names the code uses are mapped to this machine by StandIn.Net (a setting).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? "" : System.Text.Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(m_Data); return t; } }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }
    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        /// <summary>
        /// The url and crc arguments are ignored here, so no checksum is checked; in Unity a
        /// nonzero crc is compared with the downloaded bundle and a mismatch fails the request.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public AssetBundle assetBundle => AssetBundle.LoadFromMemory(m_Data);
        public static AssetBundle GetContent(UnityWebRequest www) => AssetBundle.LoadFromMemory(www.downloadHandler.data);
    }
    public class UploadHandler : IDisposable { internal byte[] m_Data; public byte[] data => m_Data; public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } public string contentType { get; set; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        byte[] m_Form;
        string m_FormType;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }
        /// <summary>
        /// redirectLimit, like chunkedTransfer and useHttpContinue, is stored but never read in
        /// this stub, and redirects are always followed; in Unity redirectLimit caps how many
        /// redirects are followed.
        /// </summary>
        public int redirectLimit { get; set; } = 32;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public Result result { get; private set; }
        /// <summary>
        /// Progress jumps from 0 to 1 at completion here, while Unity reports fractions as body
        /// data arrives.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null) { m_Form = form.data, m_FormType = "application/x-www-form-urlencoded" };
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null) { m_Form = System.Text.Encoding.UTF8.GetBytes(postData ?? ""), m_FormType = "application/x-www-form-urlencoded" };
        public static UnityWebRequest Put(string uri, byte[] body) => new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(body));
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE", new DownloadHandlerBuffer(), null);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;
        public string GetRequestHeader(string name) => m_Headers.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders.TryGetValue(name, out var v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;
        /// <summary>
        /// Abort does nothing in this stub, so the request runs to its end; in Unity it stops the
        /// transfer and the request finishes with an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            downloadHandler ??= new DownloadHandlerBuffer();
            // A host that Net.Map does not map makes SendWebRequest itself throw here, whereas
            // Unity does not throw at this point and reports a failed request instead.
            var message = new HttpRequestMessage(new HttpMethod(method), Net.Map(url));
            byte[] body = m_Form ?? uploadHandler?.data;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", m_FormType ?? (uploadHandler as UploadHandlerRaw)?.contentType ?? "application/octet-stream");
            }
            foreach (var h in m_Headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value) || message.Content == null) continue;
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            HttpResponseMessage response = null; byte[] data = null; Exception failure = null;
            var task = Task.Run(async () =>
            {
                try
                {
                    // A timeout of 0 means 60 seconds here; in Unity 0 means no timeout.
                    using var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 60));
                    response = await Net.Client.SendAsync(message, cts.Token);
                    data = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) { failure = e; }
            });
            Engine.TrackRequest(task, () =>
            {
                isDone = true;
                if (failure != null)
                {
                    isNetworkError = true; result = Result.ConnectionError; error = "Cannot connect to destination host";
                }
                else
                {
                    responseCode = (long)response.StatusCode;
                    // Only response.Headers are copied, and HttpClient keeps Content-Type,
                    // Content-Length and the other content headers in response.Content.Headers, so
                    // GetResponseHeader gives null for those here, unlike Unity.
                    foreach (var h in response.Headers) m_ResponseHeaders[h.Key] = string.Join(",", h.Value);
                    downloadHandler.m_Data = data;
                    downloadHandler.isDone = true;
                    if (responseCode >= 400) { isHttpError = true; result = Result.ProtocolError; error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; }
                    else result = Result.Success;
                }
                op.Complete();
            });
            return op;
        }
        [Obsolete] public UnityWebRequestAsyncOperation Send() => SendWebRequest();
    }
}

namespace StandIn
{
    /// <summary>The network setting: STANDIN_HOSTS maps the host names that the code uses to this
    /// machine ("gameservice.example=127.0.0.1:5080,cdn.gameservice.example=127.0.0.1:5080"); a mapped
    /// address is reached over plain HTTP. No other address is contacted.</summary>
    public static class Net
    {
        public static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        static Dictionary<string, string> s_Map;
        public static void SetHosts(string setting) { Environment.SetEnvironmentVariable("STANDIN_HOSTS", setting); s_Map = null; }

        static Dictionary<string, string> Hosts
        {
            get
            {
                if (s_Map != null) return s_Map;
                s_Map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var pair in (Environment.GetEnvironmentVariable("STANDIN_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    var kv = pair.Split('=', 2);
                    if (kv.Length == 2) s_Map[kv[0].Trim()] = kv[1].Trim();
                }
                return s_Map;
            }
        }

        /// <summary>The address a request goes to: a mapped host's on this machine; an unmapped one is refused.</summary>
        public static Uri Map(string url) => Map(new Uri(url));
        public static Uri Map(Uri uri)
        {
            if (uri.IsLoopback) return uri;
            if (!Hosts.TryGetValue(uri.Host, out var target))
                throw new InvalidOperationException("the stand-in contacts no address that the code names: " + uri.Host + " is not mapped in STANDIN_HOSTS");
            return new Uri("http://" + target + uri.PathAndQuery);
        }
    }
}
