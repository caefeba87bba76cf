/*
 * Updates the weapons of one deck and deck type through the user_deck_weapon_edit API, then
 * patches the cached Entity.ApiCommonDto.userDeckInfo with the deck the server returns. PostData
 * reduces each WeaponInfo to a PostWeaponInfo that holds only user_weapon_id, then serializes the
 * list. OnLoadComplete finds the cached deck by the saved _deckId, replaces it and invokes
 * endAction; any failure shows a popup instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDeckWeaponEditApi : SingletonMonoBehaviourFast<UserDeckWeaponEditApi>
{
    private string _deckId;
    public System.Action<bool> endAction;

    public void PostData(string deckId, string deckTypeId, List<Entity.WeaponEntity.WeaponInfo> weaponList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        // Only user_weapon_id is copied, so the request carries ids alone. For example, two
        // weapons become a two-item list holding just their ids, in the same order. weaponList
        // must not be null.
        var setWeaponList = new List<Entity.WeaponEntity.PostWeaponInfo>();
        foreach (var weapon in weaponList)
        {
            var data = new Entity.WeaponEntity.PostWeaponInfo();
            data.user_weapon_id = weapon.user_weapon_id;
            setWeaponList.Add(data);
        }

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_deck_weapon_edit");
        param.Add("deck_id", deckId);
        // deck_type_id is sent as given but not kept; only deck_id is needed to patch the cache
        // afterwards.
        param.Add("deck_type_id", deckTypeId);
        param.Add("weapon_list", TORVATRA.Unity.Json.JsonMapper.ToJson(setWeaponList));
        _deckId = deckId;
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.Request(param, true);
    }

    private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        var isResult = false;
        if (result && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    var deckInfo = JsonUtility.FromJson<Entity.UserDeckDto.UpdateDeckInfo>(entity.data);

                    // Searches the cached decks by index. The first match is overwritten with the
                    // server's copy, and later decks are not checked.
                    var num = 0;
                    foreach (var deck in Entity.ApiCommonDto.userDeckInfo.deck_list)
                    {
                        if (deck.deck_id == _deckId)
                        {
                            Entity.ApiCommonDto.userDeckInfo.deck_list[num] = deckInfo.deck_info;
                            break;
                        }
                        num++;
                    }

                    isResult = true;
                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex.Message);
                }
            }
            else
            {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                return;
            }
        }

        if (isResult)
        {
            // endAction is called only here, after the cache has been patched.
            endAction?.Invoke(result);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    public void CallbackError()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
