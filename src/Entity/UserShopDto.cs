/*
 * Shapes the shop response, a list of ShopInfo entries plus the ShopGroupInfo tabs they name by
 * id, and maps two enums onto constants from ShopGroup and ShopBuyType.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserShopDto
    {
        /// <summary>
        /// The shop_group_id of each tab, as ShopGroup numbers them.
        /// </summary>
        public enum ShopGroupType
        {
            Core = ShopGroup.Core,
            Item = ShopGroup.Item,
            /// <summary>
            /// Named Change here while its value comes from ShopGroup.Swap.
            /// </summary>
            Change = ShopGroup.Swap,
            Event = ShopGroup.Event,
        }

        /// <summary>
        /// The buy_type_id of an item bought with real money (ShopBuyType.PT).
        /// </summary>
        public enum BuyType
        {
            Money = ShopBuyType.PT,
        }

        #region Object

        [System.Serializable]
        public class UserShopInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            /// <summary>
            /// Each ShopInfo names its tab by shop_group_id, so entries can be matched to
            /// shop_group_list by that string.
            /// </summary>
            public List<ShopInfo> shop_list;
            public List<ShopGroupInfo> shop_group_list; 
        }
        [System.Serializable]
        public class ShopGroupInfo
        {
            /// <summary>
            /// A string, while ShopGroupType values are ints, so one side must be converted before
            /// comparing.
            /// </summary>
            public string shop_group_id;
            public string name;
        }

        [System.Serializable]
        public class ShopInfo
        {
            public string shop_id;
            public string shop_group_id;
            public string shop_type_id;
            public string item_name;
            public string description;
            public string price;
            public string gift_flag;
            /// <summary>
            /// Also a string, so checking for BuyType.Money needs the same conversion.
            /// </summary>
            public string buy_type_id;
            public string buy_type_rarity;
            public string buy_type_name;
            public string buy_info;
            public int buy_file_type_id;
            public string item_count;
            public string item_description;
            public string limit_info;
            /// <summary>
            /// An int, unlike gift_flag, which is a string.
            /// </summary>
            public int limit_flag;
            public string price_image_id;
            public string image_id;
            public string rarity;
            public int file_type_id;
            public string detail_image_url;
            public string product_id;
        }

        #endregion
    }
}
