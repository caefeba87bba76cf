// The server stand-in's answers for the battle: each request of a quest (its start, its end with the
// battle log, a continue, a retire) is kept, by api_name, for the next screen and the tests to read;
// the start takes the quest's stamina and fights with the party sent.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>Takes the quest's stamina (user_quest's quest_list) from the player. The battle's units
        /// are the sent party's, then the support chosen, each the data file's battle unit of that unit
        /// id (one the file lacks is left out). A quest of quest_view_info in the data file (by quest id)
        /// gets its own view_info members (a first play's clear_count and stories).</summary>
        [Api("user_quest_start")]
        static void QuestStart(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            KeepQuest(server, request);
            var quest = server.Load("user_quest")["data"]["quest_list"].AsArray().FirstOrDefault(q => q["quest_id"].ToString() == request["quest_id"]);
            AddTo(Player(server), "stamina", -Int(quest?["stamina"]));
            var units = result["data"]["battle_unit_list"].AsArray();
            var ids = Party(server, request["deck_id"])["unit_list"].AsArray().Select(u => u["unit_id"].ToString()).Append(request["unit_id"]);
            result["data"]["battle_unit_list"] = new JsonArray(ids.Select(id => units.FirstOrDefault(u => u["unit_id"].ToString() == id)?.DeepClone()).Where(u => u != null).ToArray());
            if (result["quest_view_info"]?[request.GetValueOrDefault("quest_id", "")] is JsonObject view)
                foreach (var pair in view) result["data"]["view_info"][pair.Key] = pair.Value.DeepClone();
        }

        [Api("user_quest_end")]
        static void QuestEnd(GameServer server, JsonObject result, Dictionary<string, string> request) => KeepQuest(server, request);

        [Api("user_quest_continue")]
        static void QuestContinue(GameServer server, JsonObject result, Dictionary<string, string> request) => KeepQuest(server, request);

        [Api("user_quest_retire")]
        static void QuestRetire(GameServer server, JsonObject result, Dictionary<string, string> request) => KeepQuest(server, request);

        /// <summary>Keeps the request's fields under its api_name; result_data, the battle log, as JSON.</summary>
        static void KeepQuest(GameServer server, Dictionary<string, string> request)
        {
            var kept = new JsonObject();
            foreach (var pair in request)
                kept[pair.Key] = pair.Key == "result_data" ? JsonNode.Parse(pair.Value) : JsonValue.Create(pair.Value);
            server.State.Saved[request["api_name"]] = kept;
        }
    }
}
