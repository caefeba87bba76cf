using System.Collections.Generic;

namespace Entity
{
    /// <summary>
    /// The battle's reply shapes: the quest start reply (the battle to play), the quest end reply
    /// (the result screen) and the battle log sent with the quest end.
    /// </summary>
    public class UserBattleDto
    {
        /// <summary>
        /// The user_quest_start reply.
        /// </summary>
        [System.Serializable]
        public class BattleInfo
        {
            public BattleViewInfo view_info;
            public List<WaveInfo> battle_wave_info;
            public List<UnitEntity.UnitBattleInfo> battle_unit_list;
            public List<GumbitInfo> battle_gumbit_list;
            public UserInfoEntity.UserInfo user_info;
        }

        [System.Serializable]
        public class BattleViewInfo
        {
            /// <summary>
            /// Not in the reply: where the client stands with this battle.
            /// </summary>
            public BattleStatus battleStatus;
            public string stage_title;
            public string stage_name;
            public string battle_bg_id;
            /// <summary>
            /// 3 and 4 are event battles (event BGM, big boss); tab_type_id 2 is a big boss too.
            /// </summary>
            public int event_type_id;
            public int tab_type_id;
            public int clear_count;
            /// <summary>
            /// "0" when the quest has no such story.
            /// </summary>
            public string wave_start_story_id;
            public string wave_end_story_id;
            public string clear_story_id;
        }

        /// <summary>
        /// One wave: its monsters (the boss last) and how many rewards it drops.
        /// </summary>
        [System.Serializable]
        public class WaveInfo
        {
            public List<UnitEntity.MonsterInfo> monster_list;
            public int reward_count;
        }

        /// <summary>
        /// One line of a gambit (see BattleGumbit): when its condition holds, the unit takes its
        /// action on the target order given.
        /// </summary>
        [System.Serializable]
        public class GumbitInfo
        {
            public string gambit_id;
            /// <summary>
            /// GumbitStateType, and its value (an HP percent, a turn, an effect type).
            /// </summary>
            public int state_type_id;
            public int state_param;
            /// <summary>
            /// GumbitActionType.
            /// </summary>
            public int actionType;
            /// <summary>
            /// GumbitTarget: the BattleView.TargetSearch order.
            /// </summary>
            public int target_pattern_id;
            /// <summary>
            /// Effect types, the preferred first, that pick between two ready active skills.
            /// </summary>
            public List<int> skill_pattern_list;
        }

        /// <summary>
        /// The log of one wave, sent as result_data with the quest end.
        /// </summary>
        [System.Serializable]
        public class BattleLog
        {
            public int battle_step;
            public int turn;
            public int total_damage;
            public int chain_count;
            public List<BattleUnitLog> unit_log = new List<BattleUnitLog>();
        }

        [System.Serializable]
        public class BattleUnitLog
        {
            public string unit_id;
            public int damage;
            public int attack_count;
            public int skill_count;
            public int sp_count;
        }

        /// <summary>
        /// The user_quest_end reply.
        /// </summary>
        [System.Serializable]
        public class BattleResultInfo
        {
            public BattleResultViewInfo view_info;
            public ExpInfo player_exp_info;
            public List<ExpInfo> unit_exp_info;
            public List<RewardEntity.RewardInfo> reward_list;
            public EventInfo event_info;
            public UserInfoEntity.FriendInfo friend_info;
            public string traking_id;
        }

        [System.Serializable]
        public class BattleResultViewInfo
        {
            public string player_exp;
            public string unit_exp;
            public string gold;
            public string friend_apply_flag;
            public string quest_group_complete_flag;
        }

        /// <summary>
        /// Experience before and after the battle, of the player (with stamina) or of one unit.
        /// </summary>
        [System.Serializable]
        public class ExpInfo
        {
            public string unit_id;
            public string rarity;
            public string attribute_id;
            public string awake_rank;
            public int before_lv;
            public int after_lv;
            public int before_exp;
            public int after_exp;
            public int before_next_exp;
            public int after_next_exp;
            public int before_stamina;
            public int after_stamina;
            public string quest_open_flag;
        }

        [System.Serializable]
        public class EventInfo
        {
            /// <summary>
            /// null when the quest is not an event's.
            /// </summary>
            public string total_score;
            public List<ScoreInfo> score_list;
        }

        [System.Serializable]
        public class ScoreInfo
        {
            public string score_name;
            public string score;
        }
    }
}
