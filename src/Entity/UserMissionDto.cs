/*
 * Shapes the mission list, where each group holds its missions, and the reward response, which
 * carries a list of RewardInfo with the user's info.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserMissionDto
    {
        [System.Serializable]
        public class UserMissionInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<MissionGroupInfo> mission_list;
        }
        [System.Serializable]
        public class MissionGroupInfo
        {
            public string mission_group_id;
            public string mission_group_name;
            public List<MissionInfo> mission_info;
        }
        [System.Serializable]
        public class MissionInfo
        {
            public string mission_id;
            public string title;
            public string description;
            /// <summary>
            /// mission_status and link_type_id are ints while mission_count and complete_count are
            /// strings, so progress needs parsing first.
            /// </summary>
            public int mission_status;
            public string mission_count;
            public string complete_count;
            public int link_type_id;
            /// <summary>
            /// Holds a single RewardInfo; UserMissionReward below uses the same field name for a
            /// list.
            /// </summary>
            public RewardEntity.RewardInfo reward_list;
        }
        [System.Serializable]
        public class UserMissionReward
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<RewardEntity.RewardInfo> reward_list;
        }
    }
}
