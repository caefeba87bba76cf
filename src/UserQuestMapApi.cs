/*
 * Fetches the quest map for the chapter id saved in PlayerPrefs. On success it stores the map in
 * ApiCommonDto.userQuestMapInfo and lets SceneLoadManager continue the pending scene load.
 * PostData shows the loading indicator, subscribes OnLoadComplete to HttpManager's completion
 * event and sends the request. OnLoadComplete hides the indicator and unsubscribes before it
 * branches on the reply. Server errors, parse failures and transport failures all end in a popup,
 * and the popup's OK callback decides where the player goes next.
 */
using Entity;
using UnityEngine.UI;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Manager;

public class UserQuestMapApi : SingletonMonoBehaviourFast<UserQuestMapApi> {
    public void PostData() {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var dict = new Dictionary<string, string>();
        // A missing key falls back to an empty string, so the request is still sent, with an empty
        // chapter_id.
        var chapterId = PlayerPrefs.GetString("quest_chapter_id", string.Empty);
        dict.Add("api_name", "user_quest_map");
        dict.Add("chapter_id", chapterId);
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
        // This removal pairs with the += in PostData, so one reply removes the one subscription
        // that its request added.
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isJsonResult = false;

        // A false result or a null entity skips this block with isJsonResult still false, which
        // leads to the generic connection-failure popup below.
        if (result && entity != null) {
            if (entity.errorCode == "0") {
                try {

                    ApiCommonDto.userQuestMapInfo = JsonUtility.FromJson<UserQuestDto.UserQuestMap>(entity.data);
                    isJsonResult = true;
                }
                catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            else if (entity.errorCode == "2000") {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                        "確認",
                        entity.errorMsg,
                        CallbackHome,
                        null,
                        true,
                        "OK",
                        "キャンセル");
                return;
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
            // Success passes true to ApiToLoadScene; the non-battle error path in CallbackError
            // passes false instead.
            SceneLoadManager.ApiToLoadScene(true);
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

    public void CallbackHome() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);
        NextSceneManager._nextSceneName = "SCENE_HOME";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    public void CallbackError() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);
        // From the battle or story scene the player is sent back to SCENE_START; from any other
        // scene the failure is handed to SceneLoadManager with false.
        if (SceneManager.GetActiveScene().name == "SCENE_BATTLE" ||
        SceneManager.GetActiveScene().name == "SCENE_STORY") {
            NextSceneManager._nextSceneName = "SCENE_START";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
        else {
            SceneLoadManager.ApiToLoadScene(false);
        }
    }
}
