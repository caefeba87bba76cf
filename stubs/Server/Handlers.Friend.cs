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

        /// <summary>The name the player entered or changed this run, in an answer's header.</summary>
        static void Header(GameServer server, JsonObject result)
        {
            if (server.State.UserName != null && result["data"]["user_info"] is JsonObject info) info["user_name"] = server.State.UserName;
        }

        [Api("user_friend")]
        static void Friend(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            result["data"]["friend_list"] = Friends(server).DeepClone();
            Header(server, result);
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
            Header(server, result);
        }

        /// <summary>The support units of the friend asked for (units in the data file).</summary>
        [Api("user_friend_detail")]
        static void FriendDetail(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var units = result["units"][request["friend_user_id"]];
            if (units != null) result["data"]["friend_unit_list"] = units.DeepClone();
        }

        [Api("user_profile")]
        static void Profile(GameServer server, JsonObject result, Dictionary<string, string> request) => Header(server, result);

        [Api("user_help")]
        static void Help(GameServer server, JsonObject result, Dictionary<string, string> request) => Header(server, result);

        /// <summary>Keeps the new name for the run and answers the header with it.</summary>
        [Api("user_name_update")]
        static void NameUpdate(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            server.State.UserName = request["user_name"];
            Header(server, result);
        }

        /// <summary>The data file's response_text with each {field} of the request put in.</summary>
        [Api("user_inquiry")]
        static void Inquiry(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var text = result["data"]["response_text"].ToString();
            foreach (var field in request) text = text.Replace("{" + field.Key + "}", field.Value);
            result["data"]["response_text"] = text;
        }

        /// <summary>This device's transfer id, with the password set this run ("" before).</summary>
        [Api("user_data_entry")]
        static void DataEntry(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            result["data"]["pass"] = server.State.Saved.TryGetValue("data_pass", out var pass) ? pass.ToString() : "";
        }

        [Api("user_data_pass")]
        static void DataPass(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            server.State.Saved["data_pass"] = request["pass"];
            result["data"]["pass"] = request["pass"];
        }

        /// <summary>The account whose transfer id and password were sent (accounts in the data file);
        /// else the refusal the data file gives.</summary>
        [Api("user_data_copy")]
        static void DataCopy(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var account = result["accounts"].AsArray().FirstOrDefault(a => a["trancefar_id"].ToString() == request["trancefar_id"] && a["pass"].ToString() == request["pass"]);
            if (account == null)
            {
                result["errorCode"] = result["refusal"]["errorCode"].DeepClone();
                result["errorMsg"] = result["refusal"]["errorMsg"].DeepClone();
                return;
            }
            foreach (var key in new[] { "user_id", "tutorial_id", "play_id" }) result["data"][key] = account[key].DeepClone();
        }
    }
}
