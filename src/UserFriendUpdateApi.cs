/*
 * Sends one friend action for a given friend user id and reacts according to the scene that is
 * active when the reply arrives. PostData records the action type in _updateTypeId before sending,
 * and OnLoadComplete reads it back to choose the confirmation message. In SCENE_FRIEND the
 * refreshed friend list is stored, a message is shown, the pending-application count is recomputed
 * and the HOME badge is refreshed; in SCENE_BATTLE BattleResultView is told the action finished.
 * In SCENE_HOME the list is stored without any UI, and other scenes get no reaction on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Entity;
using static Entity.UserFriendDto;
using static Entity.UserInfoEntity;
using Manager;

public class UserFriendUpdateApi : SingletonMonoBehaviourFast<UserFriendUpdateApi>
{
    /// <summary>
    /// Values run 1 to 5 in declaration order, since only the first member is numbered; they are
    /// compared against the parsed update_type_id.
    /// </summary>
    public enum UpdateType
    {
        FRIEND_APPLY_SEND = 1,
        FRIEND_APPLY_CANCEL,
        FRIEND_APPLY_OK,
        FRIEND_APPLY_NG,
        FRIEND_DELETE,
    }

    /// <summary>
    /// Carries the requested action from PostData to OnLoadComplete; a second PostData before the
    /// reply arrives overwrites it.
    /// </summary>
    private int _updateTypeId;

    public void PostData(string friendUserId, string updateTypeId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_friend_update");
        post.Add("friend_user_id", friendUserId);
        post.Add("update_type_id", updateTypeId);

        // updateTypeId must be an integer string, because int.Parse throws on anything else,
        // before Request is sent.
        _updateTypeId = int.Parse(updateTypeId);

        HttpManager.Instance.Request(post);
    }
    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        HttpManager.Instance.OnLoadComplete -= OnLoadComplete;

        bool CreateResult = false;

        if (result == true && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {

                    // The friend list is refreshed only in SCENE_HOME or SCENE_FRIEND; in other
                    // scenes CreateResult is still set to true without parsing.
                    if (SceneManager.GetActiveScene().name == "SCENE_HOME" || SceneManager.GetActiveScene().name == "SCENE_FRIEND")
                    {
                        ApiCommonDto.userFriendInfo = JsonUtility.FromJson<UserFriendInfo>(entity.data);
                    }
                    CreateResult = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }
        if (CreateResult == true)
        {
            if (SceneManager.GetActiveScene().name == "SCENE_BATTLE")
            {
                SingletonMonoBehaviourFast<BattleResultView>.Instance.FriendApplyComplete();
            }
            else if (SceneManager.GetActiveScene().name == "SCENE_FRIEND")
            {

                // Fallback text for any type id outside 1 to 5.
                string message = "登録が完了しました";

                // Example: PostData(id, "3") stores 3, which equals FRIEND_APPLY_OK, so the popup
                // reads "フレンドの登録をしました".
                if (_updateTypeId == (int)UpdateType.FRIEND_APPLY_SEND)
                {
                    message = "フレンド申請しました";
                }
                else if (_updateTypeId == (int)UpdateType.FRIEND_APPLY_CANCEL)
                {
                    message = "フレンド申請を取り消しました";
                }
                else if (_updateTypeId == (int)UpdateType.FRIEND_APPLY_OK)
                {
                    message = "フレンドの登録をしました";
                }
                else if (_updateTypeId == (int)UpdateType.FRIEND_APPLY_NG)
                {
                    message = "フレンド申請を却下しました";
                }
                else if (_updateTypeId == (int)UpdateType.FRIEND_DELETE)
                {
                    message = "フレンドの解除をしました";
                }

                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", message, ConfirmPopup);

                // 新しいフレンド申請数取得
                int newfriendApplyCount = 0;
                // Counts entries with status 2 in the list that was just stored above, since
                // SCENE_FRIEND is one of the scenes where it is parsed.
                foreach (FriendInfo friend in ApiCommonDto.userFriendInfo.friend_list)
                {
                    if (friend.status == 2)
                    {
                        newfriendApplyCount += 1;
                    }
                }

                // Overwrites the global count instead of adjusting it, so the badge matches the
                // freshly returned list.
                ApiCommonDto.friendApplyCount = newfriendApplyCount;

                // HOMEのバッジ表示
                SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();
            }
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    /// <summary>
    /// Runs when the confirmation popup closes: it plays the system cue and then lets FriendView
    /// refresh.
    /// </summary>
    public void ConfirmPopup()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        SingletonMonoBehaviourFast<FriendView>.Instance.FriendUpdateApiSuccessCallBack();
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // After a failure in the battle scene, closing the popup moves on to SCENE_QUEST; in other
        // scenes it only plays the cue.
        if (SceneManager.GetActiveScene().name == "SCENE_BATTLE")
        {
            NextSceneManager._nextSceneName = "SCENE_QUEST";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
    }
}
