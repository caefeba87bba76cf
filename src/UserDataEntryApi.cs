/*
 * Calls the user_data_entry API with this device's uiid and udid and caches the reply in
 * Entity.ApiCommonDto.dataCopyInfo. On success OnLoadComplete calls
 * DataCopyInfoView.SetTrancefarId after the cache is filled. On failure a popup appears whose
 * CallbackError only plays a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDataEntryApi : SingletonMonoBehaviourFast<UserDataEntryApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_data_entry");

        // A SubPlatformId() of 3 appends "-" plus UserDeviceApi._installDate to the uiid; every
        // other value sends the plain uiid.
        if (Manager.EnvironmentManager.SubPlatformId() == 3)
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project") + "-" + UserDeviceApi._installDate);
        }
        else
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
        }

        param.Add("udid", DeviceHelper.Udid());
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
            // Any errorCode other than "0" shows the server's errorMsg and returns before the
            // generic failure popup can appear.
            if (entity.errorCode == "0")
            {
                // The cache is written before the view's SetTrancefarId call below.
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
            SingletonMonoBehaviourFast<DataCopyInfoView>.Instance.SetTrancefarId();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>
    /// Close handler for both failure popups. It plays the system cue and changes nothing else.
    /// </summary>
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
