/*
 * Asks the server to reset the box of one gacha group and reports the outcome in a popup. PostData
 * shows the loading overlay, attaches OnLoadComplete to the HttpManager completion event and sends
 * the request. OnLoadComplete detaches itself, hides the overlay and picks one of three popups.
 * Confirming the success popup runs ResetComplete, which leaves for the gacha scene. Either error
 * popup runs CallbackError, which only plays a sound.
 */
using System.Collections.Generic;
using Entity;
using static Entity.ApiCommonDto;
using Manager;
using UnityEngine;

public class UserGachaResetApi : SingletonMonoBehaviourFast<UserGachaResetApi>
{
    private PaymentEntity.PurchaseInfo _purchaseInfo;
    
    public void PostData(string gachaGroupId)
    {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        // The handler is attached before Request is called, so it is in place whenever the
        // response arrives; OnLoadComplete detaches it again.
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("api_name", "user_gacha_reset");
        map.Add("gacha_group_id", gachaGroupId);

        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(map, isApi:true);
    }

    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        bool isApiOk = false;

        // Success needs a true transport result, a non-null entity and errorCode "0". A server
        // rejection shows the server's own errorMsg and returns early, so only a transport failure
        // or a null entity reaches the generic popup below.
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
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                "確認",
                "ボックス内のリセットが完了しました",
                ResetComplete,
                null,
                true);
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
    
    public void ResetComplete()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        NextSceneManager._nextSceneName = "SCENE_GACHA";
        // The target scene name is written to the static field before NextView is called.
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }
    
    public void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }
}
