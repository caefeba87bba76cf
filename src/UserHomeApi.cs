/*
 * Loads the home screen data into ApiCommonDto.userHomeInfo and keeps the local tutorial flag in
 * step with the server. PostData sends the API name, a debug field and, only while
 * ApiCommonDto.tutorialFlag is set, tutorial_flag "1". On success OnLoadComplete continues the
 * scene load. CallbackError depends on the active scene: from the opening or download scene it
 * goes to SCENE_START, and from any other scene it calls ApiToLoadScene(false).
 */
using System.Collections.Generic;
using Entity;
using static Entity.ApiCommonDto;
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserHomeApi : SingletonMonoBehaviourFast<UserHomeApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_home");

        map.Add("debug", "0"); // 0:通常 , 1:debug起動
        // When the flag is false the tutorial_flag field is left out entirely; "0" is never sent.
        if (ApiCommonDto.tutorialFlag) {
            map.Add("tutorial_flag", "1");
        }

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                try {
                    ApiCommonDto.userHomeInfo = JsonUtility.FromJson<UserHomeDto.UserHomeInfo>(entity.data);
                    // The local flag is cleared only when it was set and the server returns
                    // tutorial_flag "1". If the local flag is set and the server returns anything
                    // else, the flag stays set and is sent again on the next call.
                    if (ApiCommonDto.userHomeInfo.user_info.tutorial_flag == "1" && ApiCommonDto.tutorialFlag) {
                        ApiCommonDto.tutorialFlag = false;
                    }
                    isApiOk = true;
                } catch (System.Exception e) {
                    Debug.LogError(e.Message);
                }
            } else {
                // Apiで弾かれた場合
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                    "確認",
                    entity.errorMsg,
                    CallbackError,
                    null,
                    true);
                return;
            }
        }
        
        if (isApiOk) {
            SceneLoadManager.ApiToLoadScene();
        } else {
            // 失敗した場合はエラーポップアップ発生
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認",
                "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
                CallbackError,
                null,
                true);
        }

    }
    
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // The scene is checked at the moment the popup callback runs, not at the moment the
        // request was sent.
        if (SceneManager.GetActiveScene().name == "SCENE_OPENING" || SceneManager.GetActiveScene().name == "SCENE_DOWNLOAD") {
            NextSceneManager._nextSceneName = "SCENE_START";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        } else {
            SceneLoadManager.ApiToLoadScene(false);
        }
    }

}
