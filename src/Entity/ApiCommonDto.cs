using System.Collections.Generic;
using UnityEngine;
using Manager;

namespace Entity
{
    /// <summary>
    /// The request API's reply shape, and what the replies left for the screens to read: each
    /// request stores its data here, and the next scene reads it.
    /// </summary>
    public class ApiCommonDto
    {
        /// <summary>
        /// The reply of every request; data is the screen's JSON as text.
        /// </summary>
        [System.Serializable]
        public class ResultInfo
        {
            public string errorCode;
            public string errorMsg;
            public string data;
            public string store_url;
        }

        [System.Serializable]
        public class BaseInfo
        {
            public UserInfoEntity.UserInfo user_info;
        }

        /// <summary>
        /// The content download list.
        /// </summary>
        [System.Serializable]
        public class DownloadInfo
        {
            public List<ContentsEntity.ContentsInfo> contents_list;
        }

        public static string sessionTime = string.Empty;
        public static string contentsTime = string.Empty;
        public static bool tutorialFlag = false;
        public static int questViewTypeId = 1;

        public static string _deckId = "1";
        public static string _questId = string.Empty;
        public static string _storyId = string.Empty;
        public static string _storyToSceneName = string.Empty;
        public static string _friendUserId = string.Empty;
        public static string _friendUnitId = string.Empty;
        public static string _ticketFlag = string.Empty;

        public static UserDeviceDto.DeviceInfo deviceInfo;
        public static UserDeviceDto.DataCopyInfo dataCopyInfo;
        public static DownloadInfo downloadInfo;

        public static UserHomeDto.UserHomeInfo userHomeInfo;
        public static UserProfileDto.UserProfileInfo userProfileInfo;
        public static UserFriendDto.UserFriendInfo userFriendInfo;
        public static UserMissionDto.UserMissionInfo userMissionInfo;
        public static UserGiftDto.UserGiftInfo userGiftInfo;
        public static UserHelpDto.UserHelpInfo userHelpInfo;
        public static UserQuestDto.UserQuestMap userQuestMapInfo;
        public static UserQuestDto.UserQuestEvent userQuestEventInfo;
        public static UserBattleDto.BattleInfo userBattleInfo;
        public static UserStoryDto.UserStoryInfo userStoryInfo;
        public static UserListDto.UserListInfo userListInfo;
        public static UserListDto.UserCollectionInfo userCollectionInfo;
        public static UserDeckDto.UserDeckInfo userDeckInfo;
        public static UserStrengthDto.UserStrengthInfo userStrengthInfo;
        public static UserGachaDto.UserGachaListInfo userGachaListInfo;

        /// <summary>
        /// Called before a scene loads. Every reply here is read by the scene it was fetched for
        /// or by a later one, so all of them stay.
        /// </summary>
        public static void DeleteJsonData(string sceneName)
        {
        }

        /// <summary>
        /// The OK of a "data could not be read" popup: back to the title.
        /// </summary>
        public static void DataLoadError()
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
            NextSceneManager._nextSceneName = "SCENE_START";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
    }
}
