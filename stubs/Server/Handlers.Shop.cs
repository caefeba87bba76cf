// The server stand-in's answers for the shop (in the gacha scene): each item shows what the player
// holds of its price, a buy takes the price (refused when short), and a store receipt not used
// before gives the CORE bought. The currencies are the gacha's; other prices are the "shop_held"
// counts of user_gacha_list.json, kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        const string ShopCore = "4010001", ShopMoney = "1000000";

        /// <summary>What the player holds of an item's price: CORE, else the item of buy_type_id.</summary>
        static int ShopHeld(GameServer server, string buyTypeId)
        {
            if (buyTypeId == ShopCore) return int.Parse(GachaUserInfo(server)["total_money"].ToString());
            var key = "shop.item." + buyTypeId;
            if (!server.State.Saved.ContainsKey(key))
                server.State.Saved[key] = int.Parse(server.Load("user_gacha_list")["shop_held"]?[buyTypeId]?.ToString() ?? "0");
            return (int)server.State.Saved[key];
        }

        /// <summary>Puts the groups, the items with what is held of each price, and the currencies into data.</summary>
        static void ShopFill(GameServer server, JsonNode data)
        {
            var list = server.Load("user_gacha_list")["data"];
            data["shop_group_list"] = list["shop_group_list"].DeepClone();
            data["shop_list"] = list["shop_list"].DeepClone();
            foreach (var item in data["shop_list"].AsArray())
                if (item["buy_type_id"].ToString() != ShopMoney)
                    item["item_count"] = ShopHeld(server, item["buy_type_id"].ToString()).ToString();
            data["user_info"] = GachaUserInfo(server).DeepClone();
        }

        /// <summary>A buy (request_type_id 0) takes the price; a store receipt (4) gives CORE×N once.</summary>
        [Api("user_shop_buy")]
        static void ShopBuy(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var item = server.Load("user_gacha_list")["data"]["shop_list"].AsArray().FirstOrDefault(s => s["shop_id"].ToString() == request["shop_id"]);
            if (item == null) { result["errorCode"] = "1"; result["errorMsg"] = "販売が終了しました"; return; }
            var info = GachaUserInfo(server);
            int Get(string name) => int.Parse(info[name].ToString());
            if (request["request_type_id"] == "4")
            {
                request.TryGetValue("receipt", out var receipt);
                var transaction = receipt == null ? null : JsonNode.Parse(receipt)?["TransactionID"]?.ToString();
                if (string.IsNullOrEmpty(transaction) || server.State.Saved.ContainsKey("shop.receipt." + transaction))
                {
                    result["errorCode"] = "1"; result["errorMsg"] = "購入情報を確認できませんでした"; return;
                }
                server.State.Saved["shop.receipt." + transaction] = true;
                int bought = int.Parse(item["item_name"].ToString().Split('×').Last());
                info["charge_money"] = (Get("charge_money") + bought).ToString();
                info["total_money"] = (Get("total_money") + bought).ToString();
            }
            else
            {
                string buyType = item["buy_type_id"].ToString();
                int price = int.Parse(item["price"].ToString());
                if (ShopHeld(server, buyType) < price) { result["errorCode"] = "1"; result["errorMsg"] = "所持数が不足しています"; return; }
                if (buyType == ShopCore) GachaSpend(server, new JsonObject { ["money_type_id"] = "1" }, price);
                else server.State.Saved["shop.item." + buyType] = ShopHeld(server, buyType) - price;
            }
            ShopFill(server, result["data"]);
        }
    }
}
