/*
 * Holds serializable shapes for a coin balance and a payment result, plus an ItemType enum that
 * numbers item kinds.
 */
using UnityEngine;
using Entity;

namespace Entity
{
    public class HangameEntity {
        /// <summary>
        /// Numbered from 1: Money is 1, ShopItem 2 and GachaItem 3.
        /// </summary>
        public enum ItemType
        {
            Money = 1,
            ShopItem,
            GachaItem             
        }

        [System.Serializable]
        public class CoinBookResponse
        {
            public CoinBookEntry entry;
        }

        [System.Serializable]
        public class CoinBookEntry
        {
            public int balance;
        }

        [System.Serializable]
        public class PaymentResponse
        {
            public string responseCode;
            public string order_id;
            public string message;
        }
    }
}
