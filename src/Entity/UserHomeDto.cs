/*
 * Shapes the home screen responses. UserHomeInfo bundles user info, login bonus groups, banners,
 * popups and a HomeInfo of counters; UserNewsInfo carries a news list. Each login bonus group
 * nests its BonusInfo days and a single next RewardInfo.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserHomeDto
    {
        [System.Serializable]
        public class UserHomeInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<LoginBonusGroup> login_bonus_list;
            public List<BannerInfo> banner_list;
            /// <summary>
            /// Reuses BannerInfo, so popups and banners share banner_type_id, load_url and
            /// link_url.
            /// </summary>
            public List<BannerInfo> popup_list;
            public HomeInfo view_info;
        }
        [System.Serializable]
        public class HomeInfo
        {
            /// <summary>
            /// The counters here are ints, unlike the string counts in LoginBonusGroup.
            /// </summary>
            public int news_count;
            public int present_count;
            public int mission_complete_count;
            public int friend_apply_count;
            public string free_gacha_flag;
            public string last_update;
            public string home_bg_id;
        }

        [System.Serializable]
        public class LoginBonusGroup
        {
            public string bonus_type_id;
            public string login_bonus_id;
            public string login_bonus_name;
            public string week_count;
            public string date_count;
            public string support_count;
            /// <summary>
            /// point, max_point, last_point and next_point are strings; a progress ratio needs
            /// parsing, e.g. "3" over "7" gives about 0.43.
            /// </summary>
            public string point;
            public string max_point;
            public RewardEntity.RewardInfo next_reward_info;
            public string last_point;
            public string next_point;
            public List<BonusInfo> bonus_list;
        }

        /// <summary>
        /// Repeats RewardInfo's display fields except receive_type_id, adding date_count and
        /// status.
        /// </summary>
        [System.Serializable]
        public class BonusInfo
        {
            public string date_count;
            public string reward_name;
            public string reward_count;
            public int file_type_id;
            public string image_id;
            public string status;
            public string rarity;
            public string attribute_id;
        }

        [System.Serializable]
        public class BannerInfo
        {
            public string banner_id;
            public int banner_type_id;
            public string load_url;
            public string link_url;
        }

        [System.Serializable]
        public class UserNewsInfo
        {
            public string api_name;
            public string user_id;
            public List<NewsInfo> news_list;
        }

        [System.Serializable]
        public class NewsInfo
        {
            public string news_id;
            public string news_type_id;
            public string title;
            public string detail_text;
            public string display_date;
            public string image_id;
            /// <summary>
            /// banner_type_id and load_url match BannerInfo's fields of the same name; there is no
            /// link_url.
            /// </summary>
            public int banner_type_id;
            public string load_url;
        }


    }
}
