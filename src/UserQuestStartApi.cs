/*
 * Starts a quest by sending the quest, deck, friend and ticket selections held in ApiCommonDto. It
 * stores the returned battle data in ApiCommonDto.userBattleInfo, then either loads the battle
 * directly or first posts a story request through UserStoryApi. PostData subscribes OnLoadComplete
 * to HttpManager's completion event, and OnLoadComplete removes that subscription before handling
 * the reply. Error code "1000" leads to a popup that returns through SceneLoadManager. Other
 * failures lead to a popup that changes scene through NextSceneManager.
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


public class UserQuestStartApi : SingletonMonoBehaviourFast<UserQuestStartApi> {
    public void PostData() {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        // Every value comes from a static field on ApiCommonDto, so the caller must fill _questId,
        // _deckId, _friendUserId, _friendUnitId and _ticketFlag before calling.
        var dict = new Dictionary<string, string>();
        dict.Add("api_name", "user_quest_start");
        dict.Add("quest_id", ApiCommonDto._questId);
        dict.Add("deck_id", ApiCommonDto._deckId);
        dict.Add("friend_user_id", ApiCommonDto._friendUserId);
        dict.Add("unit_id", ApiCommonDto._friendUnitId);
        dict.Add("ticket_flag", ApiCommonDto._ticketFlag);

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

                    ApiCommonDto.userBattleInfo = JsonUtility.FromJson<UserBattleDto.BattleInfo>(entity.data);
                    isJsonResult = true;
                }
                catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            else if (entity.errorCode == "1000") {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認",
                entity.errorMsg,
                CallbackMsg,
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
            // Marks the freshly parsed battle as starting before any scene reads it.
            ApiCommonDto.userBattleInfo.view_info.battleStatus = BattleStatus.BATTLE_START;
            // A story plays first only when a start story exists and the quest has no clears. For
            // example, wave_start_story_id "15" with clear_count 0 goes to the story, while
            // clear_count 1, or a story id of "0", loads the battle directly.
            if (ApiCommonDto.userBattleInfo.view_info.wave_start_story_id != "0" && ApiCommonDto.userBattleInfo.view_info.clear_count == 0) {
                ApiCommonDto._storyId = ApiCommonDto.userBattleInfo.view_info.wave_start_story_id;
                // The story scene is told to continue into SCENE_BATTLE, while SceneLoadManager's
                // target becomes SCENE_STORY.
                ApiCommonDto._storyToSceneName = "SCENE_BATTLE";
                SceneLoadManager._sceneName = "SCENE_STORY";
                // UserStoryApi is fetched as a component on HttpManager's GameObject, so it must
                // be attached there for this call to work.
                SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserStoryApi>().PostData();
            }
            else {
                SceneLoadManager.ApiToLoadScene(true);
            }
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
        // From the opening scene a failure returns to SCENE_START; from any other scene it returns
        // to SCENE_QUEST.
        if (SceneManager.GetActiveScene().name == "SCENE_OPENING") {
            NextSceneManager._nextSceneName = "SCENE_START";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
        else {
            NextSceneManager._nextSceneName = "SCENE_QUEST";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
    }
    public void CallbackMsg() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);
        // During the tutorial, the pending load target is replaced with SCENE_START before
        // ApiToLoadScene runs with false.
        if (ApiCommonDto.tutorialFlag == true) {
            SceneLoadManager._sceneName = "SCENE_START";
        }
        SceneLoadManager.ApiToLoadScene(false);
    }

    public void BattleStart() {

        Debug.LogError("BattleStart");

        // Removes the base BGM cue sheet before the battle scene load starts.
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-BGM-Base");

        SceneLoadManager.ApiToLoadScene(true);

    }
}
