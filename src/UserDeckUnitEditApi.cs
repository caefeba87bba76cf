/*
 * Saves a deck's unit list through the user_deck_unit_edit API and patches the returned deck into
 * the cached Entity.ApiCommonDto.userDeckInfo. PostData serializes unitList to JSON, remembers
 * deckId in _deckId and sends the request. OnLoadComplete finds the deck with that id, replaces
 * it, then invokes endAction. Failures show a popup instead, and endAction is not called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserDeckUnitEditApi : SingletonMonoBehaviourFast<UserDeckUnitEditApi>
{
    /// <summary>
    /// Set by PostData and read by OnLoadComplete to choose which cached deck to replace.
    /// </summary>
    private string _deckId;
    /// <summary>
    /// Assigned by the caller and invoked only on success.
    /// </summary>
    public System.Action<bool> endAction;

    public void PostData(string deckId, List<Entity.UnitEntity.UnitInfo> unitList)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<Manager.HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        var param = new Dictionary<string, string>();
        param.Add("api_name", "user_deck_unit_edit");
        param.Add("deck_id", deckId);
        param.Add("unit_list", TORVATRA.Unity.Json.JsonMapper.ToJson(unitList));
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
                    Debug.Log(entity.data);
                    var deckInfo = JsonUtility.FromJson<Entity.UserDeckDto.UpdateDeckInfo>(entity.data);

                    // num tracks the current index so that the match can be replaced through the
                    // indexer, because a foreach variable cannot be assigned. For example, if the
                    // third deck matches, num is 2 and deck_list[2] is replaced. With no match,
                    // the cache stays unchanged and the call still counts as success.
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
            // isResult is true only when result was true, so endAction always receives true.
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
