/*
 * Fetches the friend list from the user_friend API into Entity.ApiCommonDto.userFriendInfo.
 * Success reports true to SceneLoadManager.ApiToLoadScene. Any failure shows a popup whose close
 * handler reports false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserFriendApi : SingletonMonoBehaviourFast<UserFriendApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        // The subscription lasts for one reply, because OnLoadComplete removes it first thing.
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_friend");
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, true);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        // A null entity or a false result skips straight to the generic failure popup.
        if (result && entity != null)
        {
            if (entity.errorCode == "0")
            {
                // A parse exception is caught and logged, leaving isResult false, so the generic
                // popup is shown and the scene load does not continue.
                try
                {
                    Entity.ApiCommonDto.userFriendInfo = JsonUtility.FromJson<Entity.UserFriendDto.UserFriendInfo>(entity.data);
                    isResult = true;
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
                // The server's errorMsg is shown as is, and the early return keeps the generic
                // popup from stacking on top of it.
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }

        if (isResult)
        {
            // Reached only when parsed friend data is in place.
            Manager.SceneLoadManager.ApiToLoadScene(true);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>
    /// Closing the error popup tells the scene loader of the failure, as the other loaders do.
    /// </summary>
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        Manager.SceneLoadManager.ApiToLoadScene(false);
    }
}
