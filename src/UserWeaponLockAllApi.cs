/*
 * Locks several weapons in one request. On success it marks the matching entries of the cached
 * ApiCommonDto.userListInfo weapon list as locked and then calls endAction. PostData keeps the
 * list in _lockList because the reply handler receives only the server result. The handler then
 * matches cached weapons against that list by user_weapon_id.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponLockAllApi : SingletonMonoBehaviourFast<UserWeaponLockAllApi>
{
    // 終了コールバック
    public System.Action<bool> endAction;
    private string _userWeaponId;
    private string _lockFlag;
    private List<WeaponEntity.WeaponInfo> _lockList;

    public void PostData(List<WeaponEntity.WeaponInfo> lockList, string lockFlag)
    {
        // Kept for OnLoadComplete; replacing it before the reply changes which weapons get marked.
        _lockList = lockList;

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_weapon_lock_all");
        // The full WeaponInfo objects are serialized here, not reduced to ids as in the level-up
        // and awakening requests.
        param.Add("weapon_list", TORVATRA.Unity.Json.JsonMapper.ToJson(lockList));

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
                    // The reply is still parsed, and a parse exception skips the flag updates and
                    // ends in the generic popup.
                    var userListInfo = JsonUtility.FromJson<UserListDto.UserListInfo>(entity.data);

                    // Every cached weapon is compared with every requested one, so the work is the
                    // two counts multiplied; a repeated id only sets the same flag again, and
                    // cached weapons not in the list keep their flag.
                    foreach (var origin in ApiCommonDto.userListInfo.weapon_list)
                    {
                        foreach (var target in _lockList)
                        {
                            if (origin.user_weapon_id == target.user_weapon_id)
                            {
                                origin.lock_flag = "1";
                            }
                        }
                    }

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
