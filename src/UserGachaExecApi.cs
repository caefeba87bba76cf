/*
 * Performs a gacha draw, either as a plain draw or through the payment variant, and starts the
 * draw animation on success. PostData keeps any PurchaseInfo in _purchaseInfo, looks up the draw
 * count for the gacha id in ApiCommonDto.userGachaInfo and builds the request fields from
 * requestTypeId, paymentId and a saved PlayerPrefs flag. OnLoadComplete confirms pending store
 * purchases on sub-platforms 2 and 3, stores the draw result in ApiCommonDto.userGachaExec and
 * reports the payment to Partytrack when a PurchaseInfo was given. It then refreshes the header
 * and starts GachaSceneManager's performance. Error code "1000" leads to a gacha scene reload with
 * gachaViewType set to 1.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Entity;
using static Entity.UserInfoEntity;
using static Entity.UserGachaDto;
using static Entity.PaymentEntity;
using Manager;

public class UserGachaExecApi : SingletonMonoBehaviourFast<UserGachaExecApi>
{
    // アプリ内課金
    private PurchaseInfo _purchaseInfo;

    // ガチャ
    public void PostData(string gachaId, int requestTypeId = 0, string paymentId = "", PurchaseInfo purchaseInfo = null)
    {
        // Each call overwrites _purchaseInfo, so a call without purchaseInfo resets it to null and
        // no payment is reported for that draw.
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);

        HttpManager.Instance.OnLoadComplete += OnLoadComplete;

        // 購入金額を保持
        _purchaseInfo = purchaseInfo;

        // 引く回数
        string gacha_count_value = string.Empty;
        // gacha_count stays an empty string when userGachaInfo is null or no entry has this
        // gacha_id; the first matching entry wins.
        if (ApiCommonDto.userGachaInfo != null)
        {
            List<GachaInfo> gachaInfos = ApiCommonDto.userGachaInfo.gacha_list;
            foreach (GachaInfo gachaInfo in gachaInfos)
            {
                if (gachaInfo.gacha_id == gachaId)
                {
                    gacha_count_value = gachaInfo.gacha_count;
                    break;
                }
            }
        }

        string debug = "0";

        Dictionary<string, string> post = new Dictionary<string, string>();

        // requestTypeId 0, the default, sends user_gacha_exec; any other value sends
        // user_gacha_payment together with request_type_id.
        if (requestTypeId == 0)
        {
            post.Add("api_name", "user_gacha_exec");
            post.Add("gacha_id", gachaId);
            post.Add("gacha_count", gacha_count_value);
        }
        else
        {
            post.Add("api_name", "user_gacha_payment");
            post.Add("gacha_id", gachaId);
            post.Add("gacha_count", gacha_count_value);
            post.Add("request_type_id", requestTypeId.ToString());

            // Only types 2 and 4 forward paymentId, as payment_id and as receipt respectively, and
            // only when it is non-empty; other types send no payment field.
            if (requestTypeId == 2)
            {
                if (paymentId != "")
                {
                    post.Add("payment_id", paymentId);
                }
            }
            else if (requestTypeId == 4)
            {
                if (paymentId != "")
                {
                    post.Add("receipt", paymentId);
                }
            }
        }

        // ガチャ詳細をクリックしたかどうか
        int peeping_click = PlayerPrefs.GetInt("gacha_peeping_click_" + ApiCommonDto._gachaGroupId, 0);
        // The flag is read per gacha group from PlayerPrefs with a default of 0, and peeping_flag
        // is only added when it equals 1.
        if (peeping_click == 1)
        {
            post.Add("peeping_flag", "1");
        }

        // Always sent as "0", since debug never changes in this method.
        post.Add("debug", debug);

        HttpManager.Instance.Request(post);
    }

    private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
    {
        Debug.Log("Api result : " + result);

        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);

        HttpManager.Instance.OnLoadComplete -= OnLoadComplete;

        // UnityIAPが保留をしているかもしれないのでconfirmしておく
        if (EnvironmentManager.SubPlatformId() == 3 || EnvironmentManager.SubPlatformId() == 2)
        {
            // Runs before the result is checked, so pending purchases are confirmed even when the
            // request failed.
            SingletonMonoBehaviourFast<UnityIapHelper>.Instance.ConfirmPendingPurchase();
        }

        bool CreateResult = false;

        if (result == true && entity != null)
        {
            if (entity.errorCode == "0")
            {
                try
                {
                    ApiCommonDto.userGachaExec = JsonUtility.FromJson<UserGachaExec>(entity.data);

                    if (EnvironmentManager.SubPlatformId() == 3 || EnvironmentManager.SubPlatformId() == 2)
                    {
                        if (_purchaseInfo != null)
                        {
                            // Reported only after the reply parsed, and with a fixed quantity of 1
                            // and the price from the kept PurchaseInfo.
                            Partytrack.sendPayment(_purchaseInfo.storeId, 1, _purchaseInfo.isoCurrencySymbol, (double)_purchaseInfo.priceInLocalCurrency);
                        }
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
                // ガチャ入れ替え.
                if (entity.errorCode == "1000")
                {
                    SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", entity.errorMsg, CallbackReload);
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

        // ガチャ演出が始まる
        if (CreateResult == true)
        {
            // During the tutorial the header is not rebuilt from the new user_info.
            if (!ApiCommonDto.tutorialFlag)
            {
                // 所持数更新
                SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userGachaExec.user_info);
            }

            // Starting the performance and then hiding the front filter happen only on success; on
            // failure the popup is shown instead.
            SingletonMonoBehaviourFast<GachaSceneManager>.Instance.StartGachaPerformance();
            SingletonMonoBehaviourFast<GachaSceneManager>.Instance.SetFrontFilterActive(false);
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", CallbackError);
        }
    }

    // 通信エラー
    private void CallbackError()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

    /// <summary>ガチャ入れ替え.</summary>
    private void CallbackReload()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        // Sets the gacha view type before SCENE_GACHA is loaded again, so the reloaded scene can
        // read it.
        ApiCommonDto.gachaViewType = 1;
        NextSceneManager._nextSceneName = "SCENE_GACHA";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

}
