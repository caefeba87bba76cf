/*
 * Drives the profile screen: Init sets which controls are editable on each platform, then fills
 * the user panel from the cached profile DTO, and button handlers open the currency, gacha-history
 * and payment-history views. Both history lists share one scroll view, and each open swaps its
 * InfiniteScroll prototype and its ProfileHistoryOnUpdateItem list ID. When a log is not cached,
 * the handler posts an API request instead of drawing. The ...ApiCallBack methods read the log
 * from Entity.ApiCommonDto, so they must run only after it is set. Support-character editing is
 * handed to SupportCharacterView, which calls SupportCharacterPanelClose to restore the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Manager;

public class ProfileView : SingletonMonoBehaviourFast<ProfileView>{
	public enum PANEL_STATE_ID {
		CORE,
		CORE_DETAIL,
		PAYMENT,
		PAYMENT_DETAIL,
		GACHA,
		GACHA_DETAIL,

	}

	public PANEL_STATE_ID _stateID;

	[SerializeField]
	private GameObject _footerDescriptionPanel;

	[SerializeField]
	private GameObject _scrollViewPanel;
	[SerializeField]
	private GameObject _scrollRect;
	[SerializeField]
	private GameObject _detailPanelObject;
	[SerializeField]
	private GameObject _gachaPanelObject;
	[SerializeField]
	private GameObject _paymentPanelObject;
	[SerializeField]
	private GameObject _contents;

	[SerializeField]
	private GameObject _backgroundCharacterImage;
	[SerializeField]
	private GameObject _menuPanel;
	[SerializeField]
	private GameObject _supportCharacterPanel;
	[SerializeField]
	private GameObject _userID;
	[SerializeField]
	private GameObject _userNameInputField;
	[SerializeField]
	private GameObject _rank;
	[SerializeField]
	private GameObject _nextExp;
	[SerializeField]
	private GameObject _character;
	[SerializeField]
	private GameObject _gear;

	[SerializeField]
	private GameObject _coreDetailPanel;
	[SerializeField]
	private GameObject _coreDetailDescriptionText;

	[SerializeField]
	private GameObject _userNameChangeButton;

	[SerializeField]
	private GameObject _PaymentHistoryButton;

	[SerializeField]
	private GameObject _panelListCloseButton;

	[SerializeField]
	private GameObject _emptyListMessage;

	public void Init(){
		// On the three listed sub-platforms the name field is read-only and the payment-history
		// and name-change buttons are hidden. Every other platform gets all three enabled, so Init
		// must run before the user can edit.
		if(Manager.EnvironmentManager.SubPlatformId() == EnumSubPlatformId.ELTELIO_IOS
		|| Manager.EnvironmentManager.SubPlatformId() == EnumSubPlatformId.ELTELIO_A_IOS
		|| Manager.EnvironmentManager.SubPlatformId() == EnumSubPlatformId.ELTELIO_GOOGLE
	){
			_userNameInputField.GetComponent<InputField>().interactable = false;
			_PaymentHistoryButton.SetActive(false);

			_userNameChangeButton.SetActive(false);
		}else{
			_userNameInputField.GetComponent<InputField>().interactable = true;
			_PaymentHistoryButton.SetActive(true);
			_userNameChangeButton.SetActive(true);
		}

		// Default footer text; SupportCharacterPanelClose writes the same string back when leaving
		// the support-character view.
		this._footerDescriptionPanel.GetComponent<Text>().text = "自分のプロフィールを確認できます";

		InitUserInformationPanel();
	}

	/// <summary>
	/// Does nothing while userProfileInfo is null, so the labels keep whatever they held. Level,
	/// exp and counts are already strings in the DTO and are shown as is.
	/// </summary>
	public void	InitUserInformationPanel(){
		if(Entity.ApiCommonDto.userProfileInfo != null){
			this._userID.GetComponent<Text>().text = Entity.ApiCommonDto.userProfileInfo.user_info.user_code;
			this._userNameInputField.GetComponent<InputField>().text = Entity.ApiCommonDto.userProfileInfo.user_info.user_name;
			this._rank.GetComponent<Text>().text = Entity.ApiCommonDto.userProfileInfo.user_info.player_lv;
			this._nextExp.GetComponent<Text>().text = Entity.ApiCommonDto.userProfileInfo.user_info.exp_text;

			this._character.GetComponent<Text>().text = Entity.ApiCommonDto.userProfileInfo.unit_count;
			this._gear.GetComponent<Text>().text = Entity.ApiCommonDto.userProfileInfo.weapon_count;

			// The background art path is built from the user's unit_id, passed twice to
			// CreateContentsPath with a .png extension and an _m suffix. The load callback ignores
			// its success flag.
			string path = Manager.HttpManager.CreateContentsPath(0,10, Entity.ApiCommonDto.userProfileInfo.user_info.unit_id, ".png", Entity.ApiCommonDto.userProfileInfo.user_info.unit_id , "_m");

			new Manager.HttpTextureManager(this).LoadTexture(0, path, _backgroundCharacterImage, true, (bool success) => {
			});
		}
	}

	public void OnShowCoreListPanel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		ShowCoreListApiCallback();
	}

	/// <summary>
	/// Shows the core panel from the cached profile: the free and paid amounts as stored, plus
	/// their sum. Both strings go through int.Parse, which throws on non-numeric or out-of-range
	/// text; for example, free 120 and paid 30 display a total of 150. OnDisableListPanel hides the
	/// panel again.
	/// </summary>
	public void ShowCoreListApiCallback(){
		_coreDetailPanel.SetActive(true);

		this._coreDetailDescriptionText.GetComponent<Text>().text = 
			"<color=#FF9A00>無償：" + Entity.ApiCommonDto.userProfileInfo.user_info.free_money + "</color>"+
			"\n<color=#FF9A00>有償：" + Entity.ApiCommonDto.userProfileInfo.user_info.charge_money + "</color>"+
			"\n合計：" + (int.Parse(Entity.ApiCommonDto.userProfileInfo.user_info.free_money) + int.Parse(Entity.ApiCommonDto.userProfileInfo.user_info.charge_money)).ToString() +
			"\n\n\n<color=red><size=70>※コアは無償分から先に消費されます" +
			"\n※コア購入時に入手したオマケは無償分となります</size></color>"
		;
	}

	public void OnShowGachaListPanel(){
		// ClickManager gates repeated taps; when it refuses the click, nothing happens, not even
		// the sound.
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);
		 
		// A null gacha log triggers UserGachaLogApi; otherwise the list draws at once from the
		// cache.
		if(Entity.ApiCommonDto.userGachaLog == null){
			 ProfileSceneManager.Instance.gameObject.GetComponent<UserGachaLogApi>().PostData();
		}else{
			ShowGachaListApiCallBack();
		}
	}

	public void ShowGachaListApiCallBack(){
		// Scrolls to the top (normalized 1.0) so that reopening does not keep an old offset.
		_scrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		_scrollViewPanel.SetActive(true);

		// The prototype, list ID and item count (SetMax) are set before Reset, so the rebuilt rows
		// use this list's template and length.
		_contents.GetComponent<InfiniteScroll>().SetItemPrototypeObject(this._gachaPanelObject.transform as RectTransform);
		_contents.GetComponent<ProfileHistoryOnUpdateItem>()._listStateID = ProfileHistoryOnUpdateItem.LOG_LIST_ID.GACHA;
		_contents.GetComponent<ProfileHistoryOnUpdateItem>().SetMax(Entity.ApiCommonDto.userGachaLog.gacha_log.Count);
		_contents.GetComponent<InfiniteScroll>().Reset();

		// An empty log still shows the scroll view, with the empty-list message over it.
		if(Entity.ApiCommonDto.userGachaLog.gacha_log.Count <= 0){
			this._emptyListMessage.SetActive(true);
			this._emptyListMessage.GetComponent<Text>().text = "履歴はありません";
		}else{
			this._emptyListMessage.SetActive(false);
		}

		// Listeners are cleared first because the close button is shared with the gacha detail
		// view, which points it elsewhere.
		this._panelListCloseButton.GetComponent<Button>().onClick.RemoveAllListeners();
		this._panelListCloseButton.GetComponent<Button>().onClick.AddListener(OnDisableListPanel);
	}

	/// <summary>
	/// Index into gacha_log of the entry whose detail is shown; it stays -1 until
	/// ShowGachaDetailList runs.
	/// </summary>
	public int _selectGachaIndex = -1;

	/// <summary>
	/// Switches the same scroll view to the detail template for one gacha_log entry, so selectIndex
	/// must lie within gacha_log. Close now calls OnShowGachaListPanel, which redraws the gacha
	/// list from the cached log instead of closing.
	/// </summary>
	public void ShowGachaDetailList(int selectIndex){
		_scrollViewPanel.SetActive(true);
		_scrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		_selectGachaIndex = selectIndex;

		_contents.GetComponent<InfiniteScroll>().SetItemPrototypeObject(this._detailPanelObject.transform as RectTransform);
		_contents.GetComponent<ProfileHistoryOnUpdateItem>()._listStateID = ProfileHistoryOnUpdateItem.LOG_LIST_ID.GACHA_DETAIL;
		_contents.GetComponent<ProfileHistoryOnUpdateItem>().SetMax(Entity.ApiCommonDto.userGachaLog.gacha_log[selectIndex].gacha_list.Count);
		_contents.GetComponent<InfiniteScroll>().Reset();

		this._panelListCloseButton.GetComponent<Button>().onClick.RemoveAllListeners();
		this._panelListCloseButton.GetComponent<Button>().onClick.AddListener(OnShowGachaListPanel);
	}



	public void OnShowPaymentListPanel(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		// Same fetch-or-draw pattern as the gacha list, using the payment log and
		// UserPaymentLogApi.
		if(Entity.ApiCommonDto.userPaymentLog == null){
			ProfileSceneManager.Instance.gameObject.GetComponent<UserPaymentLogApi>().PostData();
		}else{
			ShowPaymentListApiCallBack();
		}
	}

	/// <summary>
	/// Mirrors ShowGachaListApiCallBack with the payment template and the payment_list count.
	/// </summary>
	public void ShowPaymentListApiCallBack(){
		_scrollViewPanel.SetActive(true);
		_scrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 1.0f;
		_contents.GetComponent<InfiniteScroll>().SetItemPrototypeObject(this._paymentPanelObject.transform as RectTransform);
		_contents.GetComponent<ProfileHistoryOnUpdateItem>()._listStateID = ProfileHistoryOnUpdateItem.LOG_LIST_ID.PAYMENT;
		_contents.GetComponent<ProfileHistoryOnUpdateItem>().SetMax(Entity.ApiCommonDto.userPaymentLog.payment_list.Count);
		_contents.GetComponent<InfiniteScroll>().Reset();

		if(Entity.ApiCommonDto.userPaymentLog.payment_list.Count <= 0){
			this._emptyListMessage.SetActive(true);
			this._emptyListMessage.GetComponent<Text>().text = "履歴はありません";
		}else{
			this._emptyListMessage.SetActive(false);
		}

		this._panelListCloseButton.GetComponent<Button>().onClick.RemoveAllListeners();
		this._panelListCloseButton.GetComponent<Button>().onClick.AddListener(OnDisableListPanel);
	}

	/// <summary>
	/// Hides both the shared list view and the core panel, so one handler closes whichever is open.
	/// </summary>
	public void OnDisableListPanel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		_scrollViewPanel.SetActive(false);
		_coreDetailPanel.SetActive(false);
	}

	public void OnDontSetClickFunctionInspector(){

	}

	public void OnChangeUserNameButton(){
		if(!ClickManager.Instance.isClickEvent()){
			return;
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);

		string inputUserName = _userNameInputField.GetComponent<InputField>().text;
		// Accepts 2 to 12 characters inclusive, counted by string.Length. A 1- or 13-character
		// name opens the popup instead of posting, and the popup's callback CallbackError only
		// plays the click sound.
		if(2 <= inputUserName.Length && inputUserName.Length<=12){
			ProfileSceneManager.Instance.GetComponent<UserNameUpdateApi>().PostData(inputUserName);

		}else{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "2文字以上12文字以内で\n入力してください", CallbackError, null, true, "OK", "キャンセル");
		}
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);
	}

	/// <summary>
	/// When support units are not cached, registers SupportCharacterPanelOpenCallBack on the API
	/// and posts. The click gate applies only on that path; the sound plays on both paths unless
	/// the gate returns early.
	/// </summary>
	public void OnSupportCharacterPanelOpen(){
		if(Entity.ApiCommonDto.userFriendUnitInfo == null){
			
			if(!ClickManager.Instance.isClickEvent()){
				return;
			}

			SupportCharacterView.Instance.gameObject.GetComponent<UserFriendUnitListApi>().SetSuccessApiCallBack(SupportCharacterPanelOpenCallBack);
			SupportCharacterView.Instance.gameObject.GetComponent<UserFriendUnitListApi>().PostData();
		}else{
			SupportCharacterPanelOpenCallBack();
		}

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(CriSoundManager.CueSheetId.EVE2, "CS-SE-System", 102);
	}

	/// <summary>
	/// Hides the profile menu and background art and hands display to SupportCharacterView;
	/// SupportCharacterPanelClose undoes all three changes.
	/// </summary>
	public void SupportCharacterPanelOpenCallBack(){
		this._menuPanel.SetActive(false);
		
		//下のメッセージ変更
		this._footerDescriptionPanel.GetComponent<Text>().text = "サポートキャラクターを設定できます";

		SupportCharacterView.Instance.OpenSupportCharacterList();

		//背景のキャラクター表示を隠す
		_backgroundCharacterImage.gameObject.SetActive(false);
	}

	public void SupportCharacterPanelClose(){
		this._footerDescriptionPanel.GetComponent<Text>().text = "自分のプロフィールを確認できます";

		this._menuPanel.SetActive(true);

		//背景のキャラクター再表示
		_backgroundCharacterImage.gameObject.SetActive(true);
	}

}
