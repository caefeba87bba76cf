/*
 * Describes units, monsters and their skills as serializable data. UnitInfo is a display record
 * whose numbers are kept as strings, while UnitBattleInfo and MonsterInfo carry most combat
 * numbers as ints. All three hold SpSkillInfo, ActiveSkillInfo and AutoSkillInfo; the two battle
 * types add ResistInfo lists, and only UnitBattleInfo adds GearBurstInfo. Special and active
 * skills keep their effects as SkillEffectInfo lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Entity;

namespace Entity
{
    public class UnitEntity
    {
        [System.Serializable]
        public class UnitInfo
        {
            public string unit_id;
            public string unit_name;
            /// <summary>
            /// Level, stats and experience are strings here; parse them before comparing, since as
            /// text "10" orders before "9".
            /// </summary>
            public string unit_lv;
            public string max_lv;
            public string rarity;
            public string awake_rank;
            public string max_awake_rank;
            public string attribute_id;
            public string attribute_name;
            public string style_type_id;
            public string style_type_name;
            public string weapon_type_id;
            public string weapon_type_name;
            public string hp;
            public string atk;
            public string agi;
            public string def;
            public string skill_count;
            public string spd_name;
            public string image_id;
            public string exp;
            public string next_exp;
            public string voice_actor;
            public string story_text;
            public string description;
            public string regist_date;
            public string display_flag;
            public SpSkillInfo sp_skill_info;
            public List<ActiveSkillInfo> active_skill_list;
            public List<AutoSkillInfo> auto_skill_list;
        }

        [System.Serializable]
        public class UnitBattleInfo
        {
            public string unit_id;
            public string unit_name;
            public string unit_lv;
            public string rarity;
            public int attribute_id;
            public string attribute_name;
            public int hp;
            public int atk;
            public int agi;
            /// <summary>
            /// def stays a string while hp, atk and agi are ints, so a damage formula must parse it
            /// first, e.g. int.Parse("35") before subtracting.
            /// </summary>
            public string def;
            public int cri_rate;
            public int attack_count;
            public int weapon_type_id;
            public string spd_name;
            public string image_id;
            public SpSkillInfo sp_skill_info;
            public List<ActiveSkillInfo> active_skill_list;
            public List<AutoSkillInfo> auto_skill_list;
            public List<ResistInfo> resist_list;
            /// <summary>
            /// Each entry carries a gear_no with its own atk, def, agi and cri_rate values.
            /// </summary>
            public List<GearBurstInfo> gear_burst_list;
        }

        [System.Serializable]
        public class UnitBattleResultInfo
        {
            public string unit_id;
            public string unit_name;
            public string unit_lv;
            public string rarity;
            public string attribute_id;
            public string style_type_id;
            public string image_id;
        }

        [System.Serializable]
        public class MonsterInfo
        {
            public string monster_id;
            public string monster_name;
            public string monster_lv;
            public int attribute_id;
            public int hp;
            public int atk;
            public int agi;
            public string def;
            public int cri_rate;
            public int attack_count;
            /// <summary>
            /// gambit_id and size are strings; unit_type_id is an int with no counterpart in
            /// UnitBattleInfo.
            /// </summary>
            public string gambit_id;
            public int weapon_type_id;
            public int unit_type_id;
            public string spd_name;
            public string image_id;
            public string size;
            public SpSkillInfo sp_skill_info;
            public List<ActiveSkillInfo> active_skill_list;
            public List<AutoSkillInfo> auto_skill_list;
            public List<ResistInfo> resist_list;
        }
        /// <summary>
        /// Differs from ActiveSkillInfo by carrying active_param where that type has wait_turn;
        /// both keep their effects in skill_effect_list.
        /// </summary>
        [System.Serializable]
        public class SpSkillInfo {
            public string sp_skill_id;
            public string skill_name;
            public string description;
            public int active_param;
            public int attack_count;
            public string effect_id;
            public string sound_id;
            public List<SkillEffectInfo> skill_effect_list;
        }

        [System.Serializable]
        public class ActiveSkillInfo {
            public string active_skill_id;
            public string skill_name;
            public string description;
            public int attack_count;
            public int wait_turn;
            public string effect_id;
            public string sound_id;
            public List<SkillEffectInfo> skill_effect_list;
        }

        /// <summary>
        /// Holds one effect directly in its own fields, the same ones SkillEffectInfo has, instead
        /// of a list of effects; it has both name and skill_name.
        /// </summary>
        [System.Serializable]
        public class AutoSkillInfo {
            public string auto_skill_id;
            public string name;
            public string skill_name;
            public int effect_type_id;
            public int effect_param;
            public string turn_flag;
            public int state_turn;
            public int state_rate;
            public int state_param;
            public int target_type_id;
            public int target_range_type_id;
            public int target_id;
            //スキルの二重起動識別
            public int arrayKey;
            /// <summary>
            /// camelCase among snake_case fields, so its serialized key must be spelled unitId.
            /// </summary>
            public string unitId;
        }

        /// <summary>
        /// The fields from effect_type_id to target_id mirror AutoSkillInfo's; the three fields
        /// after the comment are camelCase and start at 0 in a new instance.
        /// </summary>
        [System.Serializable]
        public class SkillEffectInfo {
            public int effect_type_id;
            public int effect_param;
            /// <summary>
            /// turn_flag is a string flag, while state_turn, state_rate and state_param are ints.
            /// </summary>
            public string turn_flag;
            public int state_turn;
            public int state_rate;
            public int state_param;
            public int target_type_id;
            public int target_range_type_id;
            public int target_id;
            public string unitId;
            //表示用パラメータ
            public int effectStart;
            public int effectEnd;
            public int bloodDamage;

        }
        
        [System.Serializable]
        public class ResistInfo
        {
            public int effect_type_id;
            public int state_rate;
            public int down_rate;
            public int hold_turn;
            
            /// <summary>
            /// camelCase, unlike the snake_case fields above; both start at 0 in a new instance.
            /// </summary>
            public int holdStart;
            public int holdEnd;
        }
        
        /// <summary>
        /// Every value is an int, so it adds straight onto UnitBattleInfo's int atk, agi and
        /// cri_rate, while def there is a string and needs parsing.
        /// </summary>
        [System.Serializable]
        public class GearBurstInfo
        {
            public int gear_no;
            public int atk;
            public int def;
            public int agi;
            public int cri_rate;
        }

        /// <summary>
        /// Why a monster's HP changes, passed to BattleMonster.UpdateHp as its popup count: a
        /// chain hit shows one popup per target and adds one to the log's chain_count.
        /// </summary>
        public static class UpdateHpReasonType
        {
            /// <summary>
            /// The class holds only this constant, valued 1.
            /// </summary>
            public const int HSKL_CHAIN = 1;
        }
    }
}
