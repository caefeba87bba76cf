/*
 * Starts a scene change. NextSceneRedirect shows the loading overlay, stores the target in the
 * static _sceneName, and then either posts a request through a component on the HttpManager
 * singleton or calls ApiToLoadScene straight away. ApiToLoadScene hides the overlay, deletes the
 * JSON data kept for the scene, frees cached resources and asset bundles, loads the scene named in
 * _sceneName and blacks out the screen. The branches that post a request do not load a scene here;
 * a scene loads only when ApiToLoadScene runs with isNextScene true.
 */
using Entity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Manager
{
    public class SceneLoadManager
    {
        /// <summary>
        /// Target of the scene change in progress. NextSceneRedirect writes it and ApiToLoadScene
        /// reads it; an empty value makes ApiToLoadScene load "SCENE_START".
        /// </summary>
        public static string _sceneName = string.Empty;

        /// <summary>
        /// nowScene is the scene the caller is leaving. Only the SCENE_BATTLE branch reads it; the
        /// default empty string never matches there.
        /// </summary>
        public static void NextSceneRedirect(string sceneName, string nowScene = "")
        {
            Debug.Log("NextSceneRedirect : " + sceneName);

            SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

            // The navigation object is turned back on for every scene change if it exists and is
            // hidden. The battle and story branches then turn it off again.
            if (SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi != null &&
                !SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi.activeSelf)
                SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi.SetActive(true);

            // Stored before any branch runs, so a later ApiToLoadScene loads this name whichever
            // branch is taken.
            _sceneName = sceneName;

            // 各シーンのページへ遷移
            if (sceneName == "SCENE_DOWNLOAD")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<ContentsDownloadApi>().PostData();
            }
            else if (sceneName == "SCENE_HOME")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserHomeApi>().PostData();
            }
            else if (sceneName == "SCENE_PROFILE")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserProfileApi>().PostData();
            }
            else if (sceneName == "SCENE_FRIEND")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserFriendApi>().PostData();
            }
            else if (sceneName == "SCENE_MISSION")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserMissionApi>().PostData();
            }
            else if (sceneName == "SCENE_PRESENT")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserGiftApi>().PostData();
            }
            else if (sceneName == "SCENE_HELP")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserHelpApi>().PostData();
            }
            else if (sceneName == "SCENE_QUEST")
            {
                // A questViewTypeId of 1 selects the map request; any other value selects the
                // event request.
                if (ApiCommonDto.questViewTypeId == 1)
                    SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserQuestMapApi>().PostData();
                else
                    SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserQuestEventApi>().PostData();
            }
            else if (sceneName == "SCENE_BATTLE")
            {
                if (SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi != null)
                    SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi.SetActive(false);
                // Coming from SCENE_STORY with battle info already held skips the quest start
                // request and loads the battle scene at once.
                if (nowScene == "SCENE_STORY" && ApiCommonDto.userBattleInfo != null)
                    ApiToLoadScene();
                else
                    SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserQuestStartApi>().PostData();
            }
            else if (sceneName == "SCENE_STORY")
            {
                if (SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi != null)
                    SingletonMonoBehaviourFast<HttpManager>.Instance._TorvatraNavi.SetActive(false);
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserStoryApi>().PostData();
            }
            else if (sceneName == "SCENE_LIST")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserListApi>().PostData();
            }
            else if (sceneName == "SCENE_COLLECTION")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserCollectionApi>().PostData();
            }
            else if (sceneName == "SCENE_DECK")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserDeckApi>().PostData();
            }
            else if (sceneName == "SCENE_STRENGTH")
            {
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserStrengthApi>().PostData();
            }
            else if (sceneName == "SCENE_GACHA")
            {
                // While tutorialFlag is true the gacha list request is skipped and the scene loads
                // directly.
                if (!ApiCommonDto.tutorialFlag)
                    SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserGachaListApi>().PostData();
                else
                    ApiToLoadScene();
            }
            else
            {
                // Any name not matched above, such as "SCENE_START", loads with no request.
                ApiToLoadScene();
            }
        }

        /// <summary>
        /// With isNextScene false this only hides the overlay and runs the blackout. The current
        /// scene stays loaded and the stored data is kept.
        /// </summary>
        public static void ApiToLoadScene(bool isNextScene = true)
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

            if (isNextScene)
            {
                // isCommonがfalseのJSONデータを削除
                ApiCommonDto.DeleteJsonData(_sceneName);

                // メモリ領域を開放
                Resources.CacheDelete();

                // Passing true also unloads objects already loaded from the bundles, not only the
                // bundle files. GC.Collect then reclaims the managed memory freed by these steps
                // before the new scene loads.
                AssetBundle.UnloadAllAssetBundles(true);
                System.GC.Collect();

                Debug.Log(_sceneName);
                if (_sceneName == string.Empty) _sceneName = "SCENE_START";
                SceneManager.LoadScene(_sceneName);
            }

            // Runs in both cases, after any scene load has been requested.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.BlackoutToScreen();
        }
    }
}
