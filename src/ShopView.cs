/*
 * Runs the shop screen. Init clears earlier objects, picks the active group (the one matching
 * ApiCommonDto._shopGroupId, otherwise the first), builds the group buttons and the active group's
 * item rows, and shows extra UI depending on the sub-platform. ExecMoneyPurchase starts a purchase
 * according to the sub-platform. OnPurchaseSuccess, CallBackBuyItem and the polling in Update
 * finish it, either by posting to UserShopBuyApi or by hiding the loading overlay, sometimes with
 * a popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Entity;
using static Entity.TorvatraEntity;
using static Entity.MobageEntity;
using static Entity.PaymentEntity;
using static Entity.HangameEntity;
using Manager;
using Helper;
using UnityEngine.Purchasing;

public class ShopView : SingletonMonoBehaviourFast<ShopView>{
	[SerializeField]
	private GameObject _ShopGroupTitle;

	[SerializeField]
	private GameObject _ShopGroupButton;
	[SerializeField]
	private GameObject _ShopGroupButtonParent;

	[SerializeField]
	private GameObject _ShopItem;
	[SerializeField]
	private GameObject _ShopItemParent;

	[SerializeField]
	private GameObject _ShopPaymentLawView;

	[SerializeField]
	private GameObject _ShopPaymentLawButton;

	[SerializeField]
	private GameObject _ShopPaymentLawViewText;

	[SerializeField]
	private GameObject _ShopLimitText;

	/// <summary>
	/// Filled by SetShopGroupList; Reset destroys these buttons and clears the list.
	/// </summary>
	private List<GameObject> _ShopGroupButtonList = new List<GameObject>();

	/// <summary>
	/// Item row objects keyed by shop_group_id. A group's rows are built once and then reused until
	/// Reset.
	/// </summary>
	private Dictionary<string, List<GameObject>> _ShopItemListtDic = new Dictionary<string, List<GameObject>>();

	/// <summary>
	/// The group whose rows are shown; it stays null when shop_group_list is empty.
	/// </summary>
	private UserShopDto.ShopGroupInfo _ActiveShopGroupInfo = null;
	/// <summary>
	/// The shop entry for the current purchase, read by the purchase callbacks.
	/// </summary>
	private UserShopDto.ShopInfo _ShopInfo = null;

	/// <summary>
	/// Each frame, checks the payment helper. When _apiConnection reads 2, it is reset to 0 so the
	/// result is handled once. A true _apiResult then posts ApiCommonDto._shopId with 3 and an
	/// empty receipt; a false one only hides the loading overlay.
	/// </summary>
	void Update(){
		if (TorvatraApiHelper.Instance != null) {
			if (TorvatraApiHelper.Instance._apiConnection == 2) {
				TorvatraApiHelper.Instance._apiConnection = 0;
				if (TorvatraApiHelper.Instance._apiResult) {
					GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (ApiCommonDto._shopId,3,string.Empty, null);
				} else {
					CommonLoading.Instance.SetLoadingActive (false);
				}
			}
		}
	}

	public void Init(){
		Reset ();
		// There is no break here, so if ids repeat, the last matching group wins.
		foreach (var shopGroupInfo in ApiCommonDto.userGachaListInfo.shop_group_list) {
			if (shopGroupInfo.shop_group_id == ApiCommonDto._shopGroupId) {
				_ActiveShopGroupInfo = shopGroupInfo;
			}
		}
			
		// Falls back to the first group when no id matches.
		if (_ActiveShopGroupInfo == null && (0 < ApiCommonDto.userGachaListInfo.shop_group_list.Count)) {
			_ActiveShopGroupInfo = ApiCommonDto.userGachaListInfo.shop_group_list[0];
		}
			
		// The active group must be chosen first, because each group button's Init receives it.
		SetShopGroupList ();
		SetShopItemList ();

		if (EnvironmentManager.SubPlatformId () == 6) {
			_ShopPaymentLawButton.SetActive (true);	
		}

		if (_ActiveShopGroupInfo != null) {
			_ShopGroupTitle.GetComponent<UnityEngine.UI.Text> ().text = "■ " + _ActiveShopGroupInfo.name;
		}

		// The limit text appears on every sub-platform except 2 and 3.
		if ((EnvironmentManager.SubPlatformId () != 2) && (EnvironmentManager.SubPlatformId () != 3)) {
			_ShopLimitText.SetActive (true);			
		}
	}

	/// <summary>
	/// Destroys all group buttons and cached rows and empties both collections, so SetShopItemList
	/// builds rows again for any group it shows afterwards.
	/// </summary>
	public void Reset(){
		CommonMenuView.Instance.SetBackButtonActive (false);
		foreach (GameObject shopGroupButton in _ShopGroupButtonList) {
			Destroy (shopGroupButton);
		}
		_ShopGroupButtonList.Clear ();

		foreach (var shopListtDic in _ShopItemListtDic) {
			foreach (var item in shopListtDic.Value) {
				Destroy (item);
			}
		}
		_ShopItemListtDic.Clear ();

		_ShopGroupTitle.GetComponent<UnityEngine.UI.Text> ().text = string.Empty;
	}

	/// <summary>
	/// If no group matches shopGroupId, the previous active group stays selected and its rows are
	/// shown again.
	/// </summary>
	public void UpdateShopItemList(string shopGroupId){
		foreach (var shopGroupInfo in ApiCommonDto.userGachaListInfo.shop_group_list) {
			if (shopGroupInfo.shop_group_id == shopGroupId) {
				_ActiveShopGroupInfo = shopGroupInfo;
				break;
			}
		}

		_ShopGroupTitle.GetComponent<UnityEngine.UI.Text> ().text = "■ " + _ActiveShopGroupInfo.name;
		SetShopItemList ();
	}

	/// <summary>
	/// Clears the current mark on every group button before the optional callback runs.
	/// </summary>
	public void ResetShopGroupCurrent(System.Action callback = null){
		foreach (GameObject shopGroupButton in _ShopGroupButtonList) {
			shopGroupButton.GetComponent<ShopGroupButton> ().DisableCurrentImage ();
		}
		if (callback != null) {
			callback ();
		}
	}

	public void OnClickPaymentLaw(){
		CriSoundManager.Instance.PlayCue (2, "CS-SE-System", 102);
		_ShopPaymentLawView.SetActive (true);
	}

	public void UpdateShopItem(string shopId, UserGachaDto.UserGachaListInfo userGachaListInfo){
		
		_ShopInfo = ApiCommonDto.userGachaListInfo.shop_list.Find (shopInfo => shopInfo.shop_id == shopId);

		// Only groups already in the cache have rows, so groups that have not been opened yet are
		// skipped.
		List<string> shopGroupKeyList = new List<string> (_ShopItemListtDic.Keys);
		foreach (var shopInfo in ApiCommonDto.userGachaListInfo.shop_list) {
			foreach (var shopGroupKey in shopGroupKeyList) {
				int count = 0;
				// The loop stops at the first row with the same shop_id, so each shop entry
				// refreshes at most one row per group.
				foreach (var shopListItem in _ShopItemListtDic[shopGroupKey]) {
					if (shopListItem.GetComponent<ShopListItem> ()._ShopInfo.shop_id == shopInfo.shop_id) {
						_ShopItemListtDic [shopGroupKey] [count] = shopListItem;
						shopListItem.GetComponent<ShopListItem> ().UpdateView (shopInfo);
						break;
					}
					count++;
				}
			}
		}
	}

	private void SetShopGroupList(){
		foreach (var shopGroupInfo in ApiCommonDto.userGachaListInfo.shop_group_list) {
			GameObject obj = Object.Instantiate (_ShopGroupButton);
			obj.SetActive (true);
			obj.transform.SetParent (_ShopGroupButtonParent.transform, false);
			obj.GetComponent<ShopGroupButton> ().Init (shopGroupInfo,_ActiveShopGroupInfo);
			_ShopGroupButtonList.Add (obj);
		}
	}

	/// <summary>
	/// Returns without changing the view when there is no active group.
	/// </summary>
	private void SetShopItemList(){
		if (_ActiveShopGroupInfo == null) {
			return;
		}
		List<GameObject> itemList = new List<GameObject> ();
		// On the first visit to a group, its list is cached before the loop, and matching rows are
		// added to it through its key. For groups A, then B, then A, the second visit to A only
		// shows A's cached rows again.
		if (!_ShopItemListtDic.ContainsKey (_ActiveShopGroupInfo.shop_group_id)) {
			_ShopItemListtDic.Add (_ActiveShopGroupInfo.shop_group_id, itemList);
			foreach (var shopInfo in ApiCommonDto.userGachaListInfo.shop_list) {
				if (!(_ActiveShopGroupInfo.shop_group_id == shopInfo.shop_group_id)) {
					continue;
				}
				GameObject obj = Object.Instantiate (_ShopItem);
				obj.SetActive (true);
				obj.transform.SetParent (_ShopItemParent.transform, false);
				obj.GetComponent<ShopListItem> ().Init (shopInfo);
				foreach (var shopListtDic in _ShopItemListtDic) {
					if (shopListtDic.Key == shopInfo.shop_group_id) {
						shopListtDic.Value.Add (obj);
					}
				}
			}
		}
		// Runs whether the rows were just built or came from the cache.
		ChangeItemListView ();
	}

	private void ChangeItemListView(){
		// Resets the parent's y position to 0 so the list starts at the top. All groups share this
		// parent, so the other groups' rows must be deactivated.
		_ShopItemParent.GetComponent<RectTransform> ().localPosition = new Vector3 (_ShopItemParent.GetComponent<RectTransform> ().localPosition.x, 0, _ShopItemParent.GetComponent<RectTransform> ().localPosition.z);
		foreach (var shopListtDic in _ShopItemListtDic) {
			if (shopListtDic.Key == _ActiveShopGroupInfo.shop_group_id) {
				foreach (var item in shopListtDic.Value) {
					item.SetActive (true);
				}
			} else {
				foreach (var item in shopListtDic.Value) {
					item.SetActive (false);
				}
			}
		}
	}

	public void ExecMoneyPurchase(){
		// Stops with a popup when NetworkHelper reports no connection or no shop id is set.
		if (!NetworkHelper.NetworkCheck() || string.IsNullOrEmpty(ApiCommonDto._shopId)) {
			CommonLoading.Instance.SystemPopup ("確認", "通信状態をご確認の上\n再度お試しください",PopupClose,null,true,"OK","キャンセル");
			return;
		}

		// If no entry matches, _ShopInfo keeps its earlier value.
		foreach (var shopInfo in ApiCommonDto.userGachaListInfo.shop_list) {
			if (shopInfo.shop_id == ApiCommonDto._shopId) {
				_ShopInfo = shopInfo;
				break;
			}
		}

		if (EnvironmentManager.SubPlatformId () == 2) {
		} else if (EnvironmentManager.SubPlatformId () == 3) {
			// Sub-platform 3 uses Unity IAP. The user id and product id, joined by a colon, are
			// AES-encrypted as the payload. The handler is subscribed before buying, and it
			// unsubscribes itself.
			CommonLoading.Instance.SetLoadingActive(true);
			string encryptionUserInfo = AES256Cipher.AES_encrypt (HttpManager._userId+":"+_ShopInfo.product_id,"AES_KEY_PLACEHOLDER");
			UnityIapHelper.Instance.OnPurchaseSuccess += OnPurchaseSuccess;
			UnityIapHelper.Instance.BuyProductID (_ShopInfo.product_id,encryptionUserInfo);
		} else if (EnvironmentManager.SubPlatformId () == 6) { // torvatra
			Entity.TorvatraEntity.PaymentItemInfo paymentItemInfo = new Entity.TorvatraEntity.PaymentItemInfo ();
			paymentItemInfo.itemId = _ShopInfo.shop_id;
			// Shop group "1" gives item type 1 and any other group gives 2. The hash is
			// userId-type-itemId, URL-escaped; for example, user 42 buying item 7 gives 42-1-7.
			if (_ShopInfo.shop_group_id == 1.ToString ()) {
				paymentItemInfo.itemTypeId = 1;
			} else {
				paymentItemInfo.itemTypeId = 2;
			}
			paymentItemInfo.itemName = _ShopInfo.item_name;
			paymentItemInfo.point = _ShopInfo.price;
			paymentItemInfo.quantity = 1;
			paymentItemInfo.imageUrl = HttpManager.CreateContentsPath (1, _ShopInfo.file_type_id, _ShopInfo.image_id, ".png", string.Empty, string.Empty);
			paymentItemInfo.description = _ShopInfo.description;
			paymentItemInfo.hash = System.Uri.EscapeDataString (HttpManager._userId + "-" + paymentItemInfo.itemTypeId + "-" + paymentItemInfo.itemId);
			CommonLoading.Instance.SetLoadingActive (true);
			// Set to 1 before the request; Update acts only once it reads 2.
			TorvatraApiHelper.Instance._apiConnection = 1;
			TorvatraApiHelper.Instance.PaymentApi (paymentItemInfo);
		} else if (EnvironmentManager.SubPlatformId () == 7) { // mobage
			Entity.MobageEntity.PaymentItemInfo paymentItemInfo = new Entity.MobageEntity.PaymentItemInfo ();
			paymentItemInfo.itemId = _ShopInfo.shop_id;
			if (_ShopInfo.shop_group_id == 1.ToString ()) {
				paymentItemInfo.itemTypeId = 1;
			} else {
				paymentItemInfo.itemTypeId = 2;
			}
			paymentItemInfo.itemName = _ShopInfo.item_name;
			paymentItemInfo.point = _ShopInfo.price;
			paymentItemInfo.quantity = 1;
			paymentItemInfo.imageUrl = _ShopInfo.detail_image_url;
			paymentItemInfo.description = _ShopInfo.description;
			// This hash uses the order userId-itemId-type, so the same purchase gives 42-7-1.
			paymentItemInfo.hash = System.Uri.EscapeDataString (HttpManager._userId + "-" + paymentItemInfo.itemId + "-" + paymentItemInfo.itemTypeId);
		} else if (EnvironmentManager.SubPlatformId () == 8) { // hangame
		}
	}

	public void OnPurchaseSuccess(bool result,string errorMsg = "", string storeId = "", string receipt = "", PurchaseInfo purchaseInfo = null){
		// Unsubscribes first, so one purchase is handled only once and the next purchase does not
		// register the handler twice.
		UnityIapHelper.Instance.OnPurchaseSuccess -= OnPurchaseSuccess;
		if (result) {
			// The default argument values are empty or null, so a success that arrives without a
			// store id, receipt or purchaseInfo is treated as a failure.
			if (storeId != string.Empty && receipt != string.Empty && purchaseInfo != null) {
				GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (_ShopInfo.shop_id,4, receipt, purchaseInfo);
			} else {
				IapBuyFaild ();
			}
		} else {
			// An empty message or the UserCancelled reason only hides the loading overlay; any
			// other reason shows the failure popup.
			if (errorMsg != string.Empty) {
				if (errorMsg == PurchaseFailureReason.UserCancelled.ToString ()) {
					CommonLoading.Instance.SetLoadingActive(false);
				} else {
					IapBuyFaild();
				}
			} else {
				CommonLoading.Instance.SetLoadingActive (false);
			}
		}
	}

	public void IapBuyFaild(){
		CommonLoading.Instance.SetLoadingActive (false);
		CommonLoading.Instance.SystemPopup ("確認","購入に失敗しました",PopupClose,null,true,"OK","キャンセル");
	}

	public void CallBackConfirmItem(string jsonText){
		CommonLoading.Instance.SetLoadingActive(false);
		Debug.Log(jsonText);
		if (EnvironmentManager.SubPlatformId () == 8) { // hangame
			// If the response has an entry, the item's price is parsed and compared with the
			// balance: a price of "300" passes with a balance of 500, and int.Parse throws on a
			// price that is not an integer. An OK confirmation leads to ShopBuyItem.
			CoinBookResponse result = JsonUtility.FromJson<CoinBookResponse>(jsonText);
			if (result.entry != null) {
				foreach (var shopInfo in ApiCommonDto.userGachaListInfo.shop_list) {
					if (_ShopInfo.shop_id == shopInfo.shop_id) {
						if (int.Parse (shopInfo.price) <= result.entry.balance) {
							string itemPrice = string.Format ("消費数:{0}\nハンコイン所持数:{1}", shopInfo.price, result.entry.balance);
							string popupInfoText = string.Format ("{0}を購入します\n<color=red>ハンコインを消費します</color>", shopInfo.item_name);
							CommonLoading.Instance.SystemPopup ("購入確認", popupInfoText + "\n\n" + itemPrice, ShopBuyItem, PopupClose, true, "OK", "キャンセル");
						} else {
							CommonLoading.Instance.SystemPopup ("購入確認","所持ハンコインが不足しています",PopupClose,null,true,"OK","キャンセル");
						}
						break;
					}
				}
			} else {
				CommonLoading.Instance.SystemPopup ("確認","ハンコイン情報が取得できませんでした\n再度、実行をお試しください",PopupClose,null,true,"OK","キャンセル");
			}
		} else {
			CommonLoading.Instance.SystemPopup ("確認","ハンコイン情報が取得できませんでした\n再度、実行をお試しください",PopupClose,null,true,"OK","キャンセル");
		}
	}

	public void ShopBuyItem(){
		CommonLoading.Instance.SetLoadingActive(true);
		foreach (var shopInfo in ApiCommonDto.userGachaListInfo.shop_list) {
			if (_ShopInfo.shop_id == shopInfo.shop_id) {
				// Uses the same type rule as ExecMoneyPurchase: group "1" gives 1 and any other
				// group gives 2.
				int itemTypeId = 0;
				if (shopInfo.shop_group_id == 1.ToString ()) {
					itemTypeId = 1;
				} else {
					itemTypeId = 2;
				}
				break;
			}
		}
	}

	public void CallBackBuyItem(string jsonText){
		Debug.Log (jsonText);
		// "ok" posts the returned payment or order id, "offline" shows a connection popup, and any
		// other code only hides the loading overlay.
		if (EnvironmentManager.SubPlatformId () == 6) { // TORVATRA
			Entity.TorvatraEntity.PaymentResponse paymentResult = JsonUtility.FromJson<Entity.TorvatraEntity.PaymentResponse> (jsonText);
			if (paymentResult.responseCode == "ok") {
				// On sub-platform 6, 3 is posted when HttpManager._isMobile is set and 2
				// otherwise.
				if (HttpManager._isMobile) {
					GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (_ShopInfo.shop_id,3, paymentResult.payment_id, null);
				} else {
					GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (_ShopInfo.shop_id,2,paymentResult.payment_id, null);
				}
			} else if (paymentResult.responseCode == "offline") {
				CommonLoading.Instance.SetLoadingActive(false);
				CommonLoading.Instance.SystemPopup ("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",PopupClose,null,true,"OK","キャンセル");
			} else {
				CommonLoading.Instance.SetLoadingActive (false);
			}
		} else if (EnvironmentManager.SubPlatformId () == 7) { // mobage
			Entity.MobageEntity.PaymentResponse paymentResult = JsonUtility.FromJson<Entity.MobageEntity.PaymentResponse> (jsonText);
			if (paymentResult.responseCode == "ok") {
				GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (_ShopInfo.shop_id,2,paymentResult.orderId, null);
			} else if (paymentResult.responseCode == "offline") {
				CommonLoading.Instance.SetLoadingActive(false);
				CommonLoading.Instance.SystemPopup ("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",PopupClose,null,true,"OK","キャンセル");
			} else {
				CommonLoading.Instance.SetLoadingActive (false);
			}
		} else if (EnvironmentManager.SubPlatformId () == 8) { // hangame
			Entity.HangameEntity.PaymentResponse paymentResult = JsonUtility.FromJson<Entity.HangameEntity.PaymentResponse> (jsonText);
			if (paymentResult.responseCode == "ok") {
				GachaSceneManager.Instance.GetComponent<UserShopBuyApi> ().PostData (_ShopInfo.shop_id,2,paymentResult.order_id,null);
			} else if (paymentResult.responseCode == "offline") {
				CommonLoading.Instance.SetLoadingActive(false);
				CommonLoading.Instance.SystemPopup ("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",PopupClose,null,true,"OK","キャンセル");
			} else {
				CommonLoading.Instance.SetLoadingActive (false);
			}
		} else {
			CommonLoading.Instance.SetLoadingActive (false);
			CommonLoading.Instance.SystemPopup ("確認","購入に失敗しました",PopupClose,null,true,"OK","キャンセル");
		}
	}

	/// <summary>
	/// The callback for most popups here; it only plays the click cue.
	/// </summary>
	public void PopupClose(){
		CriSoundManager.Instance.PlayCue (2, "CS-SE-System", 102);
	}
}
