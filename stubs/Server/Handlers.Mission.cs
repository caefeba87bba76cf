// The server stand-in's answers for the missions: the run's missions, and their rewards.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    static partial class Handlers
    {
        /// <summary>The run's mission groups: user_mission.json's, with the rewards received since.</summary>
        static JsonArray Missions(GameServer server) => Kept(server, "mission_list", "user_mission", "mission_list").AsArray();

        [Api("user_mission")]
        static void Mission(GameServer server, JsonObject result, Dictionary<string, string> request)
            => result["data"]["mission_list"] = Missions(server).DeepClone();

        /// <summary>A finished mission (status 1) becomes received (2) and answers its reward, its gold or
        /// CORE going to the player's record; any other is refused.</summary>
        [Api("user_mission_reward")]
        static void MissionReward(GameServer server, JsonObject result, Dictionary<string, string> request)
        {
            var mission = Missions(server).SelectMany(g => g["mission_info"].AsArray()).FirstOrDefault(m => m["mission_id"].ToString() == request["mission_id"]);
            if (mission == null || (int)mission["mission_status"] != 1)
            {
                result["errorCode"] = "1000";
                result["errorMsg"] = "受け取れる報酬がありません";
                return;
            }
            mission["mission_status"] = 2;
            Give(server, mission["reward_list"]["reward_name"].ToString(), Int(mission["reward_list"]["reward_count"]));
            result["data"]["reward_list"] = new JsonArray(mission["reward_list"].DeepClone());
        }
    }
}
