/*
 * Looks up players by user code and either hands the result to FriendView or tells the user nobody
 * matched. PostData raises the loading overlay, hooks OnLoadComplete onto HttpManager's shared
 * event and posts the code. OnLoadComplete unhooks itself, parses the reply into
 * ApiCommonDto.userFriendSearch and then decides between three popups and the FriendView callback.
 * A reply with a non-zero error code shows the server's message and stops there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserFriendDto;
using Manager;

public class UserFriendSearchApi : SingletonMonoBehaviourFast<UserFriendSearchApi>
{
    public void PostData(string userCode)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_friend_search");
        post.Add("user_code", userCode);

        HttpManager.Instance.Request(post);
    }

    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        HttpManager.Instance.OnLoadComplete -= OnLoadComplete;

        bool CreateResult = false;

        // Declared outside the try so the success branch below can still read friend_list after
        // parsing.
        UserFriendSearch _userFriendSearch = null;

        if (result == true && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    _userFriendSearch = JsonUtility.FromJson<UserFriendSearch>(entity.data);

                    // Stored globally before the not-found check, so even a search with no match
                    // replaces the previous search result.
                    ApiCommonDto.userFriendSearch = _userFriendSearch;

                    CreateResult = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }
        if (CreateResult == true)
        {
            // Only reached when parsing succeeded, so _userFriendSearch is non-null here; a null
            // friend_list is read as no matching player and shows the not-found popup instead of
            // calling FriendView.
            if (_userFriendSearch.friend_list != null)
            {
                SingletonMonoBehaviourFast<FriendView>.Instance.FriendSearchApiSuccessCallBack();
            }
            else
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "対象のプレイヤーは\n見つかりませんでした", CallbackError);
            }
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
