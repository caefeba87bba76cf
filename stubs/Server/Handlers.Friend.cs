// The server stand-in's answers for the friends, the profile, the help, and the title screen's
// inquiry and data transfer.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The friend list as this run's updates left it (else user_friend.json's).</summary>
        static JsonArray Friends(GameServer server) => Kept(server, "friend_list", "user_friend", "friend_list").AsArray();

        [Api("user_friend")]
        static void Friend(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"]["friend_list"] = Friends(server).DeepClone();

        /// <summary>The home's friend badge counts the requests received (status 2) of the friend list, once
        /// this run has read it (the data files agree before).</summary>
        [Api("user_home")]
        static void Home(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            if (server.State.Saved.TryGetValue("friend_list", out var friends))
                result["data"]["view_info"]["friend_apply_count"] = friends.AsArray().Count(f => (int)f["status"] == 2);
        }

        /// <summary>The player of that code (players in the data file), with their status towards this
        /// player; an unknown code gets an empty list, as the server encodes no match.</summary>
        [Api("user_friend_search")]
        static void FriendSearch(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var found = result["players"].AsArray().FirstOrDefault(p => p["user_code"].ToString() == request["user_code"]);
            if (found == null) return;
            var player = found.DeepClone().AsObject();
            player.Remove("user_code");
            var known = Friends(server).FirstOrDefault(f => f["user_id"].ToString() == player["user_id"].ToString());
            player["status"] = known == null ? 0 : (int)known["status"];
            result["data"]["friend_list"] = player;
        }

        /// <summary>update_type_id 1 sends a request (status 1), 3 accepts one (status 3); 2, 4 and 5
        /// drop the entry. Answers the new list.</summary>
        [Api("user_friend_update")]
        static void FriendUpdate(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var list = Friends(server);
            var id = request["friend_user_id"];
            var entry = list.FirstOrDefault(f => f["user_id"].ToString() == id);
            switch (request["update_type_id"])
            {
                case "1":
                    if (entry != null) break;
                    var player = server.Load("user_friend_search")["players"].AsArray().First(p => p["user_id"].ToString() == id).DeepClone().AsObject();
                    player.Remove("user_code");
                    player["status"] = 1;
                    list.Add(player);
                    break;
                case "3": entry["status"] = 3; break;
                default: list.Remove(entry); break;
            }
            result["data"]["friend_list"] = list.DeepClone();
        }

        /// <summary>The support units of the friend asked for (units in the data file).</summary>
        [Api("user_friend_detail")]
        static void FriendDetail(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var units = result["units"][request["friend_user_id"]];
            if (units != null) result["data"]["friend_unit_list"] = units.DeepClone();
        }

        /// <summary>Keeps the new name in the player's record.</summary>
        [Api("user_name_update")]
        static void NameUpdate(GameServer server, JsonObject result, Dictionary<string, string> request)
            => Player(server)["user_name"] = request["user_name"];

        /// <summary>The data file's response_text with each {field} of the request put in.</summary>
        [Api("user_inquiry")]
        static void Inquiry(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var text = result["data"]["response_text"].ToString();
            foreach (var field in request) text = text.Replace("{" + field.Key + "}", field.Value);
            result["data"]["response_text"] = text;
        }

        /// <summary>The player's transfer account: user_data_entry.json's id for user_device.json's user,
        /// with the password set this run ("" before), as user_data_copy answers it.</summary>
        static JsonObject Transfer(GameServer server) => Kept(server, "transfer", "user_data_entry").AsObject();

        [Api("user_data_entry")]
        static void DataEntry(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"] = Transfer(server).DeepClone();

        [Api("user_data_pass")]
        static void DataPass(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            Transfer(server)["pass"] = request["pass"];
            result["data"] = Transfer(server).DeepClone();
        }

        /// <summary>The account whose transfer id and password were sent: the player's once a password is
        /// set (user_device.json's user, with this file's tutorial_id, done), or one of accounts in the
        /// data file; kept as this device's (udid) for user_device. Else the refusal the data file gives.</summary>
        [Api("user_data_copy")]
        static void DataCopy(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var device = server.Load("user_device")["data"];
            var mine = Transfer(server).DeepClone().AsObject();
            mine["user_id"] = device["user_id"].ToString();
            mine["tutorial_id"] = result["data"]["tutorial_id"].DeepClone();
            mine["play_id"] = device["play_id"].ToString();
            var account = result["accounts"].AsArray().Append(mine).FirstOrDefault(a => a["pass"].ToString() != "" && a["trancefar_id"].ToString() == request["trancefar_id"] && a["pass"].ToString() == request["pass"]);
            if (account == null)
            {
                result["errorCode"] = result["refusal"]["errorCode"].DeepClone();
                result["errorMsg"] = result["refusal"]["errorMsg"].DeepClone();
                return;
            }
            foreach (var key in new[] { "user_id", "tutorial_id", "play_id" }) result["data"][key] = account[key].DeepClone();
            server.State.Saved["device." + request["udid"]] = result["data"].DeepClone();
        }
    }
}
