// The server stand-in's answers for the strength scene: the player's units and weapons (the data of
// user_strength.json), kept as each level-up and awakening of the run changed them, so the next
// screen shows the change. Materials sent are used up; exp walks the level table of the matching
// *_lvup_info file; each awakening raises the rank and the max level by a fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>Exp a material gives for each level above 1, as the client's preview counts it.</summary>
        const int MaterialExpPerLevel = 3;
        const int UnitAwakeMaxLvStep = 10;
        const int WeaponAwakeMaxLvStep = 5;

        /// <summary>The player's strength state of this run: user_strength's data, as the requests changed it.</summary>
        static JsonObject Strength(GameServer server) => Kept(server, "strength", "user_strength").AsObject();

        static int Int(JsonNode node) => int.Parse(node?.ToString() ?? "0");

        static JsonObject Entry(JsonObject state, string list, string key, string id)
            => state[list].AsArray().Select(n => n.AsObject()).First(n => n[key].ToString() == id);

        /// <summary>Takes the weapons of the request's weapon_list out of the player's weapons.</summary>
        static List<JsonObject> UseMaterials(JsonObject state, Dictionary<string, string> request)
        {
            var ids = JsonNode.Parse(request["weapon_list"]).AsArray().Select(n => n["user_weapon_id"].ToString()).ToHashSet();
            var weapons = state["weapon_list"].AsArray();
            var used = weapons.Select(n => n.AsObject()).Where(n => ids.Contains(n["user_weapon_id"].ToString())).ToList();
            foreach (var w in used) weapons.Remove(w);
            return used;
        }

        static int MaterialExp(JsonObject weapon) => Int(weapon["material_exp"]) + (Int(weapon["lv"]) - 1) * MaterialExpPerLevel;

        /// <summary>Adds exp level by level through the table up to max_lv; sets the level, the exp within
        /// it, the exp left to the next (0 at the max) and the table's atk and hp.</summary>
        static void AddExp(JsonObject target, string lvKey, string restKey, int add, JsonArray table)
        {
            JsonNode Row(int lv) => table.FirstOrDefault(r => Int(r["lv"]) == lv);
            int lv = Int(target[lvKey]), max = Int(target["max_lv"]), exp = Int(target["exp"]) + add;
            while (lv < max && Row(lv) != null && exp >= Int(Row(lv)["next_exp"])) exp -= Int(Row(lv++)["next_exp"]);
            var row = Row(lv);
            target[lvKey] = lv.ToString();
            target["exp"] = (lv >= max ? 0 : exp).ToString();
            target[restKey] = (lv >= max || row == null ? 0 : Int(row["next_exp"]) - exp).ToString();
            if (row != null) { target["atk"] = row["atk"].ToString(); target["hp"] = row["hp"].ToString(); }
        }

        /// <summary>What the next awakening of a unit or weapon gives: the awake info of the data file with
        /// the next rank and max level; at the max rank an empty max_lv and no materials.</summary>
        static JsonObject NextAwake(JsonNode fileInfo, JsonObject target, int step)
        {
            var info = fileInfo.DeepClone().AsObject();
            bool last = Int(target["awake_rank"]) >= Int(target["max_awake_rank"]);
            info["awake_rank"] = (Int(target["awake_rank"]) + (last ? 0 : 1)).ToString();
            info["max_lv"] = last ? "" : (Int(target["max_lv"]) + step).ToString();
            if (last) info["material_list"] = new JsonArray();
            return info;
        }

        static void PayGold(GameServer server, JsonNode awakeInfo) => AddTo(Player(server), "gold", -Int(awakeInfo["gold"]));

        [Api("user_strength")]
        static void StrengthList(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"] = Strength(server).DeepClone();

        [Api("user_unit_lvup")]
        static void UnitLvup(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var unit = Entry(state, "unit_list", "unit_id", request["unit_id"]);
            var table = server.Load("user_unit_lvup_info")["data"]["lv_list"];
            AddExp(unit, "unit_lv", "next_exp", UseMaterials(state, request).Sum(MaterialExp), table.AsArray());
            result["data"]["lv_list"] = table.DeepClone();
            result["data"]["unit_info"] = unit.DeepClone();
            result["data"]["weapon_list"] = state["weapon_list"].DeepClone();
        }

        [Api("user_unit_awake_info")]
        static void UnitAwakeInfo(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var unit = Entry(state, "unit_list", "unit_id", request["unit_id"]);
            result["data"]["unit_awake_info"] = NextAwake(result["data"]["unit_awake_info"], unit, UnitAwakeMaxLvStep);
        }

        [Api("user_unit_awake")]
        static void UnitAwake(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var unit = Entry(state, "unit_list", "unit_id", request["unit_id"]);
            var fileInfo = server.Load("user_unit_awake_info")["data"]["unit_awake_info"];
            var awake = NextAwake(fileInfo, unit, UnitAwakeMaxLvStep);
            UseMaterials(state, request);
            PayGold(server, awake);
            unit["awake_rank"] = awake["awake_rank"].ToString();
            unit["max_lv"] = awake["max_lv"].ToString();
            result["data"]["user_info"] = state["user_info"].DeepClone();
            result["data"]["unit_awake_info"] = NextAwake(fileInfo, unit, UnitAwakeMaxLvStep);
            result["data"]["weapon_list"] = state["weapon_list"].DeepClone();
        }

        /// <summary>Adds the materials' exp; each material that can raise a skill (a skill gear, type 97, or
        /// a weapon with a skill) raises the skill level by one, up to its max, unless the answer file's
        /// setting "skill_up" is false (the skill-up failed).</summary>
        [Api("user_weapon_lvup")]
        static void WeaponLvup(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var weapon = Entry(state, "weapon_list", "user_weapon_id", request["user_weapon_id"]);
            var table = server.Load("user_weapon_lvup_info")["data"]["lv_list"];
            var used = UseMaterials(state, request);
            AddExp(weapon, "lv", "max_exp", used.Sum(MaterialExp), table.AsArray());
            bool HasSkill(JsonObject w) => Int(w["main_deck_type_id"]) != 0 || Int(w["sub_deck_type_id"]) != 0;
            if (HasSkill(weapon) && (bool?)result["skill_up"] != false)
            {
                int ups = used.Count(w => w["weapon_type_id"].ToString() == "97" || HasSkill(w));
                weapon["skill_lv"] = Math.Min(Int(weapon["max_skill_lv"]), Int(weapon["skill_lv"]) + ups).ToString();
            }
            result["data"]["user_info"] = state["user_info"].DeepClone();
            result["data"]["lv_list"] = table.DeepClone();
            result["data"]["weapon_list"] = state["weapon_list"].DeepClone();
        }

        [Api("user_weapon_awake_info")]
        static void WeaponAwakeInfo(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var weapon = Entry(state, "weapon_list", "user_weapon_id", request["user_weapon_id"]);
            result["data"]["user_info"] = state["user_info"].DeepClone();
            result["data"]["weapon_awake_info"] = NextAwake(result["data"]["weapon_awake_info"], weapon, WeaponAwakeMaxLvStep);
            result["data"]["weapon_list"] = state["weapon_list"].DeepClone();
        }

        [Api("user_weapon_awake")]
        static void WeaponAwake(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var state = Strength(server);
            var weapon = Entry(state, "weapon_list", "user_weapon_id", request["user_weapon_id"]);
            var fileInfo = server.Load("user_weapon_awake_info")["data"]["weapon_awake_info"];
            var awake = NextAwake(fileInfo, weapon, WeaponAwakeMaxLvStep);
            UseMaterials(state, request);
            PayGold(server, awake);
            weapon["awake_rank"] = awake["awake_rank"].ToString();
            weapon["max_lv"] = awake["max_lv"].ToString();
            result["data"]["user_info"] = state["user_info"].DeepClone();
            result["data"]["weapon_awake_info"] = NextAwake(fileInfo, weapon, WeaponAwakeMaxLvStep);
            result["data"]["weapon_list"] = state["weapon_list"].DeepClone();
        }
    }
}
