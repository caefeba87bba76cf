// The server stand-in's answers for the battle: each request of a quest (its start, its end with the
// battle log, a continue, a retire) is kept, by api_name, for the next screen and the tests to read;
// the start takes the quest's stamina and fights with the party sent; the end gives the result of the
// party that started, its gold and rank to the player, and keeps the quest as cleared for the run.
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
        /// gets its own view_info members (a first play's clear_count and stories); its clear_count counts
        /// the wins of this run too.</summary>
        [Api("user_quest_start")]
        static void QuestStart(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            KeepQuest(server, request);
            var quest = server.Load("user_quest")["data"]["quest_list"].AsArray().FirstOrDefault(q => q["quest_id"].ToString() == request["quest_id"]);
            AddTo(Player(server), "stamina", -Int(quest?["stamina"]));
            var data = result["data"];
            data["battle_unit_list"] = ByUnit(data["battle_unit_list"], PartyUnits(server, request["deck_id"]).Append(request["unit_id"]));
            if (result["quest_view_info"]?[request.GetValueOrDefault("quest_id", "")] is JsonObject view)
                foreach (var pair in view) data["view_info"][pair.Key] = pair.Value.DeepClone();
            data["view_info"]["clear_count"] = Int(data["view_info"]["clear_count"]) + Int(Clears(server)[request["quest_id"]]);
        }

        /// <summary>The result's units are those of the party that started, each its entry of the data file;
        /// the gold and the rank it gives go to the player's record, and the quest counts one more win.</summary>
        [Api("user_quest_end")]
        static void QuestEnd(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            KeepQuest(server, request);
            var data = result["data"];
            data["unit_exp_info"] = ByUnit(data["unit_exp_info"], PartyUnits(server, server.State.Saved["user_quest_start"]["deck_id"].ToString()));
            AddTo(Player(server), "gold", Int(data["view_info"]["gold"]));
            Player(server)["player_lv"] = data["player_exp_info"]["after_lv"].ToString();
            Clears(server)[request["quest_id"]] = Int(Clears(server)[request["quest_id"]]) + 1;
        }

        /// <summary>The unit ids of a party, in its order.</summary>
        static IEnumerable<string> PartyUnits(GameServer server, string deckId) => Party(server, deckId)["unit_list"].AsArray().Select(u => u["unit_id"].ToString());

        /// <summary>The entries of a list of the data file named by the unit ids, in their order (an id the list lacks is left out).</summary>
        static JsonArray ByUnit(JsonNode list, IEnumerable<string> ids) =>
            new JsonArray(ids.Select(id => list.AsArray().FirstOrDefault(u => u["unit_id"].ToString() == id)?.DeepClone()).Where(u => u != null).ToArray());

        /// <summary>The quests won this run, by quest id: how many times.</summary>
        static JsonObject Clears(GameServer server)
        {
            if (!server.State.Saved.TryGetValue("clears", out var clears)) server.State.Saved["clears"] = clears = new JsonObject();
            return clears.AsObject();
        }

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
