/*
 * Shapes profile data: the profile summary with unit and weapon counts, friend units paired with
 * an attribute id, and payment and gacha histories. The gacha history nests one level, with each
 * GachaGroupLog holding its GachaLog entries under one name and date.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserProfileDto
    {
        [System.Serializable]
        public class UserProfileInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            /// <summary>
            /// Both counts are strings, so parse them before any arithmetic.
            /// </summary>
            public string unit_count;
            public string weapon_count;
        }

        [System.Serializable]
        public class UserFriendUnitInfo
        {
            public string api_name;
            public string user_id;
            /// <summary>
            /// Pairs each UnitInfo with an attribute_id, while unit_list holds bare UnitInfo
            /// entries.
            /// </summary>
            public List<UserProfileUnitInfo> friend_unit_list;
            public List<UnitEntity.UnitInfo> unit_list;
        }

        [System.Serializable]
        public class UserProfileUnitInfo
        {
            public string attribute_id;
            public UnitEntity.UnitInfo unit_info;
        }

        [System.Serializable]
        public class UserPaymentLog
        {
            public string api_name;
            public string user_id;
            public List<PaymentLog> payment_list;
        }

        [System.Serializable]
        public class PaymentLog 
        {
            public string payment_date;
            public string platform_name;
            /// <summary>
            /// money is a string, so a total across payment_list needs each entry parsed, e.g.
            /// "120" and "480" summing to 600.
            /// </summary>
            public string money;
            public string item_name;
        }
        [System.Serializable]
        public class UserGachaLog {
            public string api_name;
            public string user_id;
            public List<GachaGroupLog> gacha_log;
        }

        [System.Serializable]
        public class GachaGroupLog
        {
            public string gacha_name;
            public string regist_date;
            public List<GachaLog> gacha_list;
        }

        [System.Serializable]
        public class GachaLog {
            public string name;
            public string rarity;
            public string state;
            public string unit_name;
        }
    }
}
