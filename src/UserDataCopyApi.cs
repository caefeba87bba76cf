/*
 * Sends a trancefar_id and password, together with this device's identifiers, to the
 * user_data_copy API. On success the returned device info replaces Entity.ApiCommonDto.deviceInfo,
 * its user_id is saved through HttpManager, and a completion popup leads to CompleteDataCopy,
 * which closes DataCopyGroupView. On failure a popup appears whose CallbackError only plays a
 * sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDataCopyApi : SingletonMonoBehaviourFast<UserDataCopyApi>
{
    public void PostData(string trancefarId, string pass)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_data_copy");

        // When SubPlatformId() is 3, the uiid gets "-" plus UserDeviceApi._installDate appended;
        // for example "abc" and "X" give "abc-X". This is the same form UserDeviceApi.PostData
        // builds for that platform.
        if (Manager.EnvironmentManager.SubPlatformId() == 3)
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project") + "-" + UserDeviceApi._installDate);
        }
        else
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
        }

        param.Add("udid", DeviceHelper.Udid());
        param.Add("trancefar_id", trancefarId);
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
                Entity.ApiCommonDto.deviceInfo = JsonUtility.FromJson<Entity.UserDeviceDto.DeviceInfo>(entity.data);
                // This runs after deviceInfo is replaced, so the user_id saved is the one from
                // this response.
                SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.SaveUserId(Entity.ApiCommonDto.deviceInfo.user_id);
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
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
            // Closing this popup runs CompleteDataCopy, which closes the view. The loading
            // indicator was already hidden above.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "引き継ぎが完了しました", CompleteDataCopy);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CompleteDataCopy()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        SingletonMonoBehaviourFast<DataCopyGroupView>.Instance.CloseView();
    }

    /// <summary>
    /// Plays only the system cue. Unlike CompleteDataCopy, it leaves DataCopyGroupView open.
    /// </summary>
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
