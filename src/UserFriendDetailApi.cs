/*
 * Fetches one friend's detail from the server, stores it in ApiCommonDto.userFriendDetail and then
 * opens the support character list on FriendView. PostData shows the loading overlay, hooks
 * OnLoadComplete onto the shared HttpManager event and sends the request. OnLoadComplete unhooks
 * itself, hides the overlay and ends in exactly one of three outcomes: the list opens, the
 * server's own error message is shown, or a fixed connection-failure popup appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserFriendDto;
using Manager;

public class UserFriendDetailApi : SingletonMonoBehaviourFast<UserFriendDetailApi>
{
    public void PostData(string friendUserId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        // Hooked before Request so the handler is in place when the result is raised;
        // OnLoadComplete removes it again, so it runs once per request.
        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_friend_detail");
        post.Add("friend_user_id", friendUserId);

        HttpManager.Instance.Request(post);
    }

    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        HttpManager.Instance.OnLoadComplete -= OnLoadComplete;

        bool CreateResult = false;

        // A failed transport or a null entity skips parsing, leaves CreateResult false and falls
        // through to the fixed failure popup.
        if (result == true && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    ApiCommonDto.userFriendDetail = JsonUtility.FromJson<UserFriendDetail>(entity.data);

                    CreateResult = true;
                }
                catch (Exception e)
                {
                    // A parse exception is only logged; CreateResult stays false, so the user
                    // still sees the fixed failure popup below.
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                // Returning here keeps the fixed failure popup from opening on top of the server's
                // message.
                return;
            }
        }
        if (CreateResult == true)
        {
            SingletonMonoBehaviourFast<FriendView>.Instance.SupportCharacterListOpen();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
