// The game server stand-in's answers: the data file of each api_name, with what a job wrote
// earlier in the run put back into it.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static class Handlers
    {
        public static JsonObject Answer(GameServer server, string api, Dictionary<string, string> request)
        {
            var result = server.Load(api);
            var state = server.State;
            switch (api)
            {
                case "user_tutorial_update":
                    if (IsOk(result))
                    {
                        state.TutorialId = int.Parse(request["tutorial_id"]);
                        if (request.TryGetValue("user_name", out var name)) state.UserName = name;
                        result["data"]["tutorial_id"] = state.TutorialId;
                    }
                    break;
                case "user_device":
                    if (IsOk(result) && state.TutorialId.HasValue) result["data"]["tutorial_id"] = state.TutorialId.Value;
                    break;
            }
            return result;
        }

        static bool IsOk(JsonObject result) => (result["errorCode"]?.ToString() ?? "0") == "0" && result["data"] is JsonObject;
    }
}
