/*
 * Defines the player's own summary, UserInfo, where every value is a string, and FriendInfo, a
 * friend entry whose status is its only int.
 */
namespace Entity
{
    public class UserInfoEntity
    {
        [System.Serializable]
        public class UserInfo
        {
            public string user_name;
            public string player_lv;
            public string exp_text;
            public string exp_rate;
            /// <summary>
            /// stamina and stamina_max are strings, so a gauge like "40" of "120" must be parsed to
            /// 40 and 120 before dividing.
            /// </summary>
            public string stamina;
            public string stamina_max;
            public string stamina_time;
            public string stamina_full_time;
            public string max_friend;
            public string login_date_id;
            public string login_date;
            public string unit_id;
            public string gold;
            public string total_money;
            public string free_money;
            public string charge_money;
            public string user_code;
            public string max_weapon;
            public string tutorial_flag;
        }

        [System.Serializable]
        public class FriendInfo
        {
            public string user_id;
            public string user_name;
            public string player_lv;
            /// <summary>
            /// Set to 0 explicitly, the same value an int field starts with anyway.
            /// </summary>
            public int status = 0;
            public string login_date_id;
            public string login_date;
            public string unit_id;
            public string unit_lv;
            public string unit_name;
        }
    }
}
