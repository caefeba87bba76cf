/*
 * Sends a password with this device's uiid and udid to the user_data_pass API and caches the reply
 * in Entity.ApiCommonDto.dataCopyInfo, the same field UserDataEntryApi fills. On success
 * DataCopyInfoView is refreshed through SetTrancefarId and a notice popup opens. Its Complete
 * callback and the failure callback CallbackError both only play the system cue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDataPassApi : SingletonMonoBehaviourFast<UserDataPassApi>
{
    public void PostData(string pass)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_data_pass");

        // The uiid follows the same rule as the other data-copy requests: "-" plus
        // UserDeviceApi._installDate is appended only when SubPlatformId() is 3.
        if (Manager.EnvironmentManager.SubPlatformId() == 3)
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project") + "-" + UserDeviceApi._installDate);
        }
        else
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
        }

        param.Add("udid", DeviceHelper.Udid());
        param.Add("pass", pass);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, false);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        if (result && entity != null)
        {
            if (entity.errorCode == "0")
            {
                Entity.ApiCommonDto.dataCopyInfo = JsonUtility.FromJson<Entity.UserDeviceDto.DataCopyInfo>(entity.data);
                isResult = true;
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }

        if (isResult)
        {
            // The view is refreshed before the popup opens. The popup's message asks the user to
            // write down the transfer code and password and to keep them from third parties.
            SingletonMonoBehaviourFast<DataCopyInfoView>.Instance.SetTrancefarId();
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "引き継ぎコードとパスワードは\n必ずメモをして大切に保管してください\n\n保管の際は第三者に知られないよう注意してください", Complete);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>
    /// Close handler for the success popup. Like CallbackError, it only plays the system cue.
    /// </summary>
    public void Complete()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
