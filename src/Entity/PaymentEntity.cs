/*
 * Defines PaymentInfo, a price entry whose amounts are strings, and PurchaseInfo, a store purchase
 * with an int local price.
 */
namespace Entity
{
    public class PaymentEntity
    {
        [System.Serializable]
        public class PaymentInfo
        {
            public string payment_id;
            public string platform_id;
            public string store_id;

            public string price;
            public string price_cp;
            public string money;
            public string payment_name;
        }

        [System.Serializable]
        public class PurchaseInfo
        {
            public string storeId;
            public string isoCurrencySymbol;
            /// <summary>
            /// An int, unlike the string prices in PaymentInfo.
            /// </summary>
            public int priceInLocalCurrency;
        }
    }
}
