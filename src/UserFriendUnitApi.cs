/*
 * Reloads the friend unit list for one attribute and unit, then asks an open SupportCharacterView
 * to refresh. The reply is only stored while the active scene is SCENE_HOME or SCENE_PROFILE; in
 * any other scene the call still counts as a success but nothing is saved. OnLoadComplete depends
 * on ApiCommonDto.userFriendUnitInfo already existing, since it replaces only its
 * friend_unit_list, so UserFriendUnitListApi must have filled it first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Entity;
using static Entity.UserFriendDto;
using static Entity.UserProfileDto;
using Manager;

public class UserFriendUnitApi : SingletonMonoBehaviourFast<UserFriendUnitApi>
{
    public void PostData(string attributeId, string unitId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_friend_unit");
        post.Add("attribute_id", attributeId);
        post.Add("unit_id", unitId);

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
                    // In scenes other than SCENE_HOME or SCENE_PROFILE the reply is not parsed at
                    // all, yet CreateResult still becomes true below.
                    if (SceneManager.GetActiveScene().name == "SCENE_HOME" || SceneManager.GetActiveScene().name == "SCENE_PROFILE")
                    {
                        UserFriendUnitInfo _userFriendUnitInfo = JsonUtility.FromJson<UserFriendUnitInfo>(entity.data);
                        // Writes into the existing object instead of replacing it, so its other
                        // fields keep their earlier values; if userFriendUnitInfo is still null
                        // the NullReferenceException is caught and the fixed failure popup is
                        // shown.
                        ApiCommonDto.userFriendUnitInfo.friend_unit_list = _userFriendUnitInfo.friend_unit_list;
                    }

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
            // When no SupportCharacterView is present, a successful call finishes silently with no
            // popup and no callback.
            if (SingletonMonoBehaviourFast<SupportCharacterView>.Instance != null)
            {
                SingletonMonoBehaviourFast<SupportCharacterView>.Instance.UserFriendUnitApiCallBack();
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
