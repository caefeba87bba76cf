// The server stand-in's answers for the story scene.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>Answers the story asked for (its script is the content of that id), with the name
        /// the player entered this run.</summary>
        [Api("user_story")]
        static void Story(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            if (request.TryGetValue("story_id", out var id)) result["data"]["story_id"] = id;
            if (server.State.UserName != null) result["data"]["user_info"]["user_name"] = server.State.UserName;
        }
    }
}
