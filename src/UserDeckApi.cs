/*
 * Loads the user's decks from the user_deck API into Entity.ApiCommonDto.userDeckInfo, which the
 * three deck edit APIs update in place. PostData shows loading, hooks OnLoadComplete to
 * HttpManager and sends the request. OnLoadComplete reports true to SceneLoadManager on success;
 * after a failure popup, CallbackError reports false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDeckApi : SingletonMonoBehaviourFast<UserDeckApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_deck");
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, true);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        // A false result or a null entity skips parsing, so isResult stays false and the generic
        // failure popup follows.
        if (result && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    // This replaces the whole cache. The edit APIs read deck_list from this
                    // object; if it was never loaded, their lookup throws, is caught, and shows
                    // their failure popup.
                    Entity.ApiCommonDto.userDeckInfo = JsonUtility.FromJson<Entity.UserDeckDto.UserDeckInfo>(entity.data);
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
