/*
 * Sets or clears the lock on one weapon and copies the new flag into the cached weapon list of the
 * active scene. PostData stores the id and flag in fields so OnLoadComplete can apply them when
 * the reply arrives. The scene name picks ApiCommonDto.userDeckInfo for SCENE_DECK or userListInfo
 * for SCENE_LIST. endAction runs after a successful reply.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserWeaponLockApi : SingletonMonoBehaviourFast<UserWeaponLockApi>
{
    // 終了コールバック
    public System.Action<bool> endAction;
    private string _userWeaponId;
    private string _lockFlag;

    public void PostData(string userWeaponId, string lockFlag)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        // Saved here because the reply handler gets no request parameters; a second PostData
        // before the reply overwrites them.
        _userWeaponId = userWeaponId;
        _lockFlag = lockFlag;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_weapon_lock");
        param.Add("user_weapon_id", userWeaponId);
        param.Add("lock_flag", lockFlag);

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
                    // listIdx counts the entries passed over, so the match is written back by
                    // position; with the id at the third entry it is 2.
                    var listIdx = 0;

                    // In any other scene no cached list is touched, yet the call still counts as a
                    // success and endAction runs.
                    if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SCENE_DECK")
                    {
                        foreach(var weapon in ApiCommonDto.userDeckInfo.weapon_list)
                        {
                            if(_userWeaponId == weapon.user_weapon_id)
                            {
                                ApiCommonDto.userDeckInfo.weapon_list[listIdx].lock_flag = _lockFlag;
                                // Only the first entry with this id is updated.
                                break;
                            }

                            ++listIdx;
                        }
                    }
                    else if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SCENE_LIST")
                    {
                        foreach(var weapon in ApiCommonDto.userListInfo.weapon_list)
                        {
                            if(_userWeaponId == weapon.user_weapon_id)
                            {
                                ApiCommonDto.userListInfo.weapon_list[listIdx].lock_flag = _lockFlag;
                                break;
                            }

                            ++listIdx;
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
