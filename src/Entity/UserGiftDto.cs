using System.Collections.Generic;
using Entity;

namespace Entity
{
    /// <summary>
    /// The present box replies (user_gift, user_gift_get, user_serial_entry).
    /// </summary>
    public class UserGiftDto
    {
        [System.Serializable]
        public class UserGiftInfo
        {
            public UserInfoEntity.UserInfo user_info;
            public List<GiftInfo> gift_list;
            /// <summary>
            /// "1" shows the serial code tab.
            /// </summary>
            public string serial_flag;
            /// <summary>
            /// After a claim: what was received, and what the holding limits turned away.
            /// </summary>
            public List<GiftInfo> receive_list;
            public List<GiftInfo> unreceive_list;
        }

        /// <summary>
        /// One present. file_type_id is an int (10 unit, 13 set, 30 weapon, 40 item); the other
        /// fields are strings. A claim sends the chosen presents back whole, gift_id naming each.
        /// </summary>
        [System.Serializable]
        public class GiftInfo
        {
            public string gift_id;
            public string title;
            public string item_name;
            public string limit_date;
            /// <summary>
            /// "0" not yet received, "1" received.
            /// </summary>
            public string receive_flag;
            public int file_type_id;
            public string image_id;
            public string rarity;
            public string attribute_id;
            public string receive_name;
            public string comment;
            /// <summary>
            /// The contents of a set (file_type_id 13).
            /// </summary>
            public List<ItemEntity.ItemInfo> gift_list;
        }
    }
}
