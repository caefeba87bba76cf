/*
 * Shapes a story response: its overview and flags, unit_list as plain strings, and content files
 * as ContentsInfo records.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserStoryDto
    {
        [System.Serializable]
        public class UserStoryInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public string story_id;
            /// <summary>
            /// An int, whereas StoryInfo.story_type_id is a string.
            /// </summary>
            public int story_type_id;
            public string overview;
            public string aduld_flag;
            public string sound_flag;
            public List<string> unit_list;
            public List<ContentsEntity.ContentsInfo> contents_list;
        }
    }
}
