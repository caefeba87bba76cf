/*
 * Claims the reward for one mission and brings the cached mission list and the badge count up to
 * date. PostData stores the mission id and sends it. On success OnLoadComplete marks that
 * mission's status as 2 in ApiCommonDto.userMissionInfo, recounts the missions with status 1 into
 * missionCount and refreshes the menu badge. It then rebuilds the header from the response's
 * user_info and passes the parsed reward to MissionView. The walk relies on userMissionInfo having
 * been loaded earlier.
 */
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using Entity;
using static Entity.ApiCommonDto;
using static Entity.UserListDto;
using static Entity.UserMissionDto;
using static Entity.WeaponEntity;
using Manager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserMissionRewardApi : SingletonMonoBehaviourFast<UserMissionRewardApi>
{
    private string _missionId;

    public void PostData(string missionId)
    {
        // The id is kept in a field because the response handler needs it to find the mission in
        // the cached list.
        _missionId = missionId;
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_mission_reward");
        map.Add("mission_id", missionId);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        // data stays null unless the response parses; it is read only inside the isApiOk branch.
        UserMissionReward data = null;
        bool isApiOk = false;
        
        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                try {
                    data = JsonUtility.FromJson<UserMissionReward>(entity.data);
                    isApiOk = true;
                } catch (System.Exception e) {
                    Debug.LogError(e.Message);
                }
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
            // 監理.
            var groupCnt = 0;
            var missionCnt = 0;
            var missionCount = 0;

            // groupCnt and missionCnt track the position of each mission so that the matching
            // entry can be written back by index; missionCnt restarts at 0 for each group.
            foreach(var missionGroup in ApiCommonDto.userMissionInfo.mission_list) {
                foreach (var mission in missionGroup.mission_info) {
                    if (_missionId == mission.mission_id) {
                        ApiCommonDto.userMissionInfo.mission_list[groupCnt].mission_info[missionCnt].mission_status = 2;
                        mission.mission_status = 2; // 反映.
                    }
                    // The claimed mission is set to 2 before this check, so it drops out of the
                    // count. For example, statuses 1, 1, 0 with the first one claimed give a count
                    // of 1.
                    if (mission.mission_status == 1) {
                        missionCount++;
                    }
                    missionCnt++;
                }
                groupCnt++;
                missionCnt = 0;
            }

            // The recount covers every group, so missionCount is replaced outright rather than
            // decremented.
            ApiCommonDto.missionCount = missionCount;
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();

            //　View更新.
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(data.user_info);
            // MissionView receives the parsed reward only after the cached list, the badge and the
            // header have all been updated.
            SingletonMonoBehaviourFast<MissionView>.Instance.MissionRewardApiSuccessCallBack(data);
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
    
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
