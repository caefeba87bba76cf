/*
 * Groups serializable shapes for an inspection record and for payments, plus two plain holders for
 * settings and tokens. PaymentItemInfo has the same fields as MobageEntity.PaymentItemInfo, while
 * PaymentResponse here carries payment_id where Mobage's carries orderId.
 */
using UnityEngine;
using Entity;

namespace Entity
{
    public class TorvatraEntity {
        [System.Serializable]
        public class Inspection
        {
            public string appId;
            public string authorId;
            public string ownerId;
            public string data;
            public string status;
            public string textId;
            public string inputText;
            public string ctime;
            public string mtime;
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
            /// <summary>
            /// Snake_case among camelCase siblings, so a serialized key must be spelled payment_id
            /// to fill it.
            /// </summary>
            public string payment_id;
            public string responseCode;
        }
        /// <summary>
        /// Keeps client and consumer credentials, a redirect and a game server address as strings;
        /// nothing here sets them, so a new instance has them all null.
        /// </summary>
        public class OlgSetting {
            public string clientId;
            public string clientSecret;
            public string redirect;

            public string gameserverUrl;

            public string consumerKey;
            public string consumerSecret;
            public string appId;
        }
        public class OlgJsonEntity {
            public string oauthToken;
            public string oauthTokenSecret;
            public string olgid;
            public string st;
        }
    }
}
