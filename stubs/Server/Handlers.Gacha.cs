// The server stand-in's answers for the gacha scene: a group's draw buttons with what the player
// holds, draws that spend it (or a store receipt) and take their prizes from the group's lineup by
// its rates, the box gacha's reset, the unit chosen in a select-unit gacha and the draw log. What
// the player holds, each box, each choice and the log are kept for the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>A group's answer (the "groups" of user_gacha.json) with what this run changed in it.</summary>
        static JsonObject GachaGroup(GameServer server, string groupId)
        {
            var group = server.Load("user_gacha")["groups"]?[groupId]?.DeepClone().AsObject();
            if (group == null) return null;
            var saved = server.State.Saved;
            if (saved.TryGetValue("gacha.box." + groupId, out var box))
            {
                group["gacha_rate_info"] = box.DeepClone();
                foreach (var g in group["gacha_list"].AsArray()) g["gacha_count"] = (Int(g["max_gacha_count"]) - Int(box["item_count"])).ToString();
            }
            if (saved.TryGetValue("gacha.select." + groupId, out var unit))
            {
                group["selection_unit_id"] = unit.ToString();
                var top = group["gacha_rate_info"]["gacha_rarity_list"].AsArray().First(r => r["rarity"].ToString() == "4");
                foreach (var l in top["loto_list"].AsArray())
                    l["rate"] = l["unit_image_id"].ToString() == unit.ToString() ? top["rate"].ToString() : "0.00%";
            }
            foreach (var g in group["gacha_list"].AsArray())
                if (g["money_type_id"].ToString() != "3") g["item_count"] = GachaHeld(server, g.AsObject()).ToString();
            return group;
        }

        /// <summary>What the player holds of a draw's cost: CORE (1), paid CORE (2), gold (4), else the item.</summary>
        static int GachaHeld(GameServer server, JsonObject gacha)
        {
            var info = Player(server);
            switch (gacha["money_type_id"].ToString())
            {
                case "1": return int.Parse(info["total_money"].ToString());
                case "2": return int.Parse(info["charge_money"].ToString());
                case "4": return int.Parse(info["gold"].ToString());
            }
            var key = "gacha.item." + gacha["money_type_id"];
            if (!server.State.Saved.ContainsKey(key)) server.State.Saved[key] = int.Parse(gacha["item_count"].ToString());
            return (int)server.State.Saved[key];
        }

        /// <summary>Takes a draw's cost from what the player holds (CORE takes the free part first).</summary>
        static void GachaSpend(GameServer server, JsonObject gacha, int cost)
        {
            var info = Player(server);
            int Get(string name) => int.Parse(info[name].ToString());
            switch (gacha["money_type_id"].ToString())
            {
                case "1":
                    int free = Math.Min(cost, Get("free_money"));
                    info["free_money"] = (Get("free_money") - free).ToString();
                    info["charge_money"] = (Get("charge_money") - (cost - free)).ToString();
                    info["total_money"] = (Get("total_money") - cost).ToString();
                    break;
                case "2":
                    info["charge_money"] = (Get("charge_money") - cost).ToString();
                    info["total_money"] = (Get("total_money") - cost).ToString();
                    break;
                case "4":
                    info["gold"] = (Get("gold") - cost).ToString();
                    break;
                default:
                    server.State.Saved["gacha.item." + gacha["money_type_id"]] = GachaHeld(server, gacha) - cost;
                    break;
            }
        }

        /// <summary>The group and entry of a gacha_id.</summary>
        static (string groupId, JsonObject gacha) GachaById(GameServer server, string gachaId)
        {
            foreach (var (id, group) in server.Load("user_gacha")["groups"].AsObject())
                foreach (var g in group["gacha_list"].AsArray())
                    if (g["gacha_id"].ToString() == gachaId) return (id, GachaGroup(server, id)["gacha_list"].AsArray().First(x => x["gacha_id"].ToString() == gachaId).AsObject());
            return (null, null);
        }

        /// <summary>The shop's prices show what the player holds now.</summary>
        [Api("user_gacha_list")]
        static void GachaList(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            ShopHeld(server, result["shop_held"], result["data"]);
        }

        /// <summary>One group's answer; a group that is not listed answers 1000 (the lineup changed).</summary>
        [Api("user_gacha")]
        static void Gacha(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var group = GachaGroup(server, request["gacha_group_id"]);
            if (group == null) { result["errorCode"] = "1000"; result["errorMsg"] = "ガチャの内容が更新されました"; return; }
            result["data"] = group;
        }

        /// <summary>A draw: its cost is taken (refused when the player holds too little, and for a draw
        /// sold for money, type 3, which comes with a receipt through user_gacha_payment). An id that is
        /// no group's entry is the tutorial's draw (its play_id): free, every prize of the file.</summary>
        [Api("user_gacha_exec")]
        static void GachaExec(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var (groupId, gacha) = GachaById(server, request["gacha_id"]);
            if (gacha == null) return;
            if (gacha["money_type_id"].ToString() == "3") { result["errorCode"] = "1"; result["errorMsg"] = "購入情報を確認できませんでした"; return; }
            int cost = int.Parse(gacha["money"].ToString());
            if (GachaHeld(server, gacha) < cost) { result["errorCode"] = "1"; result["errorMsg"] = "所持数が不足しています"; return; }
            GachaSpend(server, gacha, cost);
            GachaDraw(server, result, groupId, gacha);
        }

        /// <summary>A draw paid at the store: answered only for a store receipt not used before.</summary>
        [Api("user_gacha_payment")]
        static void GachaPayment(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var (groupId, gacha) = GachaById(server, request["gacha_id"]);
            if (gacha == null || !UseReceipt(server, request)) { result["errorCode"] = "1"; result["errorMsg"] = "購入情報を確認できませんでした"; return; }
            GachaDraw(server, result, groupId, gacha);
        }

        /// <summary>Takes the request's store receipt: false when it has none, or it was used before.</summary>
        static bool UseReceipt(GameServer server, Dictionary<string, string> request)
        {
            request.TryGetValue("receipt", out var receipt);
            var transaction = receipt == null ? null : JsonNode.Parse(receipt)?["TransactionID"]?.ToString();
            return !string.IsNullOrEmpty(transaction) && server.State.Saved.TryAdd("receipt." + transaction, true);
        }

        /// <summary>exec_count prizes drawn with the run's random from the group's lineup by its rates
        /// ("n%"; a box's "left/all" takes each prize out of the box), each the prize of its image_id
        /// in user_gacha_exec.json's "prizes" at its rarity here; the draw goes to the top of the log.</summary>
        static void GachaDraw(GameServer server, JsonObject result, string groupId, JsonObject gacha)
        {
            var rate = GachaGroup(server, groupId)["gacha_rate_info"];
            var lineup = rate["gacha_rarity_list"].AsArray().SelectMany(r => r["loto_list"].AsArray().Select(l => (rarity: r["rarity"].ToString(), loto: l))).ToList();
            double Weight(JsonNode loto) => double.Parse(loto["rate"].ToString().Split('/')[0].TrimEnd('%'), CultureInfo.InvariantCulture);
            var catalogue = server.Load("user_gacha_exec")["prizes"];
            var prizes = new JsonArray();
            for (int i = Int(gacha["exec_count"]); i > 0; i--)
            {
                double roll = server.State.Random.NextDouble() * lineup.Sum(p => Weight(p.loto));
                var (rarity, loto) = lineup.FirstOrDefault(p => (roll -= Weight(p.loto)) < 0, lineup.Last(p => Weight(p.loto) > 0));
                if (rate["box_no"] != null)
                {
                    loto["rate"] = ((int)Weight(loto) - 1) + "/" + loto["rate"].ToString().Split('/')[1];
                    rate["item_count"] = (Int(rate["item_count"]) - 1).ToString();
                }
                var prize = catalogue[loto["image_id"].ToString()].DeepClone();
                prize["rarity"] = rarity;
                prizes.Add(prize);
            }
            if (rate["box_no"] != null) server.State.Saved["gacha.box." + groupId] = rate.DeepClone();
            result["data"]["gacha_exec_list"] = prizes;
            var name = server.Load("user_gacha_list")["data"]["gacha_group_list"].AsArray().First(g => g["gacha_group_id"].ToString() == groupId)["name"].ToString();
            GachaLog(server).Insert(0, new JsonObject
            {
                ["gacha_name"] = name,
                ["regist_date"] = DateTime.Now.ToString("yyyy/MM/dd HH:mm"),
                ["gacha_list"] = new JsonArray(prizes.Select(p => (JsonNode)new JsonObject { ["name"] = p["name"].ToString(), ["rarity"] = p["rarity"].ToString(), ["state"] = p["new_flag"].ToString(), ["unit_name"] = p["unit_name"].ToString() }).ToArray()),
            });
        }

        /// <summary>The draws of the run, newest first, on top of user_gacha_log.json's.</summary>
        static JsonArray GachaLog(GameServer server) => Kept(server, "gacha_log", "user_gacha_log", "gacha_log").AsArray();

        [Api("user_gacha_log")]
        static void GachaLogList(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"]["gacha_log"] = GachaLog(server).DeepClone();

        /// <summary>A box gacha starts its next box, every prize's count full again.</summary>
        [Api("user_gacha_reset")]
        static void GachaReset(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var id = request["gacha_group_id"];
            var group = GachaGroup(server, id);
            var rate = group?["gacha_rate_info"];
            if (rate?["box_no"] == null) { result["errorCode"] = "1"; result["errorMsg"] = "リセットできないガチャです"; return; }
            var full = server.Load("user_gacha")["groups"][id]["gacha_rate_info"].DeepClone();
            full["box_no"] = (Int(rate["box_no"]) + 1).ToString();
            full["item_count"] = group["gacha_list"][0]["max_gacha_count"].ToString();
            foreach (var l in full["gacha_rarity_list"].AsArray().SelectMany(r => r["loto_list"].AsArray()))
                l["rate"] = l["rate"].ToString().Split('/')[1] + "/" + l["rate"].ToString().Split('/')[1];
            server.State.Saved["gacha.box." + id] = full;
        }

        /// <summary>Keeps the unit chosen in a select-unit gacha.</summary>
        [Api("user_gacha_select")]
        static void GachaSelect(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            server.State.Saved["gacha.select." + request["gacha_group_id"]] = request["unit_id"];
        }
    }
}
