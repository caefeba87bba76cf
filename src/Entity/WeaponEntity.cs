/*
 * Describes weapons as serializable data: WeaponInfo is the full weapon record, and
 * PostWeaponDeckInfo with PostWeaponInfo is a slimmer shape that lists weapons per deck type by
 * user_weapon_id alone.
 */
using System.Collections.Generic;

namespace Entity
{
    public class WeaponEntity
    {
        [System.Serializable]
        public class WeaponInfo
        {
            public string user_weapon_id;
            public string weapon_id;
            public string weapon_name;
            public string lv;
            public string max_lv;
            public string exp;
            public string max_exp;
            public string material_exp;
            public string attribute_id;
            public string attribute_name;
            public string weapon_type_id;
            public string weapon_type_name;
            public string rarity;
            public string awake_rank;
            public string max_awake_rank;
            public string image_id;
            public string hp;
            public string atk;
            public string lock_flag;
            /// <summary>
            /// deck_type_id and the main and sub type ids are ints, while lv, exp and stats are
            /// strings.
            /// </summary>
            public int deck_type_id;
            public int main_deck_type_id;
            /// <summary>
            /// The main_ and sub_ fields form two parallel skill slots with the same five fields
            /// each.
            /// </summary>
            public int main_effect_type_id;
            public int main_skill_status;
            public string main_skill_name;
            public string main_skill_description;
            public int sub_deck_type_id;
            public int sub_effect_type_id;
            public int sub_skill_status;
            public string sub_skill_name;
            public string sub_skill_description;
            public string skill_lv;
            public string max_skill_lv;
            public string gold;
            public string regist_date;
            public string display_flag;
        }

        [System.Serializable]
        public class PostWeaponInfo
        {
            public string user_weapon_id;
        }

        [System.Serializable]
        public class PostWeaponDeckInfo
        {
            /// <summary>
            /// A string here while WeaponInfo.deck_type_id is an int, so building this from a
            /// WeaponInfo needs a conversion such as ToString().
            /// </summary>
            public string deck_type_id;
            public List<PostWeaponInfo> weapon_list;
        }
    }
}
