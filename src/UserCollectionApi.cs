/*
 * Fetches the user's collection from the user_collection API and caches the parsed result in
 * Entity.ApiCommonDto.userCollectionInfo. PostData shows the loading indicator, hooks
 * OnLoadComplete onto the shared HttpManager event and sends the request. OnLoadComplete unhooks
 * itself, then either reports success to SceneLoadManager or shows a popup whose close callback,
 * CallbackError, reports failure.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserCollectionApi : SingletonMonoBehaviourFast<UserCollectionApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_collection");
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, true);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        // Unhooked right away so that completions of later requests raised on this shared event do
        // not reach this handler.
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        if (result && entity != null)
        {
            // Only errorCode "0" counts as success. Any other code shows the server's message and
            // returns early, so the generic failure popup does not also appear.
            if (entity.errorCode == "0")
            {
                try
                {
                    Entity.ApiCommonDto.userCollectionInfo = JsonUtility.FromJson<Entity.UserListDto.UserCollectionInfo>(entity.data);
                    isResult = true;
                }
                catch (System.Exception ex)
                {
                    // A parse failure leaves isResult false and ends in the generic failure popup.
                    Debug.LogError(ex.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }

        if (isResult)
        {
            Manager.SceneLoadManager.ApiToLoadScene(true);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        Manager.SceneLoadManager.ApiToLoadScene(false);
    }
}
