/*
 * Loads the shop list and, on success, copies its shop_list into ApiCommonDto.userGachaListInfo
 * and has GachaSceneManager switch to the shop view. Like the other API classes, it subscribes
 * OnLoadComplete to HttpManager's completion event for one request and unsubscribes when the reply
 * arrives. Errors show a popup whose OK only plays a sound, leaving the current view unchanged.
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

public class UserShopApi : SingletonMonoBehaviourFast<UserShopApi> {
    public void PostData() {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var dict = new Dictionary<string, string>();
        // Only api_name is sent; this request carries no other parameters.
        dict.Add("api_name", "user_shop");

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

                    var data = JsonUtility.FromJson<UserShopDto.UserShopInfo>(entity.data);
                    // Only shop_list is replaced, and the other fields of userGachaListInfo keep
                    // their earlier values. If userGachaListInfo is null, this line throws inside
                    // the try; the catch logs it and the generic failure popup follows.
                    ApiCommonDto.userGachaListInfo.shop_list = data.shop_list;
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
            // The view switch happens only after the shop data has been stored, so the shop view
            // reads the new list.
            SingletonMonoBehaviourFast<GachaSceneManager>.Instance.SwicthShopView();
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
