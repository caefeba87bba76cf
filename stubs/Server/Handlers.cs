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
        /// and the file answers without an error. Keys other than errorCode, errorMsg, data and
        /// store_url are the handler's settings and are not sent.</summary>
        public static JsonObject Answer(GameServer server, string api, Dictionary<string, string> request)
        {
            var result = server.Load(api);
            if (s_Handlers.TryGetValue(api, out var handler) && IsOk(result))
            {
                try { handler.Invoke(null, new object[] { server, result, request }); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            return result;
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
