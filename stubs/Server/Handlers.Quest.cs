// The server stand-in's answers for the quest scene: the chapter map, the quest lists with the
// parties of the deck scene, stamina recovery, and the support units set in the profile.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The groups of the chapter asked for (chapter_groups in the data file); with no
        /// chapter, those of the last open one.</summary>
        [Api("user_quest_map")]
        static void QuestMap(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var data = result["data"];
            var chapter = request.TryGetValue("chapter_id", out var c) ? c : "";
            if (chapter.Length == 0)
                chapter = data["map_list"].AsArray().Last(m => m["open_flag"].ToString() == "1")["chapter_id"].ToString();
            data["quest_group_list"] = result["chapter_groups"]?[chapter]?.DeepClone() ?? new JsonArray();
        }

        /// <summary>An event's group gets its event_info (event_info in the data file, by group id); the
        /// parties are those of the deck scene.</summary>
        [Api("user_quest")]
        static void Quest(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var data = result["data"];
            var eventInfo = result["event_info"]?[request.GetValueOrDefault("quest_group_id", "")];
            if (eventInfo != null) data["event_info"] = eventInfo.DeepClone();
            data["deck_list"] = Parties(server).DeepClone();
            data["item_list"] = QuestItems(server).DeepClone();
        }

        /// <summary>Uses item_count of item_id (recovery in the data file: 10 AP, half or all of the
        /// maximum each, up to 999) on the player's stamina, and keeps the items for the next answers.</summary>
        [Api("user_stamina_recovery")]
        static void StaminaRecovery(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var items = QuestItems(server);
            var itemId = request["item_id"];
            int count = int.Parse(request["item_count"]);
            var info = Player(server);
            int max = int.Parse(info["stamina_max"].ToString());
            var kind = result["recovery"][itemId].ToString();
            int each = kind == "full" ? max : kind == "half" ? max / 2 : int.Parse(kind);
            info["stamina"] = Math.Min(999, int.Parse(info["stamina"].ToString()) + each * count).ToString();
            var item = items.First(i => i["item_id"].ToString() == itemId);
            item["item_count"] = (int.Parse(item["item_count"].ToString()) - count).ToString();
            result["data"]["item_list"] = items.DeepClone();
        }

        [Api("user_friend_unit_list")]
        static void FriendUnitList(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            result["data"]["friend_unit_list"] = Supports(server).DeepClone();
        }

        /// <summary>Sets the unit unit_id as the support of attribute_id and answers the support list.</summary>
        [Api("user_friend_unit")]
        static void FriendUnit(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var data = result["data"];
            var list = Supports(server);
            var attribute = request["attribute_id"];
            var unit = data["unit_list"].AsArray().First(u => u["unit_id"].ToString() == request["unit_id"]).DeepClone();
            var set = list.FirstOrDefault(e => e["attribute_id"].ToString() == attribute);
            if (set != null) set["unit_info"] = unit;
            else list.Add(new JsonObject { ["attribute_id"] = attribute, ["unit_info"] = unit });
            data["friend_unit_list"] = list.DeepClone();
        }

        /// <summary>The recovery items (user_quest's item_list), as this run has used them.</summary>
        static JsonArray QuestItems(GameServer server) => Kept(server, "item_list", "user_quest", "item_list").AsArray();

        /// <summary>The supports by attribute (user_friend_unit_list's), as this run has set them.</summary>
        static JsonArray Supports(GameServer server) => Kept(server, "friend_unit_list", "user_friend_unit_list", "friend_unit_list").AsArray();
    }
}
