/*
 * Drives the gacha screen: it builds a scrolling list of gacha group banners, fills the panel for
 * the selected group from ApiCommonDto.userGachaInfo, and starts purchases through a different
 * payment flow per sub-platform. CreateGachaList clears the per-group cache and rebuilds the
 * banners. GetGachaInfo then either reuses a cached UserGachaInfo found by GachaInfoCache and
 * calls CreateGachaView, or asks UserGachaApi to fetch it. The chosen group and gacha come from
 * the shared static fields ApiCommonDto._gachaGroupId and ApiCommonDto._gachaId. Purchase results
 * come back through OnPurchaseSuccess, CallBackPayment, CallBackConfirmItem or the polling in
 * Update, which lead to UserGachaExecApi.PostData or to hiding the loading overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using System.IO;
using Spine.Unity;
using Spine;
using uTools;
using Entity;
using static Entity.UserGachaDto;
using Manager;
using Helper;

public class GachaView : SingletonMonoBehaviourFast<GachaView>
{
	#region パネルオブジェクト
	/// <summary>
	/// Parent of the banner list; CreateGachaList keeps its first child, destroys the rest, and
	/// moves this object with its uTweenPosition so the selected group comes into view.
	/// </summary>
	[SerializeField] private GameObject _ListBannerContent = null;
	/// <summary>
	/// Cloned once per gacha group by CreateGachaList and activated on each copy.
	/// </summary>
	[SerializeField] private GameObject _ListBannerItem = null;
	
	/// <summary>
	/// Pickup area shown only for non-boost, non-selection gachas whose new_pickup_flag is "1";
	/// _UnitBg and _UnitAnimation inside it are refilled by SetUnit.
	/// </summary>
	[SerializeField] private GameObject _UnitPickup = null;
	[SerializeField] private GameObject _UnitBg = null;
	[SerializeField] private GameObject _UnitAnimation = null;
	[SerializeField] private GameObject _ArrowGroup = null;
	
	/// <summary>
	/// Banner, boost display and remaining-time text; CreateGachaView hides or blanks them all
	/// before deciding which to show.
	/// </summary>
	[SerializeField] private GameObject _GachaBanner = null;
	[SerializeField] private GameObject _BoostHacBanner = null;
	[SerializeField] private GameObject _LastTime = null;
	
	/// <summary>
	/// Used only when selection_flag is "1"; the button moves depending on whether a unit has
	/// already been chosen.
	/// </summary>
	[SerializeField] private GameObject _SelectUnitButton = null;
	[SerializeField] private GameObject _SelectUnitArrow = null;
	[SerializeField] private GameObject _SelectUnitIcon = null;
	[SerializeField] private GameObject _SelectUnitFrame = null;
	
	[SerializeField] private GameObject _PeepingButton = null;
	[SerializeField] private GameObject _PeepingFirst = null;
	
	/// <summary>
	/// CreateGachaView shows at most one of these three button layouts, picked by the number of
	/// entries in gacha_list and whether their money types match.
	/// </summary>
	[SerializeField] private GameObject _ButtonTypeOne = null;
	[SerializeField] private GameObject _ButtonTypeTwo = null;
	[SerializeField] private GameObject _ButtonTypeTwoX = null;
	
	[SerializeField] private GameObject _AtentionButton = null;
	[SerializeField] private GameObject _RateInfoButton = null;
	[SerializeField] private GameObject _BoxInfoButton = null;
	[SerializeField] private GameObject _GachaReset = null;
	
	/// <summary>
	/// Sub-views opened by the On* handlers, each of which plays the same system cue first.
	/// </summary>
	[SerializeField] private GameObject _GachaSelectUnitView = null;
	[SerializeField] private GameObject _GachaAttentionView = null;
	[SerializeField] private GameObject _GachaRateView = null;
	[SerializeField] private GameObject _GachaBoxView = null;
	[SerializeField] private GameObject _GachaPeepingView = null;
	#endregion

	#region 変数
	/// <summary>
	/// Cache of per-group UserGachaInfo searched by GachaInfoCache; it starts null and
	/// GachaInfoCacheDelete replaces it with a new empty list, so that must run before
	/// GachaInfoCache is called or the foreach there throws.
	/// </summary>
	public List<UserGachaInfo> gachaInfoList = null;
	/// <summary>
	/// Position in gacha_pickup_list of the pickup now shown; the arrow handlers wrap it at both
	/// ends.
	/// </summary>
	private int _unitIndex = 0;
	#endregion

	#region パブリックメソッド
	/// <summary>
	/// Rebuilds the banner list from ApiCommonDto.userGachaListInfo and shows the currently
	/// selected group; every cached group is discarded first, so each group is looked up again.
	/// </summary>
	public void CreateGachaList()
	{
		GachaInfoCacheDelete();

		// Child 0 is kept and every later child is destroyed; Destroy is deferred to the end of
		// the frame, so childCount does not shrink while this loop runs.
		if (1 < _ListBannerContent.transform.childCount)
		{
			for (int i = 1; i < _ListBannerContent.transform.childCount; i++)
			{
				UnityEngine.Object.Destroy(_ListBannerContent.transform.GetChild(i).gameObject);
			}
		}

		int pos = 0;
		int index = 0;
		foreach (GachaGroupInfo gachaGroupInfo in ApiCommonDto.userGachaListInfo.gacha_group_list)
		{
			// Each banner is named after its group id and initialised with its group data.
			GameObject bannerObj = UnityEngine.Object.Instantiate(_ListBannerItem) as GameObject;
			bannerObj.transform.SetParent(_ListBannerContent.transform, false);
			bannerObj.name = gachaGroupInfo.gacha_group_id;
			bannerObj.SetActive(true);
			bannerObj.GetComponent<GachaListBanner>().Init(gachaGroupInfo);

			// Records the list position of the selected group; if no group matches, index stays 0
			// and the list scrolls to the top entry.
			if (ApiCommonDto._gachaGroupId == gachaGroupInfo.gacha_group_id)
			{
				index = pos;
			}

			pos++;
		}

		// isFirst is true, so the mask refresh over the banners just created is skipped.
		GetGachaInfo(true);

		// Each banner row is 195 units tall and offset by -100; for example, a selected group at
		// position 2 gives a target y of 195 * 2 - 100 = 290.
		_ListBannerContent.GetComponent<uTweenPosition>().to = new Vector3(20.0f, (195.0f * (index)) - 100.0f, 0.0f);
		_ListBannerContent.GetComponent<uTweenPosition>().ResetToBeginning();
		_ListBannerContent.GetComponent<uTweenPosition>().Play(true);
	}

	/// <summary>
	/// Builds the detail panel for ApiCommonDto.userGachaInfo: everything is first hidden or
	/// blanked, then one of three exclusive layouts is chosen (boost, selection, normal pickup),
	/// and the shared buttons are switched on from their flags.
	/// </summary>
	public void CreateGachaView()
	{
		// 画像などリセット
		_ArrowGroup.SetActive(false);
		_UnitPickup.SetActive(false);
		_UnitBg.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		_UnitBg.GetComponent<RawImage>().texture = null;

		_GachaBanner.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		_GachaBanner.GetComponent<RawImage>().texture = null;
		_BoostHacBanner.SetActive(false);
		_LastTime.GetComponent<Text>().text = string.Empty;

		_SelectUnitButton.SetActive(false);
		_SelectUnitArrow.SetActive(false);
		_SelectUnitIcon.SetActive(false);
		_SelectUnitFrame.SetActive(false);

		_PeepingButton.SetActive(false);

		_ButtonTypeOne.SetActive(false);
		_ButtonTypeTwo.SetActive(false);
		_ButtonTypeTwoX.SetActive(false);

		_AtentionButton.SetActive(false);
		_RateInfoButton.SetActive(false);
		_BoxInfoButton.SetActive(false);
		_GachaReset.SetActive(false);

		string pathUrl = string.Empty;

		// Boost layout: the rarity-4 rate is read from gacha_rarity_list with the "%" removed; if
		// no rarity-4 entry exists, the rate stays 0.
		if (ApiCommonDto.userGachaInfo.boost_hac_flag == "1")
		{
			_LastTime.GetComponent<Text>().text = ApiCommonDto.userGachaInfo.boost_hac_last_time;

			float rate = 0.0f;
			foreach (GachaRarityInfo gachaRarityInfo in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
			{
				if (int.Parse(gachaRarityInfo.rarity) == 4)
				{
					rate = float.Parse(gachaRarityInfo.rate.Replace("%", string.Empty));
					break;
				}
			}

            var skeleton = _BoostHacBanner.GetComponent<SkeletonGraphic>();
            skeleton.Initialize(true);

			// The rate is formatted with one decimal, and single characters of that text are set
			// as the attachments of the slots "1", "10" and "100". For example, 3.5 gives "3.5",
			// which puts "3" in "10", "5" in "1" and "0" in "100"; 12.5 gives "12.5", which puts
			// "1", "2" and "5" in "100", "10" and "1".
			string rateText = rate.ToString("F1");
			// The animation is chosen by rate: up to 1.6 gives pt_default, above 1.6 and below 3.4
			// gives pt_up1, and from 3.4 up gives pt_up2.
			if (rate <= 1.6f)
			{
                skeleton.Skeleton.SetAttachment("1", rateText.ToString().Substring(2, 1));
                skeleton.Skeleton.SetAttachment("10", rateText.ToString().Substring(0, 1));
                skeleton.Skeleton.SetAttachment("100", "0");
				skeleton.AnimationState.SetAnimation(0, "pt_default", true);
			}
			else if (1.6f < rate && rate < 10.0f)
			{
                skeleton.Skeleton.SetAttachment("1", rateText.ToString().Substring(2, 1));
                skeleton.Skeleton.SetAttachment("10", rateText.ToString().Substring(0, 1));
                skeleton.Skeleton.SetAttachment("100", "0");

				if (rate < 3.4f)
				{
                    skeleton.AnimationState.SetAnimation (0, "pt_up1", true);
				}
				else
				{
                    skeleton.AnimationState.SetAnimation (0, "pt_up2", true);
				}
			}
			else if (10.0f <= rate)
			{
                skeleton.Skeleton.SetAttachment("1", rateText.ToString().Substring(3, 1));
                skeleton.Skeleton.SetAttachment("10", rateText.ToString().Substring(1, 1));
                skeleton.Skeleton.SetAttachment("100", rateText.ToString().Substring(0, 1));
                skeleton.AnimationState.SetAnimation (0, "pt_up2", true);
			}

			skeleton.enabled = true;

			_BoostHacBanner.SetActive(true);
		}
		else if (ApiCommonDto.userGachaInfo.selection_flag == "1")
		{
			if (0 < ApiCommonDto.userGachaInfo.gacha_banner_list.Count)
			{
				pathUrl = HttpManager.CreateContentsPath(1, 3, "gacha_banner_" + ApiCommonDto._gachaGroupId, ".png", ApiCommonDto._gachaGroupId, "_l");
				new HttpTextureManager(this).UrlLoadTexture(pathUrl, _GachaBanner, true);
			}

			if (ApiCommonDto.userGachaInfo.selection_unit_id == "0")
			{
				_SelectUnitButton.GetComponent<RectTransform>().localPosition = new Vector3(490, -25, 0);

				_SelectUnitButton.SetActive(true);
				_SelectUnitArrow.SetActive(true);
			}
			else
			{
				_SelectUnitButton.GetComponent<RectTransform>().localPosition = new Vector3(765, -25, 0);

				_SelectUnitButton.SetActive(true);
				_SelectUnitFrame.SetActive(true);
				_SelectUnitIcon.SetActive(true);

				pathUrl = HttpManager.CreateContentsPath(1, 3, "selection_frame_unit", ".png", ApiCommonDto._gachaGroupId);
				new HttpTextureManager(this).UrlLoadTexture(pathUrl, _SelectUnitFrame, true);

				// The chosen unit's icon is found by matching selection_unit_id against
				// unit_image_id among the rarity-4 entries only; if nothing matches, the icon
				// stays as it was.
				foreach (GachaRarityInfo gachaRarityInfo in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
				{
					if (int.Parse(gachaRarityInfo.rarity) == 4)
					{
						foreach (GachaLotoInfo gachaLotoInfo in gachaRarityInfo.loto_list)
						{
							if (gachaLotoInfo.unit_image_id == ApiCommonDto.userGachaInfo.selection_unit_id)
							{
								_SelectUnitIcon.GetComponent<CommonIconView>().SetUnitIcon(gachaLotoInfo.unit_image_id, gachaRarityInfo.rarity, gachaLotoInfo.attribute_id, "0", true);
								break;
							}
						}
						break;
					}
				}
			}
		}
		else
		{
			if (ApiCommonDto.userGachaInfo.new_pickup_flag == "1")
			{
				_UnitPickup.SetActive(true);
				
				if (0 < ApiCommonDto.userGachaInfo.gacha_pickup_list.Count)
				{
					// The pickup always restarts at the first entry, and the arrows appear only
					// when there is more than one entry to cycle through.
					_unitIndex = 0;
					SetUnit(_unitIndex);
					
					if (1 < ApiCommonDto.userGachaInfo.gacha_pickup_list.Count)
					{
						_ArrowGroup.SetActive(true);
					}
				}
			}

			if (0 < ApiCommonDto.userGachaInfo.gacha_banner_list.Count)
			{
				pathUrl = HttpManager.CreateContentsPath(1, 3, "gacha_banner_" + ApiCommonDto._gachaGroupId, ".png", ApiCommonDto._gachaGroupId, "_l");
				new HttpTextureManager(this).UrlLoadTexture(pathUrl, _GachaBanner, true);
			}
		}

		// The peeping button needs both the adult environment and at least one peeping entry.
		if (EnvironmentManager.IsAdult() && 0 < ApiCommonDto.userGachaInfo.gacha_peeping_list.Count)
		{
			_PeepingButton.SetActive(true);
			_PeepingFirst.SetActive(true);
		}

		// Only one or two gacha_list entries get a button; any other count leaves all three
		// layouts hidden.
		int listCount = ApiCommonDto.userGachaInfo.gacha_list.Count;
		if (listCount == 1)
		{
			_ButtonTypeOne.SetActive(true);
			_ButtonTypeOne.GetComponent<GachaButtonView>().SetButton(listCount, false);
		}
		else if (listCount == 2)
		{
			if (ApiCommonDto.userGachaInfo.gacha_list[0].money_type_id == ApiCommonDto.userGachaInfo.gacha_list[1].money_type_id)
			{
				_ButtonTypeTwo.SetActive(true);
				_ButtonTypeTwo.GetComponent<GachaButtonView>().SetButton(listCount, false);
			}
			else
			{
				_ButtonTypeTwoX.SetActive(true);
				_ButtonTypeTwoX.GetComponent<GachaButtonView>().SetButton(listCount, true);
			}
		}

		if (ApiCommonDto.userGachaInfo.gacha_detail.detail_text != string.Empty)
		{
			_AtentionButton.SetActive(true);
		}

		// The box info button takes priority: the rate info button shows only when box_no is null
		// and loto_list_flag is "1".
		if (ApiCommonDto.userGachaInfo.gacha_rate_info.box_no != null )
		{
			_BoxInfoButton.SetActive(true);
		}
		else if (ApiCommonDto.userGachaInfo.loto_list_flag == "1")
		{
			_RateInfoButton.SetActive(true);
		}

		if (ApiCommonDto.userGachaInfo.gacha_reset_flag == "1")
		{
			_GachaReset.SetActive(true);
		}
	}

	/// <summary>
	/// Called with isFirst true by CreateGachaList; other callers first refresh the mask of every
	/// active banner so the list reflects the new selection.
	/// </summary>
	public void GetGachaInfo(bool isFirst = false)
	{
		if (!isFirst)
		{
			foreach (Transform bannerObj in _ListBannerContent.transform)
			{
				if (bannerObj.gameObject.activeSelf)
				{
					bannerObj.GetComponent<GachaListBanner>().OnMaskChange();
				}
			}
		}

		// A cache hit builds the view at once; a miss goes to the server, and the view is not
		// built here in that case.
		if (GachaInfoCache())
		{
			// キャッシュから画面を作成
			CreateGachaView();
		}
		else
		{
			// ガチャ情報を取得
			GachaSceneManager.Instance.GetComponent<UserGachaApi>().PostData();
		}
	}

	/// <summary>
	/// Returns true and sets ApiCommonDto.userGachaInfo to the first cached entry whose
	/// gacha_group_id matches ApiCommonDto._gachaGroupId; on a miss it returns false and leaves
	/// userGachaInfo unchanged.
	/// </summary>
	public bool GachaInfoCache()
	{
		bool result = false;

		foreach (UserGachaInfo gachaInfo in gachaInfoList)
		{
			if (ApiCommonDto._gachaGroupId == gachaInfo.gacha_group_id)
			{
				ApiCommonDto.userGachaInfo = gachaInfo;
				result = true;
				break;
			}
		}

		return result;
	}

	public void GachaInfoCacheDelete()
	{
		gachaInfoList = new List<UserGachaInfo>();
	}

	public void OnGachaInfo()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_GachaAttentionView.SetActive(true);
		GachaAttentionView.Instance.Init(ApiCommonDto.userGachaInfo.gacha_detail);
	}

	public void OnGachaRate()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_GachaRateView.SetActive(true);
		// Uses the name of the first gacha_list entry, so the list must not be empty here.
		GachaRateView.Instance.Init(ApiCommonDto.userGachaInfo.gacha_list[0].gachaName);
	}

	public void OnGachaBoxDetail()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_GachaBoxView.SetActive(true);
		GachaBoxView.Instance.Init(ApiCommonDto.userGachaInfo.gacha_rate_info, ApiCommonDto.userGachaInfo.gacha_list[0].gachaName);
	}

	public void OnPeeping()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		// Stores a per-group flag set to 1 on the first press; later presses leave it unchanged.
		int click = PlayerPrefs.GetInt("gacha_peeping_click_" + ApiCommonDto._gachaGroupId, 0);
		if (click == 0)
		{
			PlayerPrefs.SetInt("gacha_peeping_click_" + ApiCommonDto._gachaGroupId, 1);
			PlayerPrefs.Save();
		}

		_GachaPeepingView.SetActive(true);
		GachaPickupView.Instance.Init();
	}

	public void OnReset()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		// The confirmation shows box_no and item_count; OK leads to OnUserGachaResetApi and Cancel
		// only plays the sound.
		CommonLoading.Instance.SystemPopup("リセット確認", string.Format("{0}ボックス目のリセットが可能です。\n{0}ボックス目　残アイテム数{1}\n\nリセットを行いますか？", ApiCommonDto.userGachaInfo.gacha_rate_info.box_no, ApiCommonDto.userGachaInfo.gacha_rate_info.item_count), OnUserGachaResetApi, OnCancel, true, "OK", "キャンセル");
	}
	#endregion
	
	#region プライベートメソッド
	#region UI
	/// <summary>
	/// Moves forward through gacha_pickup_list, wrapping to 0 after the last entry; for example,
	/// with 3 entries index 2 becomes 0. It does nothing with one entry or fewer, or while
	/// ClickManager rejects the click.
	/// </summary>
	public void OnLeftArrow()
	{
		if (ApiCommonDto.userGachaInfo.gacha_pickup_list.Count <= 1)
		{
			return;
		}

		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_unitIndex++;
		if (ApiCommonDto.userGachaInfo.gacha_pickup_list.Count <= _unitIndex)
		{
			_unitIndex = 0;
		}
		
		SetUnit(_unitIndex);
	}
	
	/// <summary>
	/// Moves backward through gacha_pickup_list, wrapping from 0 to Count - 1; for example, with 3
	/// entries index 0 becomes 2.
	/// </summary>
	public void OnRightArrow()
	{
		if (ApiCommonDto.userGachaInfo.gacha_pickup_list.Count <= 1)
		{
			return;
		}

		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}
		
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_unitIndex--;
		if (_unitIndex < 0)
		{
			_unitIndex = ApiCommonDto.userGachaInfo.gacha_pickup_list.Count - 1;
		}
		
		SetUnit(_unitIndex);
	}
	
	/// <summary>
	/// Shows the pickup at index: the background is made transparent and cleared before the new
	/// texture loads, and the Spine animation is used only when its asset bundle file exists
	/// locally; otherwise the animation object is hidden.
	/// </summary>
	private void SetUnit(int index)
	{
		string bannerId = ApiCommonDto.userGachaInfo.gacha_pickup_list[index];
		
		_UnitBg.GetComponent<RawImage>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		_UnitBg.GetComponent<RawImage>().texture = null;
		
		string pathUrl = HttpManager.CreateContentsPath(0, 10, bannerId, ".png", bannerId, "_g");
		new HttpTextureManager(this).LoadTexture(0, pathUrl, _UnitBg, true);
		
		string pathAsset = HttpManager.CreateContentsPath(0, 10, bannerId, ".aba", bannerId, "_main");
		if (File.Exists(pathAsset))
		{
			AssetBundle assetBundle = Resources.LoadAssetBundle(pathAsset);
			SkeletonDataAsset asset = assetBundle.LoadAsset<SkeletonDataAsset>(bannerId + "_main_SkeletonData");
			SkeletonGraphic skeletonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
			skeletonGraphic.skeletonDataAsset = asset;
			// The animation starts with "move" played once at 0.75 speed; UnitWait is subscribed
			// to Complete so the idle loop takes over when it ends.
			skeletonGraphic.timeScale = 0.75f;
			skeletonGraphic.startingLoop = false;
			skeletonGraphic.startingAnimation = "move";
			skeletonGraphic.Initialize(true);
			_UnitAnimation.SetActive(true);
			skeletonGraphic.AnimationState.Complete += UnitWait;
			skeletonGraphic.AnimationState.SetAnimation(0, "move", false);
		}
		else
		{
			_UnitAnimation.SetActive(false);
		}
	}

	/// <summary>
	/// Unsubscribes itself before switching to the looping "wait" animation, so it only reacts to
	/// the completion of the "move" that registered it.
	/// </summary>
	private void UnitWait(TrackEntry trackEntry)
	{
		SkeletonGraphic skeletonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.Complete -= UnitWait;
		skeletonGraphic.AnimationState.SetAnimation(0, "wait", true);
	}

	private void OnUserGachaResetApi()
	{
		if (!ClickManager.Instance.isClickEvent())
		{
			return;
		}

		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		GachaSceneManager.Instance.GetComponent<UserGachaResetApi>().PostData(ApiCommonDto._gachaGroupId);
	}
	
	private void OnCancel()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}
	#endregion

	#region サーバー通信
	/// <summary>
	/// Polls the payment helper each frame: when _apiConnection reaches 2, it is reset to 0 so the
	/// result is handled once. On success the gacha is executed with type 0; on failure only the
	/// loading overlay is hidden.
	/// </summary>
	private void Update()
	{
		if (TorvatraApiHelper.Instance != null && TorvatraApiHelper.Instance._apiConnection == 2)
		{
			TorvatraApiHelper.Instance._apiConnection = 0;
			if (TorvatraApiHelper.Instance._apiResult)
			{
				GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 0, string.Empty, null);
			}
			else
			{
				CommonLoading.Instance.SetLoadingActive(false);
			}
		}
	}

	/// <summary>
	/// Starts a paid draw for ApiCommonDto._gachaId. A missing network or an empty gacha id shows a
	/// retry popup, an id not present in gacha_list returns silently, and otherwise the branch
	/// taken depends on the sub-platform id.
	/// </summary>
	public void ExecMoneyPurchase()
	{
		if (!NetworkHelper.NetworkCheck() || string.IsNullOrEmpty(ApiCommonDto._gachaId))
		{
			CommonLoading.Instance.SystemPopup("確認", "通信状態をご確認の上\n再度お試しください", GachaCancel, null, true, "OK", "キャンセル");
			return;
		}

		GachaInfo gachaInfo = null;
		foreach (GachaInfo info in ApiCommonDto.userGachaInfo.gacha_list)
		{
			if (info.gacha_id == ApiCommonDto._gachaId)
			{
				gachaInfo = info;
				break;
			}
		}

		if (gachaInfo == null)
		{
			return;
		}

		if (EnvironmentManager.SubPlatformId() == 3)
		{
			CommonLoading.Instance.SetLoadingActive(true);
			// Sub-platform 3 goes through UnityIapHelper: OnPurchaseSuccess is subscribed before
			// BuyProductID so the result is not missed, and the payload is built from the user id
			// and the product id.
			string payload = AES256Cipher.AES_encrypt(HttpManager._userId + ":" + gachaInfo.product_id, "YOUR_AES_KEY");
			UnityIapHelper.Instance.OnPurchaseSuccess += OnPurchaseSuccess;
			UnityIapHelper.Instance.BuyProductID(gachaInfo.product_id, payload);
		}
		else if (EnvironmentManager.SubPlatformId() == 6)
		{
			Entity.TorvatraEntity.PaymentItemInfo paymentItemInfo = new Entity.TorvatraEntity.PaymentItemInfo();
			paymentItemInfo.itemId = gachaInfo.gacha_id;
			paymentItemInfo.itemTypeId = 3;
			// Multi-draw gachas get the draw count prefixed to the item name; a single draw uses
			// the plain gacha name.
			if (gachaInfo.exec_count != "1")
			{
				paymentItemInfo.itemName = gachaInfo.exec_count + "連" + gachaInfo.gachaName;
			}
			else
			{
				paymentItemInfo.itemName = gachaInfo.gachaName;
			}
			paymentItemInfo.point = gachaInfo.money;
			paymentItemInfo.quantity = 1;

			paymentItemInfo.imageUrl = HttpManager.CreateContentsPath(1, 3, "gacha_banner_" + gachaInfo.gachaGroupId + "_m", ".png", gachaInfo.gachaGroupId);
			paymentItemInfo.description = gachaInfo.gachaName;
			paymentItemInfo.hash = Uri.EscapeDataString(HttpManager._userId + "-" + paymentItemInfo.itemId + "-" + paymentItemInfo.itemTypeId);

			CommonLoading.Instance.SetLoadingActive(true);
			// Setting _apiConnection to 1 before PaymentApi is what lets Update pick up the
			// completion later.
			TorvatraApiHelper.Instance._apiConnection = 1;
			TorvatraApiHelper.Instance.PaymentApi(paymentItemInfo);
		}
		else if (EnvironmentManager.SubPlatformId() == 7)
		{
			Entity.MobageEntity.PaymentItemInfo paymentItemInfo = new Entity.MobageEntity.PaymentItemInfo();
			paymentItemInfo.itemId = gachaInfo.gacha_id;
			paymentItemInfo.itemTypeId = 3;
			if (gachaInfo.exec_count != "1")
			{
				paymentItemInfo.itemName = gachaInfo.exec_count + "連" + gachaInfo.gachaName;
			}
			else
			{
				paymentItemInfo.itemName = gachaInfo.gachaName;
			}
			paymentItemInfo.point = gachaInfo.money;
			paymentItemInfo.quantity = 1;
			paymentItemInfo.description = gachaInfo.gachaName;
			paymentItemInfo.hash = Uri.EscapeDataString(HttpManager._userId + "-" + paymentItemInfo.itemId + "-" + paymentItemInfo.itemTypeId);
		}
	}

	/// <summary>
	/// Unsubscribes first so each IAP purchase is handled only once. Success needs a store id, a
	/// receipt and purchase info before the draw is executed with type 4; anything missing counts
	/// as a failure. A user cancel or an empty error message only hides the loading overlay, while
	/// other errors show the failure popup.
	/// </summary>
	public void OnPurchaseSuccess(bool result, string errorMsg = "", string storeId = "", string receipt = "", Entity.PaymentEntity.PurchaseInfo purchaseInfo = null)
	{
		UnityIapHelper.Instance.OnPurchaseSuccess -= OnPurchaseSuccess;

		if (result)
		{
			if (storeId != string.Empty && receipt != string.Empty && purchaseInfo != null)
			{
				GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 4, receipt, purchaseInfo);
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
				if (errorMsg != PurchaseFailureReason.UserCancelled.ToString())
				{
					IapBuyFaild();
				}
				else
				{
					CommonLoading.Instance.SetLoadingActive(false);
				}
			}
			else
			{
				CommonLoading.Instance.SetLoadingActive(false);
			}
		}
	}

	/// <summary>
	/// Handles a coin balance response, but only on sub-platform 8; any other platform, or a
	/// response without an entry, shows the fetch-failed popup. The overlay is hidden first in
	/// every case.
	/// </summary>
	public void CallBackConfirmItem(string jsonText)
	{
		CommonLoading.Instance.SetLoadingActive(false);

		Debug.Log(jsonText);
		if (EnvironmentManager.SubPlatformId() == 8)
		{
			Entity.HangameEntity.CoinBookResponse coinBookResponse = JsonUtility.FromJson<Entity.HangameEntity.CoinBookResponse>(jsonText);
			if (coinBookResponse.entry != null)
			{
				GachaInfo gachaInfo = null;
				foreach (GachaInfo info in ApiCommonDto.userGachaInfo.gacha_list)
				{
					if (info.gacha_id == ApiCommonDto._gachaId)
					{
						gachaInfo = info;
						break;
					}
				}

				// The purchase is offered only if the cost parsed from money is no more than the
				// balance; for example, a cost of 300 against a balance of 250 shows the shortage
				// popup. OK on the confirmation leads to GachaPayment.
				if (gachaInfo != null && int.Parse(gachaInfo.money) <= coinBookResponse.entry.balance)
				{
					// 購入
					string text1 = string.Format("消費数:{0}\nハンコイン所持数:{1}", gachaInfo.money, coinBookResponse.entry.balance);
					string text2 = string.Format("{0}を購入します\n<color=red>ハンコインを消費します</color>", gachaInfo.gachaName);
					CommonLoading.Instance.SystemPopup("購入確認", text2 + "\n\n" + text1, GachaPayment, GachaCancel, true, "OK", "キャンセル");
				}
				else
				{
					// ゲーム内通貨不足
					CommonLoading.Instance.SystemPopup("購入確認", "所持ハンコインが不足しています", GachaCancel, null, true, "OK", "キャンセル");
				}
			}
			else
			{
				CommonLoading.Instance.SystemPopup("確認", "ハンコイン情報が取得できませんでした\n再度、実行をお試しください", GachaCancel, null, true, "OK", "キャンセル");
			}
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認", "ハンコイン情報が取得できませんでした\n再度、実行をお試しください", GachaCancel, null, true, "OK", "キャンセル");
		}
	}

	public void GachaPayment()
	{
		CommonLoading.Instance.SetLoadingActive(true);
	}

	/// <summary>
	/// Parses the payment response with the entity type for the current sub-platform (6, 7 or 8).
	/// On "ok" the gacha is executed with type 2 and the returned payment or order id, except on
	/// sub-platform 6 on mobile, which sends type 0 with no id. "offline" hides the overlay and
	/// shows a retry popup; any other code only hides the overlay.
	/// </summary>
	public void CallBackPayment(string jsonText)
	{
		Debug.Log(jsonText);
		if (EnvironmentManager.SubPlatformId() == 6)
		{
			Entity.TorvatraEntity.PaymentResponse paymentResponse = JsonUtility.FromJson<Entity.TorvatraEntity.PaymentResponse>(jsonText);
			if (paymentResponse.responseCode == "ok")
			{
				if (HttpManager._isMobile)
				{
					// 購入結果受信
					GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 0, string.Empty, null);
				}
				else
				{
					// 購入ID送信
					GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 2, paymentResponse.payment_id, null);
				}
			}
			else
			{
				if (paymentResponse.responseCode == "offline")
				{
					CommonLoading.Instance.SetLoadingActive(false);
					CommonLoading.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", GachaCancel, null, true, "OK", "キャンセル");
				}
				else
				{
					CommonLoading.Instance.SetLoadingActive(false);
				}
			}
		}
		else if (EnvironmentManager.SubPlatformId() == 7)
		{
			Entity.MobageEntity.PaymentResponse paymentResponse = JsonUtility.FromJson<Entity.MobageEntity.PaymentResponse>(jsonText);
			if (paymentResponse.responseCode == "ok")
			{
				// 購入ID送信
				GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 2, paymentResponse.orderId, null);
			}
			else
			{
				if (paymentResponse.responseCode == "offline")
				{
					CommonLoading.Instance.SetLoadingActive(false);
					CommonLoading.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", GachaCancel, null, true, "OK", "キャンセル");
				}
				else
				{
					CommonLoading.Instance.SetLoadingActive(false);
				}
			}
		}
		else if (EnvironmentManager.SubPlatformId() == 8)
		{
			Entity.HangameEntity.PaymentResponse paymentResponse = JsonUtility.FromJson<Entity.HangameEntity.PaymentResponse>(jsonText);
			if (paymentResponse.responseCode == "ok")
			{
				// 購入ID送信
				GachaSceneManager.Instance.GetComponent<UserGachaExecApi>().PostData(ApiCommonDto._gachaId, 2, paymentResponse.order_id, null);
			}
			else
			{
				if (paymentResponse.responseCode == "offline")
				{
					CommonLoading.Instance.SetLoadingActive(false);
					CommonLoading.Instance.SystemPopup("確認", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", GachaCancel, null, true, "OK", "キャンセル");
				}
				else
				{
					CommonLoading.Instance.SetLoadingActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Shared failure path for IAP results: hides the overlay, then shows a popup whose OK only
	/// plays the system sound.
	/// </summary>
	public void IapBuyFaild()
	{
		CommonLoading.Instance.SetLoadingActive(false);
		CommonLoading.Instance.SystemPopup("確認", "購入に失敗しました", GachaCancel, null, true, "OK", "キャンセル");
	}

	public void GachaCancel()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Opens the unit selection view and has it build its list each time it is opened.
	/// </summary>
	public void OnSelectUnit()
	{
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
		_GachaSelectUnitView.SetActive(true);
		GachaSelectUnitView.Instance.CreateSelectList();
	}
}
