/*
 * Loads the help content into the shared ApiCommonDto.userHelpInfo and then carries on with the
 * scene load. PostData shows the loading overlay, subscribes OnLoadComplete to the HttpManager
 * event and sends a request that carries only the API name. The handler unsubscribes, hides the
 * overlay, parses the data and calls SceneLoadManager.ApiToLoadScene on success. CallbackError
 * plays a sound and then calls ApiToLoadScene(false), so closing any error popup also moves the
 * load on.
 */
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using Entity;
using static Entity.ApiCommonDto;
using static Entity.WeaponEntity;
using Manager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserHelpApi : SingletonMonoBehaviourFast<UserHelpApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_help");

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
                    // FromJson runs inside the try, so a parse exception is logged and turns into
                    // the generic failure popup instead of leaving the handler.
                    ApiCommonDto.userHelpInfo = JsonUtility.FromJson<UserHelpDto.UserHelpInfo>(entity.data);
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
            // Reached only when the server returned errorCode "0" and the data parsed.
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
        // The same continuation as on success, but with false passed in.
        SceneLoadManager.ApiToLoadScene(false);
    }
}
