/*
 * Fetches the list of gacha groups into ApiCommonDto.userGachaListInfo and reports the outcome to
 * SceneLoadManager. It acts as a step of loading the gacha scene: success calls
 * ApiToLoadScene(true), while the fixed failure popup and any server error other than "2000" call
 * ApiToLoadScene(false) once the popup is closed. Error code "2000" instead sends the user to
 * SCENE_HOME when its popup closes, and no load result is reported for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserGachaDto;
using Manager;

public class UserGachaListApi : SingletonMonoBehaviourFast<UserGachaListApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_gacha_list");

        HttpManager.Instance.Request(post);
    }

    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        HttpManager.Instance.OnLoadComplete -= OnLoadComplete;

        bool CreateResult = false;

        if (result == true && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    // UserGachaApi later reads gacha_group_list from this object to label each
                    // gacha, so this call must come first.
                    ApiCommonDto.userGachaListInfo = JsonUtility.FromJson<UserGachaListInfo>(entity.data);

                    CreateResult = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                // "2000" skips the error log and ends at the home screen instead of reporting a
                // failed load.
                if(entity.errorCode == "2000")
                {
                    SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackHome);
                    return;
                }
                else
                {
                    Debug.LogError("Api Message : " + entity.errorMsg);
                    SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                    return;
                }
            }
        }
        if (CreateResult == true)
        {
            // No popup on success; the scene loader takes over from here.
            SceneLoadManager.ApiToLoadScene(true);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>ホーム画面へ遷移.</summary>
    public void CallbackHome()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        NextSceneManager._nextSceneName = "SCENE_HOME";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    // 通信エラー
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // Reports the failed load only after the popup is closed, because this runs as the popup
        // callback.
        SceneLoadManager.ApiToLoadScene(false);
    }
}
