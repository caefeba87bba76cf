/*
 * Fetches awakening info for one user weapon and stores it in ApiCommonDto.weaponAwakeInfo. On
 * success it calls endAction and then refreshes the awakening material view of the strength
 * scene's weapon controller. It uses the same order of loading, attach, send and detach, and the
 * same error popups, as the other API classes.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponAwakeInfoApi : SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>
{
    // 終了コールバック
    public System.Action<bool> endAction;

    public void PostData(string userWeaponId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_weapon_awake_info");
        param.Add("user_weapon_id", userWeaponId);

        // 送信
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.Request(param, true);
    }

    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isSuccess = false;
        if(result && entity != null)
        {
            if(entity.errorCode == "0")
            {
                try
                {
                    ApiCommonDto.weaponAwakeInfo = JsonUtility.FromJson<UserStrengthDto.UserWeaponAwakeInfo>(entity.data);

                    isSuccess = true;
                }
                catch(Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                // Returning here skips both endAction and the refresh when the server reports an
                // error.
                return;
            }
        }

        if(isSuccess)
        {
            if(endAction != null)
            {
                // endAction runs before RefreshAwakeMaterial, so the refresh sees whatever state
                // endAction leaves.
                endAction(result);
            }

            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.WeaponController.RefreshAwakeMaterial();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
