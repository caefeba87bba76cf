/*
 * Levels up one user weapon using the listed material weapons. On success it stores the reply in
 * ApiCommonDto.weaponLvupInfo and replaces userStrengthInfo.weapon_list with the returned list,
 * then calls endAction. Unlike the awakening request, the user info and header are left as they
 * were.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponLvupApi : SingletonMonoBehaviourFast<UserWeaponLvupApi>
{
    // 終了コールバック
    public System.Action<bool> endAction;

    public void PostData(string userWeaponId, List<WeaponEntity.WeaponInfo> weaponList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var sendWeaponList = new List<WeaponEntity.PostWeaponInfo>();
        // Each material is reduced to its user_weapon_id before serialization; a null weaponList
        // throws here with the indicator on and the handler attached, and an empty one still sends
        // a request.
        foreach(var weapon in weaponList)
        {
            var param = new WeaponEntity.PostWeaponInfo();
            param.user_weapon_id = weapon.user_weapon_id;

            sendWeaponList.Add(param);
        }

        var sendParam = new Dictionary<string, string>();
        sendParam.Add("api_name", "user_weapon_lvup");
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
                    ApiCommonDto.weaponLvupInfo = JsonUtility.FromJson<UserStrengthDto.UserWeaponLvupInfo>(entity.data);

                    // The list reference is replaced, so code still holding the old list does not
                    // see the new levels.
                    ApiCommonDto.userStrengthInfo.weapon_list = ApiCommonDto.weaponLvupInfo.weapon_list;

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
                // Server errors return here, so endAction is not called and the generic popup is
                // not shown.
                return;
            }
        }

        if(isSuccess)
        {
            // endAction only ever receives true, since this branch needs result to be true.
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
