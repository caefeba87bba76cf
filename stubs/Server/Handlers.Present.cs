// The server stand-in's answers for the present box: the gifts of the run, claims (a gift marked
// over_limit in the data file is refused for the holding limit) and serial codes.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The run's gift list: user_gift.json's, as claims and codes have changed it.</summary>
        static JsonArray Gifts(GameServer server) => Kept(server, "gift_list", "user_gift", "gift_list").AsArray();

        static void PutGifts(GameServer server, JsonObject result)
        {
            result["data"]["gift_list"] = Gifts(server).DeepClone();
            result["data"]["serial_flag"] ??= "1";
            result["data"]["receive_list"] ??= new JsonArray();
            result["data"]["unreceive_list"] ??= new JsonArray();
        }

        [Api("user_gift")]
        static void Gift(GameServer server, JsonObject result, Dictionary<string, string> request) => PutGifts(server, result);

        /// <summary>Marks the claimed gifts received, except those over the holding limit; gold and CORE
        /// go to the player's record.</summary>
        [Api("user_gift_get")]
        static void GiftGet(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var claimed = JsonNode.Parse(request["receive_list"]).AsArray().Select(g => g["gift_id"]?.ToString()).ToHashSet();
            var received = new JsonArray();
            var refused = new JsonArray();
            foreach (var gift in Gifts(server))
            {
                if (!claimed.Contains(gift["gift_id"].ToString()) || gift["receive_flag"].ToString() != "0") continue;
                if (gift["over_limit"]?.GetValue<bool>() == true) { refused.Add(gift.DeepClone()); continue; }
                gift["receive_flag"] = "1";
                Give(server, gift["item_name"].ToString());
                received.Add(gift.DeepClone());
            }
            PutGifts(server, result);
            result["data"]["receive_list"] = received;
            result["data"]["unreceive_list"] = refused;
        }

        /// <summary>A code listed under "codes" adds its gift once; any other code gets "wrong_code"'s error.</summary>
        [Api("user_serial_entry")]
        static void SerialEntry(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var code = request["serial_code"];
            var gift = result["codes"]?[code];
            var used = server.State.Saved.TryGetValue("serial_used", out var u) ? u.AsArray() : (JsonArray)(server.State.Saved["serial_used"] = new JsonArray());
            if (gift == null || used.Any(c => c.ToString() == code))
            {
                result["errorCode"] = result["wrong_code"]["errorCode"].DeepClone();
                result["errorMsg"] = result["wrong_code"]["errorMsg"].DeepClone();
                result.Remove("data");
                return;
            }
            used.Add(code);
            Gifts(server).Add(gift.DeepClone());
            PutGifts(server, result);
        }
    }
}
