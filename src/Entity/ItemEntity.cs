/*
 * Defines ItemInfo, a serializable item record nested in ItemEntity, so other code names it
 * ItemEntity.ItemInfo.
 */
using UnityEngine;
using Entity;

namespace Entity
{
    public class ItemEntity
    {
        [System.Serializable]
        public class ItemInfo
        {
            public string item_id;
            public string item_type_id;
            public string rarity;
            public string item_name;
            public string description;
            /// <summary>
            /// item_count, max_count and gold are strings, so as text "10" orders before "9" unless
            /// they are parsed first.
            /// </summary>
            public string item_count;
            public string max_count;
            public string gold;
            public string sell_flag;
            public int file_type_id;
            public string image_id;
        }
    }
}
