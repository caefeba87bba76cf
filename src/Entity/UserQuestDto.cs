/*
 * Shapes quest screens: the chapter map with quest groups, event quest groups, and the quest list
 * with decks, friend units, items and event details. EventInfo nests rankings, ranking rewards,
 * point rewards and a ParentBossInfo. Most numbers are strings, so callers parse before comparing;
 * x_position and y_position are floats, and a few ids and flags are ints or a bool.
 */
using System.Collections.Generic;
using Entity;
using UnityEngine.EventSystems;

namespace Entity
{
    public class UserQuestDto
    {
        #region Object
        [System.Serializable]
        public class UserQuestMap
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<MapInfo> map_list;
            public List<QuestGroupInfo> quest_group_list;
        }

        [System.Serializable]
        public class UserQuestEvent
        {
            public string api_name;
            public string user_id;
            /// <summary>
            /// A string, like every other flag in this file.
            /// </summary>
            public string boss_open_flag;
            public UserInfoEntity.UserInfo user_info;
            public List<QuestGroupInfo> quest_group_list;
        }

        [System.Serializable]
        public class UserQuestInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<QuestInfo> quest_list;
            /// <summary>
            /// Reuses DeckEntity.DeckInfo, so each deck carries full UnitInfo and WeaponInfo
            /// records.
            /// </summary>
            public List<DeckEntity.DeckInfo> deck_list;
            public List<FriendUnitInfo> friend_unit_list;
            public List<ItemEntity.ItemInfo> item_list;
            public EventInfo event_info;
        }

        [System.Serializable]
        public class MapInfo
        {
            public string chapter_id;
            public string chapter_name;
            public string open_flag;
        }

        [System.Serializable]
        public class QuestGroupInfo
        {
            public string quest_group_id;
            public string title;
            public string open_flag;
            public string open_schedule;
            /// <summary>
            /// Floats, unlike the string fields around them; they are kept as read, with no scaling
            /// here.
            /// </summary>
            public float x_position;
            public float y_position;
            public string tab_type_id;
            public string rarity;
        }

        [System.Serializable]
        public class QuestInfo
        {
            /// <summary>
            /// A QuestInfo created with new starts with quest_open true, while its other fields
            /// start null or 0.
            /// </summary>
            public bool quest_open = true;
            public string quest_id;
            public string quest_no;
            public string quest_title;
            public string quest_status;
            /// <summary>
            /// stamina, play_count and max_play_count are strings; a remaining-play check must
            /// parse them, e.g. "3" of "5" leaves 2.
            /// </summary>
            public string stamina;
            public string play_count;
            public string max_play_count;
            public string friend_flag;
            public string ticket_flag;
            public string continue_flag;
            public int attribute_id;
            public string description;
        }

        [System.Serializable]
        public class EventInfo
        {
            public string point;
            public string event_open_flag;
            public string shop_flag;
            public string gacha_flag;
            public List<ItemEntity.ItemInfo> item_list;
            /// <summary>
            /// A list of plain strings, unlike UserHomeInfo.banner_list, which holds BannerInfo
            /// records.
            /// </summary>
            public List<string> banner_list;
            public string ranking_flag;
            public string reward_flag;
            /// <summary>
            /// Both ranking lists use RankingInfo, so a row has the same fields in either.
            /// </summary>
            public List<RankingInfo> total_ranking_list;
            public List<RankingInfo> my_ranking_list;
            public List<RankingRewardInfo> ranking_reward_list;
            public List<PointRewardInfo> point_reward_list;
            public ParentBossInfo parent_boss_info;
        }

        [System.Serializable]
        public class RankingInfo
        {
            public string rank;
            public string point;
            public string user_id;
            public string user_name;
            public string image_id;
            public string rarity;
            public string attribute_id;
            public string awake_rank;
        }

        [System.Serializable]
        public class RankingRewardInfo
        {
            /// <summary>
            /// The bounds are strings; a rank of 7 falls between "5" and "10" only after both are
            /// parsed, since as text "7" is greater than "10".
            /// </summary>
            public string rank_from;
            public string rank_to;
            public List<RewardEntity.RewardInfo> reward_list;
        }

        [System.Serializable]
        public class PointRewardInfo
        {
            public string point;
            public string receive_flag;
            public string reward_name;
            public string reward_count;
            public int file_type_id;
            public string image_id;
            public string rarity;
            public string attribute_id;
        }
        [System.Serializable]
        public class UserQuestEventReward
        {
            public string api_name;
            public string user_id;
            public List<RewardEntity.RewardInfo> reward_list;
        }

        [System.Serializable]
        public class UserStaminaRecovery
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<ItemEntity.ItemInfo> item_list;
        }

        [System.Serializable]
        public class FriendUnitInfo
        {
            public string attribute_id;
            /// <summary>
            /// Pairs one attribute_id with a list of FriendInfo entries.
            /// </summary>
            public List<UserInfoEntity.FriendInfo> friend_list;
        }

        [System.Serializable]
        public class ParentBossInfo
        {
            /// <summary>
            /// Both are strings; parsed, "2500" over "10000" gives a 0.25 fill.
            /// </summary>
            public string max_hp;
            public string hp;
        }
        #endregion
    }
}
