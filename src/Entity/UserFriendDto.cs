using System.Collections.Generic;
using Entity;

namespace Entity
{
    /// <summary>
    /// The friend replies. The support units' reply is UserProfileDto.UserFriendUnitInfo.
    /// </summary>
    public class UserFriendDto
    {
        /// <summary>
        /// The friend list (user_friend, user_friend_update): every entry's status tells its tab.
        /// </summary>
        [System.Serializable]
        public class UserFriendInfo
        {
            public UserInfoEntity.UserInfo user_info;
            public List<UserInfoEntity.FriendInfo> friend_list;
        }

        /// <summary>
        /// The search reply: friend_list is the one player found, or null when none matched.
        /// </summary>
        [System.Serializable]
        public class UserFriendSearch
        {
            public UserInfoEntity.FriendInfo friend_list;
        }

        /// <summary>
        /// A friend's support units, one per attribute.
        /// </summary>
        [System.Serializable]
        public class UserFriendDetail
        {
            public List<UserProfileDto.UserProfileUnitInfo> friend_unit_list;
        }
    }
}
