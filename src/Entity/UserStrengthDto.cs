/*
 * Shapes the level-up and awakening responses for units and weapons. Level-up responses pair a
 * LvUpInfo summary with a table of LevelList rows; awakening responses carry an AwakeInfo with its
 * gold and material list. Every response here returns a weapon list.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserStrengthDto
    {
        [System.Serializable]
        public class UserStrengthInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<UnitEntity.UnitInfo> unit_list;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        [System.Serializable]
        public class UserUnitLvupInfo
        {
            public string api_name;
            public string user_id;
            /// <summary>
            /// Unlike the other response classes here, this one has no user_info and returns
            /// unit_info instead.
            /// </summary>
            public LvUpInfo lvup_info;
            /// <summary>
            /// Each LevelList row carries lv, next_exp, atk and hp as strings.
            /// </summary>
            public List<LevelList> lv_list;
            public UnitEntity.UnitInfo unit_info;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        [System.Serializable]
        public class UserUnitAwakeInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public AwakeInfo unit_awake_info;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        [System.Serializable]
        public class UserWeaponLvupInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public LvUpInfo lvup_info;
            public List<LevelList> lv_list;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        [System.Serializable]
        public class UserWeaponAwakeInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public AwakeInfo weapon_awake_info;
            public List<WeaponEntity.WeaponInfo> weapon_list;
        }

        [System.Serializable]
        public class LvUpInfo
        {
            public string lv;
            public string max_lv;
            public string exp;
            /// <summary>
            /// exp and next_exp are strings; a bar fill like "300" of "1000" needs parsing to give
            /// 0.3.
            /// </summary>
            public string next_exp;
        }
        
        [System.Serializable]
        public class LevelList
        {
            /// <summary>
            /// Rows stay in list order; nothing here sorts them by lv, which is itself a string.
            /// </summary>
            public string lv;
            public string next_exp;
            public string atk;
            public string hp;
        }

        [System.Serializable]
        public class AwakeInfo
        {
            public string awake_rank;
            public string max_lv;
            public string gold;
            /// <summary>
            /// Each entry names a weapon_id with a rarity and an item_count, all strings.
            /// </summary>
            public List<MaterialList> material_list;
        }
        
        [System.Serializable]
        public class MaterialList
        {
            public string weapon_id;
            public string rarity;
            public string item_count;
        }
    }
}
