/*
 * Fetches level-up info for one user weapon and stores it in ApiCommonDto.weaponLvupInfo. On
 * success it refreshes the material view of the strength scene's weapon controller. It has no
 * endAction, so that refresh is the only follow-up. Failures end in one of the two confirmation
 * popups, with CallbackError as the callback.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponLvupInfoApi : SingletonMonoBehaviourFast<UserWeaponLvupInfoApi>
{

    public void PostData(string userWeaponId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        // Attached before the request and removed first in OnLoadComplete, so each request gets
        // one handler run; a repeat call before the reply adds a second entry.
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_weapon_lvup_info");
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
                    // Overwrites any level-up info stored earlier, including the value written by
                    // UserWeaponLvupApi, which shares this field.
                    ApiCommonDto.weaponLvupInfo = JsonUtility.FromJson<UserStrengthDto.UserWeaponLvupInfo>(entity.data);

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
                return;
            }
        }

        if(isSuccess)
        {
            // Refresh_Material runs only after a parse that did not throw.
            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.WeaponController.Refresh_Material();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>
    /// Passed to SystemPopup as the popup callback; plays a system sound cue.
    /// </summary>
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
