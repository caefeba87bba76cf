/*
 * Shapes a help screen response: the user's info and help groups, each group holding titled help
 * entries with detail text and a view type id.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserHelpDto
    {
        [System.Serializable]
        public class UserHelpInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<HelpGroupInfo> help_group_list;
        }

        [System.Serializable]
        public class HelpGroupInfo
        {
            public string help_group_id;
            public string help_group_name;
            public List<HelpDetail> help_list;
        }

        [System.Serializable]
        public class HelpDetail
        {
            public string help_id;
            /// <summary>
            /// A string, so checks against a numeric type must parse it or compare text.
            /// </summary>
            public string view_type_id;
            public string title;
            public string detail_text;
        }
    }
}
