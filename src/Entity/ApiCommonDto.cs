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
            /// <summary>
            /// "1" when the server carried the request out (quest continue).
            /// </summary>
            public string result;
        }

        /// <summary>
        /// The content download list, and the contents' last update that the home screen checks.
        /// </summary>
        [System.Serializable]
        public class DownloadInfo
        {
            public string last_update;
            public List<ContentsEntity.ContentsInfo> contents_list;
        }

        /// <summary>
        /// The stores, as the sub-platform ids that EnvironmentManager.SubPlatformId() gives:
        /// 3 the App Store (SUB_PLATFORM_ID), 2 Google Play (PlatformId's Android).
        /// </summary>
        public enum AppMarketId
        {
            GooglePlay = 2,
            App_Store = EnvironmentManager.SUB_PLATFORM_ID,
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

        public static int gachaViewType = 1;
        public static int customViewType = (int)LinkType.CUSTOM;
        public static int questTabTypeId;
        public static bool _questBackFlag = false;

        public static string _gachaGroupId = string.Empty;
        public static string _gachaId = string.Empty;
        public static string _questGroupId = string.Empty;
        public static string _shopGroupId = string.Empty;
        public static string _shopId = string.Empty;

        /// <summary>
        /// The badge counts of the global menu, from the home reply and kept up by the screens.
        /// </summary>
        public static int newsCount;
        public static int presentCount;
        public static int missionCount;
        public static int friendApplyCount;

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
        public static UserGachaDto.UserGachaInfo userGachaInfo;
        public static UserGachaDto.UserGachaExec userGachaExec;
        public static UserProfileDto.UserGachaLog userGachaLog;
        public static UserProfileDto.UserPaymentLog userPaymentLog;
        public static UserHomeDto.UserNewsInfo userNewsInfo;
        public static UserQuestDto.UserQuestInfo userQuestInfo;
        public static UserQuestDto.UserQuestEventReward userQuestEventRewardInfo;
        public static UserProfileDto.UserFriendUnitInfo userFriendUnitInfo;
        public static UserFriendDto.UserFriendSearch userFriendSearch;
        public static UserFriendDto.UserFriendDetail userFriendDetail;
        public static UserStrengthDto.UserUnitLvupInfo unitLvupInfo;
        public static UserStrengthDto.UserUnitAwakeInfo unitAwakeInfo;
        public static UserStrengthDto.UserWeaponLvupInfo weaponLvupInfo;
        public static UserStrengthDto.UserWeaponAwakeInfo weaponAwakeInfo;
        public static UserBattleDto.BattleResultInfo userBattleResultInfo;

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

        /// <summary>
        /// A popup button with nothing to do: the click sound, and the popup closes.
        /// </summary>
        public static void PopupCancel()
        {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        }
    }
}
