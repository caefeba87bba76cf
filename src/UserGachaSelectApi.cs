/*
 * Sends a gacha group id and a unit id to the server as a selection and, on success, calls
 * SelectedUnit on GachaSelectUnitView. PostData shows the loading overlay and hooks OnLoadComplete
 * onto the HttpManager completion event before sending. The handler unhooks itself and hides the
 * overlay before it branches. Every failure ends in a popup whose callback, CallbackError, only
 * plays a sound.
 */
using System.Collections.Generic;
using Entity;
using static Entity.ApiCommonDto;
using Manager;
using UnityEngine;

public class UserGachaSelectApi : SingletonMonoBehaviourFast<UserGachaSelectApi>
{
    public void PostData(string gachaGroupId, string unitId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_gacha_select");
        map.Add("gacha_group_id", gachaGroupId);
        map.Add("unit_id", unitId);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        // Every API class in this set uses this same HttpManager event, so unhooking keeps this
        // handler from also running on their later responses.
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        // The response body is never parsed here, so errorCode "0" alone sets isApiOk.
        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                try {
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
            // The view is told about the selection only after the server accepts it; nothing is
            // stored locally.
            SingletonMonoBehaviourFast<GachaSelectUnitView>.Instance.SelectedUnit();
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
