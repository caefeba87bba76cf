/*
 * Loads the gachas of the group in ApiCommonDto._gachaGroupId, labels them with that group's
 * details and hands them to GachaView. OnLoadComplete parses the reply into
 * ApiCommonDto.userGachaInfo, then finds the matching group in ApiCommonDto.userGachaListInfo,
 * which UserGachaListApi fills. It copies the group id, type id and name onto every GachaInfo,
 * appends the result to GachaView.gachaInfoList and calls CreateGachaView. Error code "1000" shows
 * the server message and reloads SCENE_GACHA when the popup is closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Entity;
using static Entity.UserInfoEntity;
using static Entity.UserGachaDto;
using Manager;

public class UserGachaApi : SingletonMonoBehaviourFast<UserGachaApi>
{
    public void PostData()
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> post = new Dictionary<string, string>();
        post.Add("api_name", "user_gacha");
        // The group id is read from shared state, so it must be set before PostData is called.
        post.Add("gacha_group_id", ApiCommonDto._gachaGroupId);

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
                    ApiCommonDto.userGachaInfo = JsonUtility.FromJson<UserGachaInfo>(entity.data);

                    // Requires userGachaListInfo to be loaded; if it is null the exception is
                    // caught, CreateResult stays false and the fixed failure popup is shown.
                    List<GachaGroupInfo> gachaGroupInfos = ApiCommonDto.userGachaListInfo.gacha_group_list;
                    foreach (GachaGroupInfo gachaGroupInfo in gachaGroupInfos)
                    {
                        if (ApiCommonDto._gachaGroupId == gachaGroupInfo.gacha_group_id)
                        {
                            List<GachaInfo> gachaInfos = ApiCommonDto.userGachaInfo.gacha_list;
                            foreach (GachaInfo gachaInfo in gachaInfos)
                            {
                                // Stamps the group data onto each gacha so later code can read it
                                // from the GachaInfo alone; if no group matches, these fields keep
                                // whatever the parse left in them.
                                gachaInfo.gachaGroupId = gachaGroupInfo.gacha_group_id;
                                gachaInfo.gachaTypeId = gachaGroupInfo.gacha_type_id;
                                gachaInfo.gachaName = gachaGroupInfo.name;
                            }
                            // Only the first group with a matching id is applied.
                            break;
                        }
                    }

                    // Appends instead of replacing, so each successful call adds one more entry to
                    // GachaView's list.
                    SingletonMonoBehaviourFast<GachaView>.Instance.gachaInfoList.Add(ApiCommonDto.userGachaInfo);
                    CreateResult = true;
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }
            else
            {
                // "1000" is handled apart from other errors: it is not logged, and closing its
                // popup reloads the gacha scene through CallbackErrorToLoad.
                if (entity.errorCode == "1000")
                {
                    SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackErrorToLoad);
                    return;
                }
                else
                {
                    Debug.LogError("Api Message : " + entity.errorMsg);
                    SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackError);
                    return;
                }
            }
        }
        if (CreateResult == true)
        {
            SingletonMonoBehaviourFast<GachaView>.Instance.CreateGachaView();
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
    public void CallbackErrorToLoad()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        NextSceneManager._nextSceneName = "SCENE_GACHA";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }
}
