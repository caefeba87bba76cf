/*
 * Sends this device's identifiers to the user_device API. On success it stores the returned device
 * info, saves its user_id through HttpManager, and hands control to StartSceneManager.NextView.
 * PostData picks the uiid and the extra fields by SubPlatformId() and stamps the session and
 * contents times. OnLoadComplete may also start in-app purchasing and set the tutorial flag. The
 * public static fields supply platform values here, and _installDate is also used by the other
 * data-copy requests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

public class UserDeviceApi : SingletonMonoBehaviourFast<UserDeviceApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        // Cleared first so that a failed request never leaves the previous device info in place.
        Entity.ApiCommonDto.deviceInfo = null;
        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_device");

        // The uiid depends on SubPlatformId(): 3 appends "-" and _installDate; 2 uses _viewerId
        // when it is non-empty and the device uiid otherwise; any other value uses the device
        // uiid.
        if (Manager.EnvironmentManager.SubPlatformId() == 3)
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project") + "-" + _installDate);
        }
        else if (Manager.EnvironmentManager.SubPlatformId() == 2)
        {
            if (_viewerId == string.Empty)
            {
                param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
            }
            else
            {
                param.Add("uiid", _viewerId);
            }
        }
        else
        {
            param.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
        }

        param.Add("udid", DeviceHelper.Udid());
        param.Add("device_model", SystemInfo.deviceModel + ":" + SystemInfo.deviceName);

        // Platforms 3 and 2 add device_token, platforms 6, 7 and 8 add user_name, and any other
        // value adds neither.
        if (Manager.EnvironmentManager.SubPlatformId() == 3 || Manager.EnvironmentManager.SubPlatformId() == 2)
        {
            param.Add("device_token", _deviceToken);
        }
        else if (Manager.EnvironmentManager.SubPlatformId() == 6 || Manager.EnvironmentManager.SubPlatformId() == 7 || Manager.EnvironmentManager.SubPlatformId() == 8)
        {
            param.Add("user_name", Manager.HttpManager.userName);
        }

        param.Add("regist_date", string.Empty);
        // Both stamps come from separate DateTime.Now reads in local time. sessionTime has 14
        // digits, down to seconds; contentsTime has 12, down to minutes.
        Entity.ApiCommonDto.sessionTime = DateTime.Now.ToString("yyyyMMddHHmmss");
        Entity.ApiCommonDto.contentsTime = DateTime.Now.ToString("yyyyMMddHHmm");
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, false);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        // Unlike the other callbacks, this one does not hide the loading indicator here.
        // CallbackError hides it after a failure popup.
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        if (result && entity != null)
        {
            if (entity.errorCode == "0")
            {
                Entity.ApiCommonDto.deviceInfo = JsonUtility.FromJson<Entity.UserDeviceDto.DeviceInfo>(entity.data);
                SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.SaveUserId(Entity.ApiCommonDto.deviceInfo.user_id);

                // Purchasing is set up only on platforms 3 and 2, and only when payment_list is
                // non-empty.
                if (Manager.EnvironmentManager.SubPlatformId() == 3 || Manager.EnvironmentManager.SubPlatformId() == 2)
                {
                    if (0 < Entity.ApiCommonDto.deviceInfo.payment_list.Count)
                    {
                        SingletonMonoBehaviourFast<UnityIapHelper>.Instance.InitializePurchasing(Entity.ApiCommonDto.deviceInfo.payment_list);
                    }
                }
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
            // Any tutorial_id other than 99 sets tutorialFlag; this method never clears it.
            if (Entity.ApiCommonDto.deviceInfo.tutorial_id != 99)
            {
                Entity.ApiCommonDto.tutorialFlag = true;
            }
            SingletonMonoBehaviourFast<StartSceneManager>.Instance.NextView();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
    }

    /// <summary>
    /// Public statics that start empty. PostData reads all three, and _installDate is also read by
    /// UserDataCopyApi, UserDataEntryApi and UserDataPassApi.
    /// </summary>
    public static string _installDate = string.Empty;
    public static string _deviceToken = string.Empty;
    public static string _viewerId = string.Empty;
}
