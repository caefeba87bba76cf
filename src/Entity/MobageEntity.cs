/*
 * Holds serializable payment shapes, the item offered for purchase and the response to a payment,
 * plus an ItemType enum that numbers item kinds.
 */
using UnityEngine;
using Entity;


namespace Entity
{
    public class MobageEntity {
        /// <summary>
        /// Money is 1, so ShopItem is 2 and GachaItem 3; casting a member to int gives the number
        /// to compare with PaymentItemInfo.itemTypeId.
        /// </summary>
        public enum ItemType
        {
            Money = 1,
            ShopItem,
            GachaItem            
        }

        [System.Serializable]
        public class PaymentItemInfo
        {
            public string itemId;
            public int itemTypeId;
            public string itemName;
            public string point;
            public int quantity;
            public string imageUrl;
            public string description;
            public string hash;
        }

        [System.Serializable]
        public class PaymentResponse
        {
            public string paymentType;
            public string orderId;
            public string responseCode;
        }
    }
}
