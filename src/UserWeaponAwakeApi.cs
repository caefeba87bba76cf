/*
 * Sends a weapon awakening for one user weapon along with a list of material weapons. On success
 * it saves the reply, rebuilds the header from its user info, copies user info and weapon list
 * into ApiCommonDto.userStrengthInfo, and then calls endAction. The request and reply follow the
 * same order of loading, attach, send and detach as the other API singletons, with the same three
 * outcomes: server error popup, generic retry popup, or success.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponAwakeApi : SingletonMonoBehaviourFast<UserWeaponAwakeApi>
{
    // 終了コールバック
    public System.Action<bool> endAction;

    public void PostData(string userWeaponId, List<WeaponEntity.WeaponInfo> weaponList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var sendWeaponList = new List<WeaponEntity.PostWeaponInfo>();
        // Only user_weapon_id is copied from each material; weaponList must not be null, or this
        // loop throws after the indicator is shown and the handler is attached.
        foreach(var weapon in weaponList)
        {
            var param = new WeaponEntity.PostWeaponInfo();
            param.user_weapon_id = weapon.user_weapon_id;

            sendWeaponList.Add(param);
        }

        var sendParam = new Dictionary<string, string>();
        sendParam.Add("api_name", "user_weapon_awake");
        sendParam.Add("user_weapon_id", userWeaponId);
        sendParam.Add("weapon_list", TORVATRA.Unity.Json.JsonMapper.ToJson(sendWeaponList));

        // 送信
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.Request(sendParam, true);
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
                    // CreateHeader runs before the copies below, so an exception there leaves
                    // userStrengthInfo unchanged and ends in the generic popup.
                    SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.weaponAwakeInfo.user_info);

                    // Copying both fields keeps userStrengthInfo in step with the awakened state
                    // for code that reads it later.
                    ApiCommonDto.userStrengthInfo.user_info = ApiCommonDto.weaponAwakeInfo.user_info;
                    ApiCommonDto.userStrengthInfo.weapon_list = ApiCommonDto.weaponAwakeInfo.weapon_list;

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
            if(endAction != null)
            {
                endAction(result);
            }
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
