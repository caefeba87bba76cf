/*
 * Spends a recovery item to restore stamina by sending the item id and count to the server. On
 * success it copies the returned user info and item list into ApiCommonDto.userQuestInfo, rebuilds
 * the header and notifies QuestSceneManager. PostData subscribes OnLoadComplete to HttpManager's
 * completion event, and OnLoadComplete removes that subscription before handling the reply. Every
 * popup here, including the success popup, uses CallbackError, which only plays a sound.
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

public class UserStaminaRecoveryApi : SingletonMonoBehaviourFast<UserStaminaRecoveryApi> {
    public void PostData(string itemId, string itemCount) {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var dict = new Dictionary<string, string>();
        dict.Add("api_name", "user_stamina_recovery");
        dict.Add("item_id", itemId);
        // Both values are passed through as strings; nothing here parses them or checks their
        // range.
        dict.Add("item_count", itemCount);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(dict, true);
    }

    /// <summary>
    /// API戻り値
    /// </summary>
    /// <param name="result"></param>
    /// <param name="entity"></param>
    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity) {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isJsonResult = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                try {

                    var data = JsonUtility.FromJson<UserQuestDto.UserStaminaRecovery>(entity.data);
                    // Only user_info and item_list are replaced. If userQuestInfo is null, the
                    // assignment throws; the catch logs it and the generic failure popup follows.
                    ApiCommonDto.userQuestInfo.user_info = data.user_info;
                    ApiCommonDto.userQuestInfo.item_list = data.item_list;
                    isJsonResult = true;
                }
                catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            else {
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
            // The header is rebuilt from the updated user info before the popup appears, so it
            // already reflects the server's reply.
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userQuestInfo.user_info);
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
            "確認",
            "APが回復しました。",
            CallbackError,
            null,
            true,
            "OK",
            "キャンセル");

            // QuestSceneManager is notified right after the popup is requested, not from the
            // popup's OK callback.
            SingletonMonoBehaviourFast<QuestSceneManager>.Instance.CallbackUserStaminaRecovery();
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
