// The game server's stand-in: a small HTTP server on 127.0.0.1. POST /app_gear/request_api takes
// the form field json_data, decrypts it with the game's own AES256Cipher, and answers its api_name
// with the game's result shape (errorCode, errorMsg, data as a JSON string, store_url) read from
// one data file per api_name under data/. What a job writes and the next screen reads back is kept
// in memory for the run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn.Server
{
    public sealed class GameServer : IDisposable
    {
        /// <summary>The request API's key, as HttpManager.Request encrypts with it.</summary>
        const string RequestKey = "YOUR_32_CHARACTER_AES_KEY_HERE__";

        static readonly System.Text.Json.JsonSerializerOptions Relaxed = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly HttpListener m_Listener = new HttpListener();
        readonly CancellationTokenSource m_Stop = new CancellationTokenSource();
        readonly ConcurrentQueue<string> m_Log = new ConcurrentQueue<string>();
        readonly object m_Lock = new object();
        Task m_Loop;

        /// <summary>The data folder: the setting STANDIN_SERVER_DATA, else data/ beside the program.</summary>
        public string DataFolder { get; }
        public int Port { get; }
        /// <summary>Which answer file an api_name gets: api_name -> variant, for data/api_name.variant.json.
        /// Read from the setting STANDIN_SERVER_VARIANTS ("user_device=returning,..."); a test may set it.</summary>
        public ConcurrentDictionary<string, string> Variants { get; } = new ConcurrentDictionary<string, string>();
        /// <summary>The player's state, as the requests of this run changed it.</summary>
        public PlayerState State { get; } = new PlayerState();

        public GameServer(int port = 0, string dataFolder = null)
        {
            DataFolder = dataFolder ?? Environment.GetEnvironmentVariable("STANDIN_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data");
            Port = port > 0 ? port : FreePort();
            foreach (var pair in (Environment.GetEnvironmentVariable("STANDIN_SERVER_VARIANTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                if (kv.Length == 2) Variants[kv[0].Trim()] = kv[1].Trim();
            }
            m_Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        /// <summary>The address for the engine stand-in's STANDIN_HOSTS setting.</summary>
        public string Address => "127.0.0.1:" + Port;

        readonly ConcurrentQueue<Dictionary<string, string>> m_Sent = new ConcurrentQueue<Dictionary<string, string>>();
        /// <summary>The fields of every request of the request API answered so far, in order.</summary>
        public IReadOnlyList<Dictionary<string, string>> Sent => m_Sent.ToArray();

        /// <summary>The api_name of every request answered so far, in order ("GET path" for a content file).</summary>
        public IReadOnlyList<string> Requests => m_Log.ToArray();

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public GameServer Start()
        {
            m_Listener.Start();
            m_Loop = Task.Run(async () =>
            {
                while (!m_Stop.IsCancellationRequested)
                {
                    HttpListenerContext context;
                    try { context = await m_Listener.GetContextAsync(); }
                    catch { break; }
                    _ = Task.Run(() => Handle(context));
                }
            });
            return this;
        }

        public void Dispose()
        {
            m_Stop.Cancel();
            try { m_Listener.Stop(); m_Listener.Close(); } catch { }
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url.AbsolutePath;
                byte[] body;
                if (context.Request.HttpMethod == "POST" && path.EndsWith("/request_api"))
                {
                    string form;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                    body = Encoding.UTF8.GetBytes(Answer(FormField(form, "json_data")));
                    response.ContentType = "application/json; charset=utf-8";
                }
                else
                {
                    var raw = context.Request.RawUrl ?? path;
                    int q = raw.IndexOf('?');
                    var filePath = Uri.UnescapeDataString((q >= 0 ? raw.Substring(0, q) : raw).TrimStart('/'));
                    m_Log.Enqueue("GET " + filePath);
                    body = Contents(filePath);
                    if (body == null) { response.StatusCode = 404; body = Array.Empty<byte>(); }
                    else response.ContentType = "application/octet-stream";
                }
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[server] " + e);
                response.StatusCode = 500;
            }
            finally { response.Close(); }
        }

        static string FormField(string form, string name)
        {
            foreach (var pair in form.Split('&'))
            {
                var kv = pair.Split('=', 2);
                if (kv.Length == 2 && WebUtility.UrlDecode(kv[0]) == name) return WebUtility.UrlDecode(kv[1]);
            }
            return null;
        }

        /// <summary>Answers one request of the request API.</summary>
        public string Answer(string jsonData)
        {
            var request = JsonNode.Parse(AES256Cipher.AES_decrypt(jsonData, RequestKey)).AsObject();
            var fields = request.ToDictionary(p => p.Key, p => p.Value?.ToString() ?? "");
            var api = fields.TryGetValue("api_name", out var a) ? a : "";
            m_Log.Enqueue(api);
            m_Sent.Enqueue(fields);
            JsonObject result;
            lock (m_Lock) result = Handlers.Answer(this, api, fields);
            var data = result["data"];
            var answer = new JsonObject
            {
                ["errorCode"] = result["errorCode"]?.ToString() ?? "0",
                ["errorMsg"] = result["errorMsg"]?.ToString() ?? "",
                ["data"] = data == null ? "" : data.ToJsonString(Relaxed),
                ["store_url"] = result["store_url"]?.ToString() ?? "",
            };
            return answer.ToJsonString(Relaxed);
        }

        /// <summary>The answer file of an api_name (the variant's when one is set), as a JSON object.</summary>
        public JsonObject Load(string api)
        {
            var name = Variants.TryGetValue(api, out var v) && !string.IsNullOrEmpty(v) ? api + "." + v : api;
            var file = Path.Combine(DataFolder, name + ".json");
            if (!File.Exists(file))
                return new JsonObject { ["errorCode"] = "1", ["errorMsg"] = "no answer for " + api };
            return JsonNode.Parse(File.ReadAllText(file)).AsObject();
        }

        /// <summary>The content files the download list names, by file_path: blank placeholders.</summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();

        /// <summary>A listed content, or an image the client loads by URL (a blank PNG).</summary>
        byte[] Contents(string filePath) => Files.TryGetValue(filePath, out var bytes) ? bytes : filePath.EndsWith(".png") ? Handlers.BlankPngBytes : null;

        /// <summary>The placeholder bytes of a listed content: the story made from the script its "script"
        /// names (under data/contents) where it has one, else a blank of its kind (a 1x1 PNG, or nothing).</summary>
        public byte[] ContentBytes(JsonObject content, string ext)
        {
            var script = content["script"]?.ToString();
            if (!string.IsNullOrEmpty(script)) return Handlers.StoryBinary(Path.Combine(DataFolder, "contents", script));
            return ext == ".png" ? Handlers.BlankPngBytes : Array.Empty<byte>();
        }
    }

    /// <summary>What the requests of a run have changed.</summary>
    public sealed class PlayerState
    {
        public int? TutorialId;
        /// <summary>The player's name as the run's record keeps it (null before the record is first read).</summary>
        public string UserName => Saved.TryGetValue("user_info", out var info) ? info["user_name"]?.ToString() : null;
        /// <summary>The draws' random: seeded by the setting STANDIN_RANDOM_SEED (else 0), so a run can be replayed.</summary>
        public readonly Random Random = new Random(int.TryParse(Environment.GetEnvironmentVariable("STANDIN_RANDOM_SEED"), out var seed) ? seed : 0);
        /// <summary>What a job wrote, by name, for the next screen to read back.</summary>
        public readonly Dictionary<string, JsonNode> Saved = new Dictionary<string, JsonNode>();
    }
}
