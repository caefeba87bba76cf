// The game server stand-in's answers: the data file of each api_name, with what a job wrote
// earlier in the run put back into it. An api_name with more to do than read its file has a
// handler: a method marked [Api("name")] in a file of this partial class, one file per part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ApiAttribute : Attribute
    {
        public ApiAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    static partial class Handlers
    {
        static readonly Dictionary<string, MethodInfo> s_Handlers = typeof(Handlers)
            .GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .SelectMany(m => m.GetCustomAttributes<ApiAttribute>().Select(a => (a.Name, m)))
            .ToDictionary(p => p.Name, p => p.m);

        /// <summary>The answer of one request: its data file, passed through its handler when it has one
        /// and the file answers without an error, with the player's record in its user_info. Keys other
        /// than errorCode, errorMsg, data and store_url are the handler's settings and are not sent.</summary>
        public static JsonObject Answer(GameServer server, string api, Dictionary<string, string> request)
        {
            var result = server.Load(api);
            if (s_Handlers.TryGetValue(api, out var handler) && IsOk(result))
            {
                try { handler.Invoke(null, new object[] { server, result, request }); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            if (IsOk(result) && result["data"]["user_info"] is JsonObject info)
                foreach (var field in Player(server)) info[field.Key] = field.Value?.DeepClone();
            return result;
        }

        /// <summary>The player's record for the run (user_info: name, gold, CORE, stamina, …), user_home's
        /// at first, as the requests changed it.</summary>
        static JsonObject Player(GameServer server) => Kept(server, "user_info", "user_home", "user_info").AsObject();

        /// <summary>Adds count to a number the record keeps as text.</summary>
        static void AddTo(JsonObject info, string field, long count) => info[field] = (long.Parse(info[field].ToString()) + count).ToString();

        /// <summary>What a reward gives in the player's currencies: "ゴールド×N" gold, "CORE×N" or "ジェム×N"
        /// free CORE (N times count; a name with no ×N counts once); anything else is left alone.</summary>
        static void Give(GameServer server, string reward, long count = 1)
        {
            var parts = reward.Split('×');
            long n = count * (parts.Length > 1 ? long.Parse(parts[1].Trim()) : 1);
            var info = Player(server);
            switch (parts[0].Trim())
            {
                case "ゴールド": AddTo(info, "gold", n); break;
                case "CORE":
                case "ジェム": AddTo(info, "free_money", n); AddTo(info, "total_money", n); break;
            }
        }

        /// <summary>What a job changes and later answers read back, kept for the run under key: the data
        /// (or its member) of api's data file at first, then as the requests changed it.</summary>
        static JsonNode Kept(GameServer server, string key, string api, string member = null)
        {
            if (!server.State.Saved.TryGetValue(key, out var kept))
            {
                var data = server.Load(api)["data"];
                server.State.Saved[key] = kept = (member == null ? data : data[member]).DeepClone();
            }
            return kept;
        }

        static bool IsOk(JsonObject result) => (result["errorCode"]?.ToString() ?? "0") == "0" && result["data"] is JsonObject;
    }
}
