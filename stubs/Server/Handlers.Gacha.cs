// The server stand-in's answers for the gacha scene: a group's draw buttons with what the player
// holds, draws that spend it (or a store receipt), the box gacha's reset and the unit chosen in a
// select-unit gacha. What the player holds, each box and each choice are kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The player's currencies (user_info, as user_gacha_list first gives them), spent by draws.</summary>
        static JsonObject GachaUserInfo(GameServer server) => Kept(server, "gacha.user_info", "user_gacha_list", "user_info").AsObject();

        /// <summary>A group's answer (the "groups" of user_gacha.json) with what this run changed in it.</summary>
        static JsonObject GachaGroup(GameServer server, string groupId)
        {
            var group = server.Load("user_gacha")["groups"]?[groupId]?.DeepClone().AsObject();
            if (group == null) return null;
            var saved = server.State.Saved;
            if (saved.TryGetValue("gacha.box." + groupId, out var box))
            {
                group["gacha_rate_info"]["box_no"] = box["box_no"].ToString();
                group["gacha_rate_info"]["item_count"] = box["item_count"].ToString();
                foreach (var g in group["gacha_list"].AsArray()) g["gacha_count"] = box["gacha_count"].ToString();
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
            var info = GachaUserInfo(server);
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
            var info = GachaUserInfo(server);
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

        /// <summary>The list's header, and the shop's prices, show what the player holds now.</summary>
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

        /// <summary>A draw: its cost is taken (refused when the player holds too little), a box holds
        /// that many fewer, and the first exec_count prizes of the data file come out. An id that is no
        /// group's entry is the tutorial's draw (its play_id): free, every prize of the file.</summary>
        [Api("user_gacha_exec")]
        static void GachaExec(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var (groupId, gacha) = GachaById(server, request["gacha_id"]);
            if (gacha == null) { result["data"]["user_info"] = GachaUserInfo(server).DeepClone(); return; }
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

        static void GachaDraw(GameServer server, JsonObject result, string groupId, JsonObject gacha)
        {
            int count = int.Parse(gacha["exec_count"].ToString());
            var rate = GachaGroup(server, groupId)["gacha_rate_info"];
            if (rate["box_no"] != null)
                server.State.Saved["gacha.box." + groupId] = new JsonObject
                {
                    ["box_no"] = rate["box_no"].ToString(),
                    ["item_count"] = int.Parse(rate["item_count"].ToString()) - count,
                    ["gacha_count"] = int.Parse(gacha["gacha_count"].ToString()) + count,
                };
            var prizes = result["data"]["gacha_exec_list"].AsArray();
            while (prizes.Count > count) prizes.RemoveAt(prizes.Count - 1);
            result["data"]["user_info"] = GachaUserInfo(server).DeepClone();
        }

        /// <summary>A box gacha starts its next box, full again.</summary>
        [Api("user_gacha_reset")]
        static void GachaReset(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var id = request["gacha_group_id"];
            var group = GachaGroup(server, id);
            var rate = group?["gacha_rate_info"];
            if (rate?["box_no"] == null) { result["errorCode"] = "1"; result["errorMsg"] = "リセットできないガチャです"; return; }
            server.State.Saved["gacha.box." + id] = new JsonObject
            {
                ["box_no"] = (int.Parse(rate["box_no"].ToString()) + 1).ToString(),
                ["item_count"] = group["gacha_list"][0]["max_gacha_count"].ToString(),
                ["gacha_count"] = 0,
            };
        }

        /// <summary>Keeps the unit chosen in a select-unit gacha.</summary>
        [Api("user_gacha_select")]
        static void GachaSelect(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            server.State.Saved["gacha.select." + request["gacha_group_id"]] = request["unit_id"];
        }
    }
}
