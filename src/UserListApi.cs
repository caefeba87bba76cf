/*
 * Loads the user's list data into ApiCommonDto.userListInfo and then carries on with the scene
 * load. PostData shows the loading overlay, hooks OnLoadComplete onto the HttpManager event and
 * sends a request that carries only the API name. The handler unhooks itself, hides the overlay
 * and parses the data. On success it calls SceneLoadManager.ApiToLoadScene; otherwise it shows a
 * popup whose callback also continues the load, with false.
 */
using System.Collections.Generic;
using Entity;
using static Entity.ApiCommonDto;
using Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserListApi : SingletonMonoBehaviourFast<UserListApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_list");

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
                    // The parse is wrapped in try, so bad data is logged and handled like a
                    // transport failure.
                    ApiCommonDto.userListInfo = JsonUtility.FromJson<UserListDto.UserListInfo>(entity.data);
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
            // Called only when errorCode was "0" and the parse succeeded.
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
        // Plays the sound first and then continues the scene load with false, unlike the success
        // path.
        SceneLoadManager.ApiToLoadScene(false);
    }
}
