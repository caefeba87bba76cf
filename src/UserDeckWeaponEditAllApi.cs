/*
 * Posts a full weapon setup for one deck to the user_deck_weapon_edit_all API and swaps the
 * returned deck into the cached Entity.ApiCommonDto.userDeckInfo. PostData serializes
 * weaponDeckList to JSON and keeps deckId in _deckId. OnLoadComplete uses that id to locate the
 * cached deck, replaces it with the response's deck_info, then calls endAction. An error code, a
 * failed request, or an exception during parsing or lookup ends in a popup instead, and endAction
 * is skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDeckWeaponEditAllApi : SingletonMonoBehaviourFast<UserDeckWeaponEditAllApi>
{
    private string _deckId;
    public System.Action<bool> endAction;

    public void PostData(string deckId, List<Entity.WeaponEntity.PostWeaponDeckInfo> weaponDeckList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_deck_weapon_edit_all");
        param.Add("deck_id", deckId);
        param.Add("weapon_list", TORVATRA.Unity.Json.JsonMapper.ToJson(weaponDeckList));
        // Stored for OnLoadComplete, which matches cached decks against it.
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

                    // num is the position of the current deck. At the first deck_id equal to
                    // _deckId, that slot receives deckInfo.deck_info and the loop stops. If no
                    // deck matches, nothing is replaced, but isResult is still set.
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
            // Passes result, which is always true on this path.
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
