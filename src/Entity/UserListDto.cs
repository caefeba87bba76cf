/*
 * Shapes the owned-items list response and the collection response; the collection adds
 * story_list, a tree of StoryInfo where each story can hold child stories.
 */
using System.Collections.Generic;
using Entity;

namespace Entity
{
    public class UserListDto
    {
        [System.Serializable]
        public class UserListInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<UnitEntity.UnitInfo> unit_list;
            public List<WeaponEntity.WeaponInfo> weapon_list;
            public List<ItemEntity.ItemInfo> item_list;
        }

        [System.Serializable]
        public class UserCollectionInfo
        {
            public string api_name;
            public string user_id;
            public UserInfoEntity.UserInfo user_info;
            public List<UnitEntity.UnitInfo> unit_list;
            public List<WeaponEntity.WeaponInfo> weapon_list;
            public List<ItemEntity.ItemInfo> item_list;
            public List<StoryInfo> story_list;
        }

        [System.Serializable]
        public class StoryInfo
        {
            public string story_id;
            public string story_type_id;
            public string name;
            public string quest_group_id;
            public string quest_id;
            public string quest_no;
            public string title;
            public string aduld_flag;
            /// <summary>
            /// Each story may hold child stories of the same type, so a walk must recurse or loop
            /// to any depth; a null list here leaves no children to visit.
            /// </summary>
            public List<StoryInfo> story_list;
        }
    }
}
