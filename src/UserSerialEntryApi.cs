/*
 * Redeems a serial code by sending it to the server and storing the returned gift data in
 * ApiCommonDto.userGiftInfo. On success it then runs PresentView's callback and shows a
 * reward-received popup. PostData subscribes OnLoadComplete to HttpManager's completion event, and
 * OnLoadComplete removes that subscription first. Every outcome ends in a popup, and every one of
 * those popups closes with CallbackError, which only plays a sound.
 */
using Entity;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Manager;

public class UserSerialEntryApi : SingletonMonoBehaviourFast<UserSerialEntryApi> {
    public void PostData(string serialCode) {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var dict = new Dictionary<string, string>();
        dict.Add("api_name", "user_serial_entry");

        // The code is sent exactly as given; nothing here trims it or checks it for emptiness.
        dict.Add("serial_code", serialCode);
        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(dict, true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity) {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isJsonResult = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                try {

                    // Replaces the whole gift info object rather than merging into it.
                    ApiCommonDto.userGiftInfo = JsonUtility.FromJson<UserGiftDto.UserGiftInfo>(entity.data);
                    isJsonResult = true;
                }
                catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            else {
                // Any non-zero error code, including codes that have special handling in other API
                // classes, gets the server message and returns here.
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                        "確認",
                        entity.errorMsg,
                        CallbackError,
                        null,
                        true,
                        "OK",
                        "キャンセル");
                return;
            }
        }
        if (isJsonResult) {
            // PresentView's callback runs before the popup is requested, and only after a
            // successful parse.
            SingletonMonoBehaviourFast<PresentView>.Instance.SerialCodeSendAPICallBack();
            // The success popup reuses CallbackError as its OK action, so closing it just plays
            // the sound.
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
            "確認",
            "報酬を受け取りました",
            CallbackError,
            null,
            true,
            "OK",
            "キャンセル");
        }
        else {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                    "確認",
                    "データの取得に失敗しました\n\n" + "通信状態をご確認の上\n再度お試しください",
                    CallbackError,
                    null,
                    true,
                    "OK",
                    "キャンセル");
        }
    }

    public void CallbackError() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);
    }
}
