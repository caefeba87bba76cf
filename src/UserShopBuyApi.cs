/*
 * Sends a shop purchase, or with request type 3 a plain shop-list refresh. On success it copies
 * user info, shop groups and shop items into ApiCommonDto.userGachaListInfo, rebuilds the header
 * and shows a completion popup. PostData stores the purchase info for the reply handler and
 * subscribes OnLoadComplete to HttpManager's completion event. OnLoadComplete unsubscribes,
 * confirms any pending store purchase on sub-platforms 2 and 3, then parses the reply.
 * CallbackFinish runs from the completion popup; it closes the purchase view and refreshes
 * ShopView for ApiCommonDto._shopId.
 */
using Entity;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Manager;
using static Entity.PaymentEntity;

public class UserShopBuyApi : SingletonMonoBehaviourFast<UserShopBuyApi> {
    private int _requestTypeId;
    /// <summary>
    /// Kept from PostData so the reply handler can report the purchase; it is null when the caller
    /// passes none, which skips reporting.
    /// </summary>
    private PurchaseInfo _purchaseInfo;

    /// <summary>
    /// For example, PostData("12", 2, "abc") sends api_name user_shop_buy, shop_id 12,
    /// request_type_id 2 and payment_id abc. With request type 4 the same id goes into receipt
    /// instead, and an empty paymentId adds neither key.
    /// </summary>
    public void PostData(string shopId, int requestTypeId = 0, string paymentId = "", PurchaseInfo purchaseInfo = null) {
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete += OnLoadComplete;

        _requestTypeId = requestTypeId;

        _purchaseInfo = purchaseInfo;

        var dict = new Dictionary<string, string>();
        //リストを更新する場合
        if (requestTypeId == 3) {
            dict.Add("api_name", "user_shop");
        }
        else {
            dict.Add("api_name", "user_shop_buy");
            dict.Add("shop_id", shopId);
            dict.Add("request_type_id", "" + requestTypeId);
            //PayPal決済時
            if (requestTypeId == 2) {
                if (paymentId != string.Empty) {
                    dict.Add("payment_id", paymentId);
                }
            }
            //iOSの課金時
            else if (requestTypeId == 4) {
                if (paymentId != string.Empty) {
                    dict.Add("receipt", paymentId);
                }
            }
        }
        SingletonMonoBehaviourFast<HttpManager>.Instance.Request(dict, true);
    }

    /// <summary>
    /// API戻り値
    /// </summary>
    /// <param name="result"></param>
    /// <param name="entity"></param>
    void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity) {
        Debug.Log("Api result : " + result);
        SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
        SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;

        // The pending store purchase is confirmed before the result is checked, so on these
        // sub-platforms it happens whether the server call succeeded or not.
        if (EnvironmentManager.SubPlatformId() == 3 ||
            EnvironmentManager.SubPlatformId() == 2) {
            SingletonMonoBehaviourFast<UnityIapHelper>.Instance.ConfirmPendingPurchase();
        }

        bool isJsonResult = false;

        if (result && entity != null) {
            if (entity.errorCode == "0") {
                try {
                    var data = JsonUtility.FromJson<UserShopDto.UserShopInfo>(entity.data);
                    // These three assignments overwrite the matching fields of userGachaListInfo;
                    // if that object is null, the catch below handles the exception.
                    ApiCommonDto.userGachaListInfo.user_info = data.user_info;
                    ApiCommonDto.userGachaListInfo.shop_group_list = data.shop_group_list;
                    ApiCommonDto.userGachaListInfo.shop_list = data.shop_list;

                    //ヘッダー更新
                    SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userGachaListInfo.user_info);

                    //初回購入以降課金実績をパーティトラックに送信する。
                    if (EnvironmentManager.SubPlatformId() == 3 ||
                            EnvironmentManager.SubPlatformId() == 2) {

                        // Reporting happens only on these sub-platforms and only when PostData
                        // received purchase info; the reported price is cast to double.
                        if (_purchaseInfo != null) {
                            //初回購入はSKUDetailsに記載された購入履歴情報を送る。
                            Partytrack.sendPayment(_purchaseInfo.storeId, 1, _purchaseInfo.isoCurrencySymbol, (double)_purchaseInfo.priceInLocalCurrency);
                        }

                    }

                    // isJsonResult is set after the header and reporting steps. An exception in
                    // either step leaves it false and shows the generic failure popup, even though
                    // the data was already copied.
                    isJsonResult = true;

                }
                catch (Exception e) {
                    Debug.LogError(e.Message);
                }
            }
            else {
                Debug.LogError("Api Message : " + entity.errorMsg);
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                        "確認",
                        entity.errorMsg,
                        CallbackError,
                        null,
                        true,
                        "OK",
                        "キャンセル");
                return;
            }
        }
        if (isJsonResult) {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
            "確認",
            "購入が完了しました",
            CallbackFinish,
            null,
            true,
            "OK",
            "キャンセル");
        }
        else {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
                    "確認",
                    "データの取得に失敗しました\n\n" + "通信状態をご確認の上\n再度お試しください",
                    CallbackError,
                    null,
                    true,
                    "OK",
                    "キャンセル");
        }
    }

    public void CallbackFinish() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);

        SingletonMonoBehaviourFast<GachaSceneManager>.Instance.HideShopExecView();

        // Uses the shop id held in ApiCommonDto._shopId rather than the shopId argument that was
        // passed to PostData.
        SingletonMonoBehaviourFast<ShopView>.Instance.UpdateShopItem(ApiCommonDto._shopId, ApiCommonDto.userGachaListInfo);
    }


    public void CallbackError() {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.CueSheet_Type.SE, "CS-SE-System", 102);
    }
}
