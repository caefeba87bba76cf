/*
 * Claims the gifts in a list and refreshes the gift state that several screens share. PostData
 * sends the list as JSON. On success OnLoadComplete replaces ApiCommonDto.userGiftInfo with the
 * returned gift list, recounts the unclaimed gifts into presentCount and then updates the menu
 * badge, the header and PresentView, in that order. GiftReceive is separate from this request
 * flow: it plays the system sound only when ClickManager.isClickEvent returns true.
 */
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using Entity;
using static Entity.ApiCommonDto;
using static Entity.UserGiftDto;
using static Entity.WeaponEntity;
using Manager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserGiftGetApi : SingletonMonoBehaviourFast<UserGiftGetApi>
{
    public void PostData(List<GiftInfo> itemList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_gift_get");
        // The whole list goes in one form field as a JSON string built by JsonMapper.
        map.Add("receive_list", JsonMapper.ToJson(itemList));

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                try {
                    // The response holds the updated gift list, which overwrites the previous
                    // userGiftInfo.
                    ApiCommonDto.userGiftInfo = JsonUtility.FromJson<UserGiftDto.UserGiftInfo>(entity.data);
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
            var count = 0;
            // Counts the gifts whose receive_flag is "0". For example, flags "0", "1", "0" give 2.
            // A null or empty list gives 0.
            if (ApiCommonDto.userGiftInfo.gift_list != null && 0 < ApiCommonDto.userGiftInfo.gift_list.Count) {
                foreach(var gift in ApiCommonDto.userGiftInfo.gift_list) {
                    if (gift.receive_flag == "0") {
                        count++;
                    }
                }
            }
            // presentCount is stored before SetBadge is called, so the badge is set after the new
            // count is in place.
            ApiCommonDto.presentCount = count;
            SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();
            SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userGiftInfo.user_info);
            // PresentView is told about the success only after the shared state and the header
            // have been updated.
            SingletonMonoBehaviourFast<PresentView>.Instance.SendGetApiSuccessCallBack();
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

    public void GiftReceive()
    {
        if (SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent()) {
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        } else {
            return;
        }

    }
}
