/*
 * Drives the gacha detail screen for one gacha group. Init stores the group, clears the previous
 * buttons and banners, sets the title and posts a user gacha request; CallbackGachaApi then builds
 * one exec button per entry of gacha_list, loads the banner images in a coroutine and shows the
 * matching info buttons. Paid entries reach ExecMoneyPurchase, which finds the entry whose
 * gacha_id equals ApiCommonDto._gachaId and branches on EnvironmentManager.SubPlatformId(). The
 * UnityIapHelper branch reports back to OnPurchaseSuccess, while the TorvatraApiHelper branch
 * reports to CallBackPayment and to Update, which polls that helper's _apiConnection flag; a
 * successful payment in any branch ends in a UserGachaExecApi post.
 */
using Entity;
using Helper;
using Manager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Reached as a singleton from GachaListView and GachaExecButton; the serialized fields below are
/// wired in the inspector.
/// </summary>
public class GachaDetailView : SingletonMonoBehaviourFast <GachaDetailView> {

	[SerializeField]
	private GameObject _GachaAttentionView;		// 注意事項オブジェクト
	[SerializeField]
	private GameObject _GachaRateView;			// 排出率オブジェクト
	[SerializeField]
	private GameObject _GachaPickupView;		// PickUp確認オブジェクト
	[SerializeField]
	private GameObject _GachaBoxView;			// BOX型ガチャ確認オブジェクト
	[SerializeField]
	private GachaChangeBanner _GachaChangeBanner;			// 変化球ガチャ
	[SerializeField]
	private GameObject _GachaChangeImage;
	[SerializeField]
	private GameObject _GachaChangeImageParent;
	[SerializeField]
	private GameObject _GachaExecButtonObject;	// ガチャ実行ボタン
	[SerializeField]
	private GameObject _GachaExecButtonParent;
	[SerializeField]
	private GameObject _GachaPickupButton;		// ピックアップボタン
	[SerializeField]
	private GameObject _PeepingButton;		// ピックアップボタン
	[SerializeField]
	private Text _GachaTitle;					// ガチャタイトル
	[SerializeField]
	private GameObject _AttentionButton;		// 注意事項
	[SerializeField]
	private GameObject _RateButton;				// 排出率
	[SerializeField]
	private GameObject _BoxInfoButton;			// BOX型ガチャ情報
	[SerializeField]
	private GameObject _ResetButton;			// ガチャリセット

	private UserGachaDto.UserGachaInfo _UserGachaInfo;		// 対象のガチャ情報(一覧)
	/// <summary>
	/// Kept across Init calls made with a null argument, so a refresh reuses the last selected
	/// group.
	/// </summary>
	private UserGachaDto.GachaGroupInfo _GachaGroupInfo;	// 対象のガチャ情報
	private bool _IsBoxGacha;								// BOX型ガチャ
	/// <summary>
	/// Set only by ExecMoneyPurchase and read later by OnPurchaseSuccess and CallBackPayment, so
	/// those callbacks act on the entry chosen at purchase time.
	/// </summary>
	private UserGachaDto.GachaInfo _GachaInfo;				// マネー購入の対象

	/// <summary>
	/// Owns every exec button instantiated by SetGachaExecButtons so that ResetView can destroy
	/// them before a rebuild.
	/// </summary>
	private List<GameObject> gachaExecButtonList = new List<GameObject>() ;

