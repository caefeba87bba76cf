/*
 * Downloads the full friend unit list, replaces ApiCommonDto.userFriendUnitInfo with it and then
 * runs one caller-supplied success callback. A caller first registers the callback with
 * SetSuccessApiCallBack and then calls PostData. The handler follows the same three-way outcome as
 * the other API classes: callback, server error popup or fixed failure popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserProfileDto;
using Manager;

public class UserFriendUnitListApi : SingletonMonoBehaviourFast<UserFriendUnitListApi>
{
    public delegate void OnSuccessLoadApiDelegate();
    private event OnSuccessLoadApiDelegate _successCallback;
    /// <summary>
    /// Plain assignment, not +=, so each call replaces the earlier listener and at most one
    /// callback is kept; passing null clears it.
    /// </summary>
    public void SetSuccessApiCallBack(OnSuccessLoadApiDelegate callback) { _successCallback = callback; }

    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_friend_unit_list");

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
                    // Replaces the whole object; UserFriendUnitApi later updates only its
                    // friend_unit_list in place, so this call has to come first.
                    ApiCommonDto.userFriendUnitInfo = JsonUtility.FromJson<UserFriendUnitInfo>(entity.data);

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
            // With no callback registered, a successful load only hides the overlay and shows
            // nothing.
            if (_successCallback != null)
            {
                _successCallback();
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
