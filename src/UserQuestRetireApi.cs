/*
 * Reports a retired quest to the server, sending the quest id from ApiCommonDto and a status
 * supplied by the caller. Once the reply parses, it plays the game-over effect on
 * BattleContinueView. PostData and OnLoadComplete pair a subscribe and an unsubscribe on
 * HttpManager's completion event around one request. Failures show a popup whose OK restores the
 * time scale and returns to the quest scene.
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

public class UserQuestRetireApi : SingletonMonoBehaviourFast<UserQuestRetireApi> {
    public void PostData(int questStatus) {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        // Hands screen sleep back to the device setting, so the display may dim again while the
        // request and the game-over sequence run.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var dict = new Dictionary<string, string>();
        dict.Add("api_name", "user_quest_retire");
        dict.Add("quest_id", ApiCommonDto._questId);
        // The int is sent as its decimal text, so a status of 2 becomes "2".
        dict.Add("status", "" + questStatus);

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
                    // The parsed BaseInfo is not kept; only whether parsing succeeds decides which
                    // branch runs below.
                    var data = JsonUtility.FromJson<ApiCommonDto.BaseInfo>(entity.data);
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
            // The game-over effect is triggered only after a successful parse, never on an error
            // code or a transport failure.
            SingletonMonoBehaviourFast<BattleContinueView>.Instance.GameOrverEffect();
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
        // Restores the normal time scale before changing scenes, so the quest scene does not start
        // paused or slowed if the battle had changed it.
        Time.timeScale = 1.0f;
        NextSceneManager._nextSceneName = "SCENE_QUEST";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }
}
