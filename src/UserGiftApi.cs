/*
 * Fetches the user's gift list into the shared ApiCommonDto.userGiftInfo and then carries on with
 * the scene load. PostData raises the loading overlay, subscribes OnLoadComplete to the
 * HttpManager event and sends a request that carries only the API name. The handler unsubscribes,
 * parses the data and calls SceneLoadManager.ApiToLoadScene on success. CallbackError calls
 * ApiToLoadScene(false), so dismissing an error popup also moves the load on.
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

public class UserGiftApi : SingletonMonoBehaviourFast<UserGiftApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_gift");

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
                    // Parsing happens inside the try, so malformed data leaves isApiOk false and
                    // falls through to the generic failure popup. userGiftInfo is replaced only
                    // when FromJson returns.
                    ApiCommonDto.userGiftInfo = JsonUtility.FromJson<UserGiftDto.UserGiftInfo>(entity.data);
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
            // Called with its default argument here, whereas the error path passes false.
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
        SceneLoadManager.ApiToLoadScene(false);
    }
}
