/*
 * Sells weapons or items and hands the outcome to a caller-supplied endAction. PostData always
 * sends sell_type_id, sell_list as JSON, item_id and item_count, even when the optional arguments
 * keep their null defaults. On success OnLoadComplete replaces ApiCommonDto.userListInfo, rebuilds
 * the header from its user_info and then invokes endAction. On failure it shows a popup whose
 * callback only plays a sound. endAction is a public field, so the caller sets it before calling
 * PostData.
 */
using System.Collections.Generic;
using TORVATRA.Unity.Json;
using Entity;
using static Entity.ApiCommonDto;
using static Entity.UserListDto;
using static Entity.WeaponEntity;
using Manager;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserItemSellApi : SingletonMonoBehaviourFast<UserItemSellApi>
{
    /// <summary>
    /// EndAction
    /// </summary>
    public System.Action<bool> endAction;

    private string _itemId;

    public void PostData(int sellTypeId, List<WeaponInfo> sellList = null, string itemId = null, string itemCount = null)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_item_sell");
        map.Add("sell_type_id", sellTypeId.ToString());
        // sellList is serialized whatever its value, so the sell_list key is always present in the
        // map.
        map.Add("sell_list", JsonMapper.ToJson(sellList));
        map.Add("item_id", itemId);
        map.Add("item_count", itemCount);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    public void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                // 成功の場合
                try {
                    UserListDto.UserListInfo data = JsonUtility.FromJson<UserListDto.UserListInfo>(entity.data);
                    ApiCommonDto.userListInfo = data;
                    // The header rebuild is inside the try. If it throws, isApiOk stays false and
                    // the generic popup appears even though userListInfo has already been
                    // replaced.
                    SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userListInfo.user_info);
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
            if (endAction != null) {
                // result is always true at this point, because isApiOk can only be set when result
                // is true. endAction is not called on any failure path.
                endAction(result);
            }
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
