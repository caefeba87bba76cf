// The server stand-in's answers for the shop (in the gacha scene): each item shows what the player
// holds of its price, a buy takes the price (refused when short) and gives the gold, CORE or item bought,
// and a store receipt not used before gives the paid CORE bought. CORE is the gacha's currency; the
// other prices are items, held as the gacha's items are, from the "shop_held" counts of
// user_gacha_list.json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>A shop price (buy_type_id) as a gacha cost: CORE (4010001) is money type 1, and an
        /// item starts at its count in held.</summary>
        static JsonObject ShopPrice(JsonNode held, string buyTypeId) => new JsonObject
        {
            ["money_type_id"] = buyTypeId == "4010001" ? "1" : buyTypeId,
            ["item_count"] = held?[buyTypeId]?.ToString() ?? "0",
        };

        /// <summary>Each item of data's shop_list, bar those sold for money (ShopBuyType.PT), gets
        /// what is held of its price as item_count.</summary>
        static void ShopHeld(GameServer server, JsonNode held, JsonNode data)
        {
            foreach (var item in data["shop_list"].AsArray())
                if (item["buy_type_id"].ToString() != "1000000")
                    item["item_count"] = GachaHeld(server, ShopPrice(held, item["buy_type_id"].ToString())).ToString();
        }

        /// <summary>An item bought (its image_id) that a gacha draw or a shop item costs (CORE aside) is added
        /// to what the player holds of it (a negative spend): ×N in its name, else one.</summary>
        static void Hold(GameServer server, JsonNode list, JsonNode item)
        {
            var id = item["image_id"].ToString();
            var cost = server.Load("user_gacha")["groups"].AsObject().SelectMany(g => g.Value["gacha_list"].AsArray())
                .FirstOrDefault(g => g["money_type_id"].ToString() == id)?.AsObject()
                ?? (list["data"]["shop_list"].AsArray().Any(s => s["buy_type_id"].ToString() == id) ? ShopPrice(list["shop_held"], id) : null);
            if (cost == null || cost["money_type_id"].ToString() != id) return;
            var name = item["item_name"].ToString().Split('×');
            GachaSpend(server, cost, -(name.Length > 1 ? int.Parse(name[1]) : 1));
        }

        /// <summary>A buy (request_type_id 0) takes the price and gives the item's gold, CORE or held item; a store
        /// receipt (4) gives paid CORE×N once.
        /// The answer holds the shop's groups and items as user_gacha_list gives them.</summary>
        [Api("user_shop_buy")]
        static void ShopBuy(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var list = server.Load("user_gacha_list");
            var item = list["data"]["shop_list"].AsArray().FirstOrDefault(s => s["shop_id"].ToString() == request["shop_id"]);
            if (item == null) { result["errorCode"] = "1"; result["errorMsg"] = "販売が終了しました"; return; }
            if (request["request_type_id"] == "4")
            {
                if (!UseReceipt(server, request)) { result["errorCode"] = "1"; result["errorMsg"] = "購入情報を確認できませんでした"; return; }
                var info = Player(server);
                int bought = int.Parse(item["item_name"].ToString().Split('×').Last());
                AddTo(info, "charge_money", bought);
                AddTo(info, "total_money", bought);
            }
            else
            {
                var price = ShopPrice(list["shop_held"], item["buy_type_id"].ToString());
                int cost = int.Parse(item["price"].ToString());
                if (GachaHeld(server, price) < cost) { result["errorCode"] = "1"; result["errorMsg"] = "所持数が不足しています"; return; }
                GachaSpend(server, price, cost);
                Give(server, item["item_name"].ToString());
                Hold(server, list, item);
            }
            result["data"]["shop_group_list"] = list["data"]["shop_group_list"].DeepClone();
            result["data"]["shop_list"] = list["data"]["shop_list"].DeepClone();
            ShopHeld(server, list["shop_held"], result["data"]);
        }
    }
}
