/*
 * Fetches the user's gacha history into ApiCommonDto.userGachaLog and asks ProfileView to show it.
 * It follows the shared request pattern: overlay on, handler hooked to HttpManager, request sent,
 * then handler unhooked with one of three outcomes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserProfileDto;
using static Entity.UserInfoEntity;
using Manager;

public class UserGachaLogApi : SingletonMonoBehaviourFast<UserGachaLogApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_gacha_log");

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
                    ApiCommonDto.userGachaLog = JsonUtility.FromJson<UserGachaLog>(entity.data);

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
            // Without a ProfileView in the scene, a successful load is stored but nothing is
            // shown.
            if (SingletonMonoBehaviourFast<ProfileView>.Instance != null)
            {
                SingletonMonoBehaviourFast<ProfileView>.Instance.ShowGachaListApiCallBack();
            }
        }
        else
        {
            // Covers both a failed transport and a reply that could not be parsed; closing the
            // popup only plays the system cue.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