	private void Update()
	{
		// Polled every frame; ExecMoneyPurchase sets _apiConnection to 1 before PaymentApi, and a
		// value of 2 is handled here as the finished state, then reset to 0 so the result is acted
		// on only once.
		if (SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance != null && SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance._apiConnection == 2)
		{
			SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance._apiConnection = 0;
			if (SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance._apiResult)
			{
				// On success the gacha is executed with type 0 and an empty receipt; on failure
				// only the loading overlay is hidden.
				SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 0, string.Empty, null);
			}
			else
			{
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
			}
		}
	}

	/// <summary>
	/// The first call must pass a group, because SetGachaTitle and CallbackGachaApi read
	/// _GachaGroupInfo.
	/// </summary>
	public void Init(UserGachaDto.GachaGroupInfo gachaGroupInfo = null)
	{
		// PickUpボタン用情報.
		if (gachaGroupInfo != null)
		{
			_GachaGroupInfo = gachaGroupInfo;
		}

		// Clears old buttons and banners before the new request, so entries from the previously
		// shown group cannot remain.
		ResetView();

		// ガチャ情報を設定.
		SetGachaTitle();

		SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaApi>().PostData();

		SingletonMonoBehaviourFast<GachaSceneManager>.Instance.OnClickToGacha();
	}

	public void CallbackGachaApi(UserGachaDto.UserGachaInfo userGachaInfo)
	{
		// Without both the response and a stored group nothing is built and the buttons hidden by
		// ResetView stay hidden.
		if (userGachaInfo == null || _GachaGroupInfo == null)
		{
			return;
		}

		_UserGachaInfo = userGachaInfo;

		SetGachaExecButtons();

		// Banner images load asynchronously; the info buttons below are shown without waiting for
		// them.
		StartCoroutine(SetGachaBanners());

		SetGachaInfoButtons();
	}

	// 注意事項.
	public void OnClickAttention()
	{

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		_GachaAttentionView.SetActive(true);

		SingletonMonoBehaviourFast<GachaAttentionView>.Instance.Init(_UserGachaInfo.gacha_detail);
	}

	// 排出率.
	public void OnClickRate()
	{

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		_GachaRateView.SetActive(true);

		SingletonMonoBehaviourFast<GachaRateView>.Instance.Init(_GachaGroupInfo.name);
	}

	// ピックアップ.
	public void OnClickPickup()
	{

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		// The peeping badge is hidden on the first open, and storing gacha_peeping as 1 keeps
		// SetGachaInfoButtons from showing it again in later sessions.
		if (_PeepingButton.activeSelf) {
			_PeepingButton.SetActive(false);
			PlayerPrefs.SetInt("gacha_peeping", 1);
			PlayerPrefs.Save();
		}

		_GachaPickupView.SetActive(true);

		SingletonMonoBehaviourFast<GachaPickupView>.Instance.Init();
	}

	// リセット.
	public void OnClickReset()
	{

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		// The message repeats box_no and shows item_count; OK posts the reset for the current
		// gacha_group_id, while cancel only plays the sound.
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
			"リセット確認",
			_UserGachaInfo.gacha_rate_info.box_no + "ボックス目のリセットが可能です。\n" +
			_UserGachaInfo.gacha_rate_info.box_no + "ボックス目　残アイテム数" + _UserGachaInfo.gacha_rate_info.item_count + "\n\nリセットを行いますか？",
			() => LoadUserGachaResetApi(),
			()=>OnClickCancel(),
			true,
			"OK",
			"キャンセル");
	}

	// BOXガチャ詳細.
	public void OnClickBoxDetail()
	{

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		_GachaBoxView.SetActive(true);

		SingletonMonoBehaviourFast<GachaBoxView>.Instance.Init(_UserGachaInfo.gacha_rate_info , _GachaGroupInfo.name);
	}

	/// <summary>
	/// Only the reset, pickup, peeping, box info and rate buttons are hidden here; the attention
	/// button keeps its state.
	/// </summary>
	public void ResetView()
	{
		foreach(GameObject target in gachaExecButtonList)
		{
			Destroy(target);
		}
		gachaExecButtonList.Clear();
		// Button非表示
		_ResetButton.SetActive(false);
		_GachaPickupButton.SetActive(false);
		_PeepingButton.SetActive(false);
		_BoxInfoButton.SetActive(false);
		_RateButton.SetActive(false);

		_GachaChangeBanner.ResetBanner();
	}

	private void LoadUserGachaResetApi()
	{
		SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaResetApi>().PostData(_GachaGroupInfo.gacha_group_id);
	}

	private void SetGachaTitle()
	{
		_GachaTitle.text = "■ " + _GachaGroupInfo.name;
	}

	private void SetGachaExecButtons()
	{
		// Each entry is given the group id, type id and group name before Init, so GachaExecButton
		// and the item name built in ExecMoneyPurchase can read them from the entry alone.
		foreach(UserGachaDto.GachaInfo gachaInfo in _UserGachaInfo.gacha_list)
		{
			GameObject crtBnr = Instantiate(_GachaExecButtonObject);
			GachaExecButton gachaButton = crtBnr.GetComponent<GachaExecButton>();
			crtBnr.SetActive(true);
			// Passing false keeps the prefab's local layout instead of its world position under
			// the new parent.
			crtBnr.transform.SetParent(_GachaExecButtonParent.transform, false);

			gachaExecButtonList.Add(crtBnr);

			gachaInfo.gachaGroupId = _GachaGroupInfo.gacha_group_id;
			gachaInfo.gachaTypeId = _GachaGroupInfo.gacha_type_id;
			gachaInfo.gachaName = _GachaGroupInfo.name;

			gachaButton.Init(gachaInfo);
		}
	}

	// 変化球ガチャ画像.
	private IEnumerator SetGachaBanners()
	{
		// The callback increments the counter whether or not the load succeeded, so a failed image
		// still lets the wait end; with an empty banner list the wait ends at once and Init runs
		// immediately.
		int imageLoadCount = 0;

		foreach (string sImageUrl in _UserGachaInfo.gacha_banner_list)
		{
			GameObject _crtObject = Instantiate(_GachaChangeImage);
			_crtObject.transform.SetParent(_GachaChangeImageParent.transform, false);
			_GachaChangeBanner._GachaChangeImageList.Add(_crtObject);

			_GachaChangeBanner.SetImage(sImageUrl, _crtObject, (bool isSuccess) => { imageLoadCount++; });

		}
		yield return new WaitUntil(() => imageLoadCount >= _UserGachaInfo.gacha_banner_list.Count);

		_GachaChangeBanner.Init();
	}

	// 注意事項、ボックス、リセット.
	private void SetGachaInfoButtons()
	{

		// 注意事項
		_AttentionButton.SetActive(true);

		// ピックアップ
		if (ApiCommonDto.userGachaInfo.gacha_peeping_list.Count > 0)
		{
			// This check reads the shared ApiCommonDto.userGachaInfo, not the _UserGachaInfo
			// passed to CallbackGachaApi.
			_GachaPickupButton.SetActive(true);

			// GetInt returns 0 when the key was never stored, so the badge shows until the pickup
			// view has been opened once.
			int bEnabled = PlayerPrefs.GetInt("gacha_peeping", 0);
			if (bEnabled == 0)
			{
				_PeepingButton.SetActive(true);
			}
		}

		// 排出率又はBOX型ガチャ確認
		if(_UserGachaInfo.gacha_rate_info.box_no != null)
		{
			// BOXガチャ
			_RateButton.SetActive(false);
			// A non-null box_no marks a box gacha, whose detail button replaces the rate button;
			// otherwise the rate button appears only when loto_list_flag is "1".
			_BoxInfoButton.SetActive(true);
		}
		else
		{
			// 排出率
			if(_UserGachaInfo.loto_list_flag == "1")
			{
				_RateButton.SetActive(true);
			}
			else
			{
				_RateButton.SetActive(false);
			}
			_BoxInfoButton.SetActive(false);
		}

		// リセット
		if(_UserGachaInfo.gacha_reset_flag == "1")
		{
			// The reset button is only ever turned on here; with any other flag it stays hidden
			// from ResetView.
			_ResetButton.SetActive(true);
		}
	}

	public void OnClickCancel()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
	}

	public void ExecMoneyPurchase()
	{

		// With no network or no selected gacha id a popup is shown and nothing is purchased.
		if (NetworkHelper.NetworkCheck() == false || string.IsNullOrEmpty(ApiCommonDto._gachaId)) {
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
					"確認",
					"通信状態をご確認の上\n再度お試しください",
					()=>GachaCancel(),
					null,
					true,
					"OK",
					"キャンセル");
			return;
		}
		
		// A linear search on gacha_id; if no entry matches, _GachaInfo keeps the value it already
		// held.
		foreach(UserGachaDto.GachaInfo gachaInfo in _UserGachaInfo.gacha_list)
		{
			if(gachaInfo.gacha_id == ApiCommonDto._gachaId)
			{
				_GachaInfo = gachaInfo;
				break;
			}
		}

		// A SubPlatformId of 2 returns without purchasing, and values other than 2, 3 and 6 fall
		// through all branches with no action.
		if (EnvironmentManager.SubPlatformId() == 2) {
			return;

		} else if (EnvironmentManager.SubPlatformId() == 3){

			SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
			// The payload is the AES-encrypted string of the user id and product id joined by a
			// colon.
			string payload = AES256Cipher.AES_encrypt(HttpManager._userId + ":" + _GachaInfo.product_id, "PAYLOAD_KEY_PLACEHOLDER_32BYTES!");
			// The handler is subscribed before BuyProductID so the result is not missed;
			// OnPurchaseSuccess unsubscribes itself, which keeps one subscription per purchase.
			SingletonMonoBehaviourFast<UnityIapHelper>.Instance.OnPurchaseSuccess += OnPurchaseSuccess;
			SingletonMonoBehaviourFast<UnityIapHelper>.Instance.BuyProductID(_GachaInfo.product_id , payload);

		} else if (EnvironmentManager.SubPlatformId() == 6) {

			TorvatraEntity.PaymentItemInfo paymentItemInfo = new TorvatraEntity.PaymentItemInfo();

			paymentItemInfo.itemId = _GachaInfo.gacha_id;
			paymentItemInfo.itemTypeId = 3;
			// For example, exec_count "10" with gachaName "X" gives the item name "10連X", while an
			// exec_count of "1" gives just "X".
			if (_GachaInfo.exec_count != "1")
			{
				paymentItemInfo.itemName = _GachaInfo.exec_count + "連" + _GachaInfo.gachaName;
			}
			else
			{
				paymentItemInfo.itemName = _GachaInfo.gachaName;
			}
			paymentItemInfo.point = _GachaInfo.money;
			paymentItemInfo.quantity = 1;

			paymentItemInfo.imageUrl = HttpManager.CreateContentsPath(
					1,
					3,
					"gacha_banner_" + _UserGachaInfo.gacha_group_id + "_m",
					".png",
					_UserGachaInfo.gacha_group_id,
					string.Empty);

			paymentItemInfo.description = _GachaInfo.gachaName;
			// The hash is the escaped string of user id, gacha id and item type 3 joined by
			// hyphens.
			paymentItemInfo.hash = Uri.EscapeDataString(HttpManager._userId + "-" + paymentItemInfo.itemId + "-" + paymentItemInfo.itemTypeId);

			SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
			SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance._apiConnection = 1;
			SingletonMonoBehaviourFast<TorvatraApiHelper>.Instance.PaymentApi(paymentItemInfo);
		}
	}

	public void OnPurchaseSuccess(bool result, string errorMsg = "" , string storeId = "" , string receipt = "" , PaymentEntity.PurchaseInfo purchaseInfo = null)
	{
		SingletonMonoBehaviourFast<UnityIapHelper>.Instance.OnPurchaseSuccess -= OnPurchaseSuccess;

		if (result)
		{
			// A success result still counts as a failure unless storeId, receipt and purchaseInfo
			// are all present; when they are, the receipt is sent with exec type 4.
			if (storeId != string.Empty && receipt != string.Empty && purchaseInfo != null)
			{
				SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(_GachaInfo.gacha_id, 4, receipt, purchaseInfo);
			}
			else
			{
				IapBuyFaild();
			}
		}
		else
		{
			if (errorMsg != string.Empty)
			{
				// A user cancellation only hides the loading overlay, while any other non-empty
				// error shows the failure popup through IapBuyFaild.
				if (errorMsg != UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled.ToString())
				{
					IapBuyFaild();
				}
				else
				{
					SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
				}
			}
			else
			{
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
			}
		}
	}

	public void IapBuyFaild()
	{
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
			"確認",
			"購入に失敗しました",
			()=>GachaCancel(),
			null,
			true,
			"OK",
			"キャンセル");
	}

	public void GachaCancel()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
	}

    /// <summary>
    /// Acts only on SubPlatformId 6; the json is parsed with JsonUtility into a PaymentResponse.
    /// </summary>
    public void CallBackPayment(string jsonText)
    {
		Debug.Log(jsonText);

		if (EnvironmentManager.SubPlatformId() == 6) {

			TorvatraEntity.PaymentResponse paymentResponse = JsonUtility.FromJson<TorvatraEntity.PaymentResponse>(jsonText);
			if (paymentResponse.responseCode == "ok")
			{
				// On mobile the exec is posted with ApiCommonDto._gachaId, type 0 and no receipt;
				// otherwise with the stored gacha_id, type 2 and the returned payment_id.
				if (HttpManager._isMobile)
				{
					SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 0, string.Empty, null);
				}
				else
				{
					SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaExecApi>().PostData(_GachaInfo.gacha_id, 2, paymentResponse.payment_id, null);
				}
			}
			else if (paymentResponse.responseCode == "offline")
			{
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
						"確認",
						"データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
						()=>GachaCancel(),
						null,
						true,
						"OK",
						"キャンセル");

			}
			else
			{
				// Any response code other than "ok" or "offline" just hides the loading overlay
				// without a message.
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
			}
		}
    }
}
