using System.Collections.Generic;
using Entity;

namespace Entity
{
    /// <summary>
    /// The gacha replies: the group list (user_gacha_list, which also carries the shop), one
    /// group's entries (user_gacha) and a draw (user_gacha_exec).
    /// </summary>
    public class UserGachaDto
    {
        /// <summary>
        /// The gacha list reply. The shop screen lives in the gacha scene and reads its groups
        /// and items from here too.
        /// </summary>
        [System.Serializable]
        public class UserGachaListInfo
        {
            public UserInfoEntity.UserInfo user_info;
            public List<GachaGroupInfo> gacha_group_list;
            public List<UserShopDto.ShopGroupInfo> shop_group_list;
            public List<UserShopDto.ShopInfo> shop_list;
        }

        /// <summary>
        /// One banner of the list. gacha_type_id and money_type_id are ints here.
        /// </summary>
        [System.Serializable]
        public class GachaGroupInfo
        {
            public string gacha_group_id;
            public int gacha_type_id;
            public string name;
            public string image_id;
            public int money_type_id;
            public string open_schedule;
            public string disable_flag;
        }

        /// <summary>
        /// One group's reply: its draw buttons (gacha_list), rates, notes and banners. The flags
        /// are "0"/"1" strings.
        /// </summary>
        [System.Serializable]
        public class UserGachaInfo
        {
            public string gacha_group_id;
            public List<GachaInfo> gacha_list;
            public GachaRateInfo gacha_rate_info;
            public GachaDetail gacha_detail;
            /// <summary>
            /// Banner and pick-up ids, as text.
            /// </summary>
            public List<string> gacha_banner_list;
            public List<string> gacha_pickup_list;
            public List<PeepngInfo> gacha_peeping_list;
            public string new_pickup_flag;
            public string boost_hac_flag;
            public string boost_hac_last_time;
            public string selection_flag;
            /// <summary>
            /// "0" until a unit is chosen for a selection gacha.
            /// </summary>
            public string selection_unit_id;
            public string loto_list_flag;
            public string gacha_reset_flag;
        }

        /// <summary>
        /// One draw button. Counts and costs are strings (money_type_id too): parse them before
        /// arithmetic.
        /// </summary>
        [System.Serializable]
        public class GachaInfo
        {
            public string gacha_id;
            public string gacha_count;
            public string max_gacha_count;
            public string gacha_count_text;
            public string exec_count;
            public string money;
            public string money_type_id;
            public string money_rarity;
            public string buy_type_name;
            public string item_name;
            public string item_count;
            public string disable_flag;
            public string disable_msg;
            public string product_id;
            /// <summary>
            /// Not in the reply: UserGachaApi copies them from the entry's group.
            /// </summary>
            public string gachaGroupId;
            public int gachaTypeId;
            public string gachaName;
        }

        /// <summary>
        /// box_no is set only for a box gacha; item_count is what the box still holds.
        /// </summary>
        [System.Serializable]
        public class GachaRateInfo
        {
            public string box_no;
            public string item_count;
            public List<GachaRarityInfo> gacha_rarity_list;
        }

        /// <summary>
        /// One rarity's share; rate is text such as "3.00%".
        /// </summary>
        [System.Serializable]
        public class GachaRarityInfo
        {
            public string rarity;
            public string rate;
            public List<GachaLotoInfo> loto_list;
        }

        /// <summary>
        /// One prize of a rarity. file_type_id is text here ("10" unit, "30" weapon).
        /// </summary>
        [System.Serializable]
        public class GachaLotoInfo
        {
            public string file_type_id;
            public string item_name;
            public string image_id;
            public string unit_image_id;
            public string attribute_id;
            public string rate;
        }

        [System.Serializable]
        public class GachaDetail
        {
            public string detail_text;
        }

        /// <summary>
        /// One picture or movie of the peeping gallery; file_type_id is an int here.
        /// </summary>
        [System.Serializable]
        public class PeepngInfo
        {
            public string gacha_group_id;
            public int file_type_id;
            public string file_name;
            public string sub_folder;
            public string extention;
        }

        /// <summary>
        /// The draw reply.
        /// </summary>
        [System.Serializable]
        public class UserGachaExec
        {
            public UserInfoEntity.UserInfo user_info;
            public List<GachaExecInfo> gacha_exec_list;
        }

        /// <summary>
        /// One drawn prize. Every field is text, file_type_id included; new_flag "1" is a unit
        /// drawn for the first time.
        /// </summary>
        [System.Serializable]
        public class GachaExecInfo
        {
            public string file_type_id;
            public string rarity;
            public string attribute_id;
            public string name;
            public string unit_name;
            public string unit_image_id;
            public string weapon_image_id;
            public string item_image_id;
            public string new_flag;
            public string comment;
        }
    }
}
