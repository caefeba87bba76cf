// The server stand-in's answers for the list scene: the player's units, weapons and items, with
// the locks and sales of the run kept.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The player's list: user_list's data, as this run has changed it.</summary>
        static JsonObject ListState(GameServer server) => Kept(server, "user_list", "user_list").AsObject();

        static IEnumerable<JsonObject> Weapons(JsonObject list) => list["weapon_list"].AsArray().Select(w => w.AsObject());

        /// <summary>The user_weapon_ids of a list of weapons the client sent as JSON.</summary>
        static HashSet<string> SentWeaponIds(Dictionary<string, string> request, string key)
            => request.TryGetValue(key, out var json) && JsonNode.Parse(json) is JsonArray sent
                ? sent.Select(w => w["user_weapon_id"]?.ToString()).ToHashSet() : new HashSet<string>();

        /// <summary>Answers the list with the locks and sales of the run.</summary>
        [Api("user_list")]
        static void UserList(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"] = ListState(server).DeepClone();

        /// <summary>Sets one weapon's lock_flag.</summary>
        [Api("user_weapon_lock")]
        static void WeaponLock(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            foreach (var w in Weapons(ListState(server)).Where(w => w["user_weapon_id"]?.ToString() == request["user_weapon_id"]))
                w["lock_flag"] = request["lock_flag"];
        }

        /// <summary>Locks every weapon of weapon_list; answers the list.</summary>
        [Api("user_weapon_lock_all")]
        static void WeaponLockAll(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var list = ListState(server);
            var ids = SentWeaponIds(request, "weapon_list");
            foreach (var w in Weapons(list).Where(w => ids.Contains(w["user_weapon_id"]?.ToString())))
                w["lock_flag"] = "1";
            result["data"] = list.DeepClone();
        }

        /// <summary>Sells the weapons of sell_list (sell_type_id 1) or item_count of item_id (2) for
        /// their gold; answers the list.</summary>
        [Api("user_item_sell")]
        static void ItemSell(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var list = ListState(server);
            long gold = 0;
            if (request["sell_type_id"] == "1")
            {
                var ids = SentWeaponIds(request, "sell_list");
                var weapons = list["weapon_list"].AsArray();
                foreach (var w in Weapons(list).Where(w => ids.Contains(w["user_weapon_id"]?.ToString())).ToList())
                {
                    gold += long.Parse(w["gold"].ToString());
                    weapons.Remove(w);
                }
            }
            else
            {
                var item = list["item_list"].AsArray().First(i => i["item_id"].ToString() == request["item_id"]);
                int count = int.Parse(request["item_count"]);
                item["item_count"] = (int.Parse(item["item_count"].ToString()) - count).ToString();
                gold = (long)count * long.Parse(item["gold"].ToString());
            }
            AddTo(Player(server), "gold", gold);
            result["data"] = list.DeepClone();
        }
    }
}
