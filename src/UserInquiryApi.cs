/*
 * Sends an inquiry form to the server and shows the reply text the server returns. PostData
 * chooses which identifiers to send by sub-platform id, adds the device udid and the four form
 * fields, and then sends the request. Unlike the other API classes here, it passes no isApi
 * argument to Request. On success the popup shows response_text, and confirming it runs Complete,
 * which closes InquiryView. On failure CallbackError only plays a sound.
 */
using System.Collections.Generic;
using Entity;
using static Entity.ApiCommonDto;
using static Entity.UserDeviceDto;
using Manager;
using UnityEngine;

public class UserInquiryApi : SingletonMonoBehaviourFast<UserInquiryApi>
{
    public void PostData(string inquiry_title, string reply, string mail, string body_text)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_inquiry");

        var subPlatformId = EnvironmentManager.SubPlatformId();

        // Three cases: sub-platform 3 adds an install-date suffix to uiid, 2 also adds viewer_id,
        // and any other value sends uiid only.
        if (subPlatformId == 3) {
            // devの場合
            map.Add("uiid", DeviceHelper.Uiid("com.melsanex.project") + "-" + UserDeviceApi._installDate);
        } else if (subPlatformId == 2) {
            // pdなら専用
            map.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));

            // ゲーム内問い合わせのみ
            map.Add("viewer_id", PlayerPrefs.GetString("ViewerId", string.Empty));
        } else {
            // TORVATRA
            map.Add("uiid", DeviceHelper.Uiid("com.melsanex.project"));
        }

        // udid and the form fields are added in every branch.
        map.Add("udid", DeviceHelper.Udid());
        map.Add("inquiry_title", inquiry_title);
        map.Add("reply", reply);
        map.Add("mail", mail);
        map.Add("body_text", body_text);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;
        // This stays null unless errorCode is "0"; it is read only in the isApiOk branch, which is
        // reached only after the assignment.
        UserDeviceDto.InquryInfo inqueryInfo = null;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                    inqueryInfo = JsonUtility.FromJson<UserDeviceDto.InquryInfo>(entity.data);
                    isApiOk = true;
            } else {
                // Apiで弾かれた場合
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                    "確認",
                    entity.errorMsg,
                    CallbackError,
                    null,
                    true);
                return;
            }
        }
        
        if (isApiOk) {
            // The popup text comes from the server's response_text and is not a fixed message.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認", 
                inqueryInfo.response_text, 
                Complete, 
                null, 
                true);
        } else {
            // 失敗した場合はエラーポップアップ発生
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認",
                "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
                CallbackError,
                null,
                true);
        }

    }

    public void Complete()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // The inquiry view closes only after the user confirms the success popup.
        SingletonMonoBehaviourFast<InquiryView>.Instance.CloseView();
    }
    
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
