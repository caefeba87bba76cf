/*
 * Requests level-up info for one unit id and, on success, stores the parsed reply in
 * ApiCommonDto.unitLvupInfo and refreshes the weapon view of the strength scene's unit controller.
 * PostData shows the loading indicator, attaches OnLoadComplete to the shared HttpManager event
 * and sends the request. OnLoadComplete hides the indicator and detaches itself before it reads
 * the reply. A server error code shows the server's message, while a failed call, a null reply or
 * a parse exception shows a fixed retry message; CallbackError is passed to both popups.
 */
using System;
using System.Collections.Generic;
using Entity;
using UnityEngine;

public class UserUnitLvupInfoApi : SingletonMonoBehaviourFast<UserUnitLvupInfoApi>
{

    public void PostData(string unitId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        // Attached before Request so the handler is in place whatever the timing of the reply;
        // each call adds one more handler, so call again only after the reply has come back.
        SingletonMonoBehaviourFast<global::Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_unit_lvup_info");
        param.Add("unit_id", unitId);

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
            // "0" is the only code treated as success; any other code returns early below, so
            // neither the refresh nor the generic popup runs.
            if(entity.errorCode == "0")
            {
                try
                {
                    // A parse exception is caught below and ends in the generic popup.
                    ApiCommonDto.unitLvupInfo = JsonUtility.FromJson<UserStrengthDto.UserUnitLvupInfo>(entity.data);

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
            SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.UnitController.Refresh_Weapon();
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
