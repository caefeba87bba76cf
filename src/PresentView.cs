/*
 * Drives the present screen: four tabs, a scrolling list fed by _dataList, receive popups and two
 * badges. ChangeTab turns on one tab header's first child, and Init then filters
 * ApiCommonDto.userGiftInfo.gift_list into _dataList and resizes the InfiniteScroll. Those first
 * children are the only record of the open tab, and GetNowTab reads them back. Single and bulk
 * receives go through UserGiftGetApi, and serial codes through UserSerialEntryApi, both on the
 * PresentSceneManager object. SendGetApiSuccessCallBack and SerialCodeSendAPICallBack rebuild the
 * popups and list afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Entity;
using Manager;

public class PresentView : SingletonMonoBehaviourFast<PresentView>
{
	[SerializeField]
	private GameObject _nolimitTimeItemListTab;
	[SerializeField]
	private GameObject _LimitTimeItemListTab;
	[SerializeField]
	private GameObject _receiveHistoryTab;
	[SerializeField]
	private GameObject _serialCodeTab;

	[SerializeField]
	private GameObject _panelScrollView;
	[SerializeField]
	private GameObject _contentsObject;
	[SerializeField]
	private GameObject _receiveAllButton;

	[SerializeField]
	private GameObject _popupCheckObject;
	[SerializeField]
	private GameObject _receiveCheckText;
	[SerializeField]
	private GameObject _UnitEffectObject;
	[SerializeField]
	private GameObject _getPresentPopupTitle;

	[SerializeField]
	private GameObject _serialCodePopup;
	[SerializeField]
	private GameObject _serialCodeInputField;
	[SerializeField]
	private GameObject _emptyListText;

	[SerializeField]
	private GameObject _limitBadge;
	[SerializeField]
	private GameObject _noLimitBadge;



	/// <summary>
	/// Holds the gifts of the open tab and is rebuilt from scratch by each Init. OnSendAllGetApi
	/// sends from it, so it always matches the visible tab.
	/// </summary>
	public List<UserGiftDto.GiftInfo> _dataList = new List<UserGiftDto.GiftInfo>();


	//要素数の更新
	public void ListInfiniteInit()
	{
		// Zero items, then Reset, empties the scroll for the case with no gift data.
		_contentsObject.GetComponent<PresentOnUpdateItem>().SetMax(0);
		_contentsObject.GetComponent<InfiniteScroll>().Reset();
	}


	//-----
	//
	//　タブ切り替え
	//
	//-----
	/// <summary>
	/// 更新
	/// </summary>
	public void OnChangeTabButton(int id)
	{
		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);

		// An int outside 0 to 3 matches no case in ChangeTab, so no header changes and Init
		// collects no gifts.
		ChangeTab((PANEL_TAB_ID)id);
	}

	//タブ切り替え
	public void ChangeTab(PANEL_TAB_ID tabId)
	{
		// Each case activates exactly one header's first child, and GetNowTab depends on that. A
		// new tab needs a case here and a check there. The receive-all button shows only on the
		// two unreceived tabs.
		switch (tabId)
		{
			case PANEL_TAB_ID.LIMIT:
				_LimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(true);
				_nolimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveHistoryTab.transform.GetChild(0).gameObject.SetActive(false);
				_serialCodeTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveAllButton.SetActive(true);
				_serialCodePopup.SetActive(false);
				break;

			case PANEL_TAB_ID.NO_LIMIT:
				_LimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_nolimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(true);
				_receiveHistoryTab.transform.GetChild(0).gameObject.SetActive(false);
				_serialCodeTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveAllButton.SetActive(true);
				_serialCodePopup.SetActive(false);
				break;

			case PANEL_TAB_ID.RECEIVE_HISTORY:
				_LimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_nolimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveHistoryTab.transform.GetChild(0).gameObject.SetActive(true);
				_serialCodeTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveAllButton.SetActive(false);
				_serialCodePopup.SetActive(false);
				break;

			case PANEL_TAB_ID.SERIAL_CODE_INPUT:
				_LimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_nolimitTimeItemListTab.transform.GetChild(0).gameObject.SetActive(false);
				_receiveHistoryTab.transform.GetChild(0).gameObject.SetActive(false);
				_serialCodeTab.transform.GetChild(0).gameObject.SetActive(true);
				_receiveAllButton.SetActive(false);
				_serialCodePopup.SetActive(true);
				_serialCodePopup.SetActive(true);
				_serialCodeInputField.GetComponent<InputField>().text = string.Empty;
				break;
		}

		// Runs after the headers switch, so GetNowTab already returns tabId while the rows
		// refresh.
		Init(tabId);
	}

	//現在のタブIDを返す処理
	public PANEL_TAB_ID GetNowTab()
	{
		// Checks in the order no-limit, limit, history, serial, and the first active child wins.
		// With none active it returns RECEIVE_HISTORY, so rows get the history look and a disabled
		// button.
		if (_nolimitTimeItemListTab.transform.GetChild(0).gameObject.activeSelf)
		{
			return PANEL_TAB_ID.NO_LIMIT;
		}
		if (_LimitTimeItemListTab.transform.GetChild(0).gameObject.activeSelf)
		{
			return PANEL_TAB_ID.LIMIT;
		}
		if (_receiveHistoryTab.transform.GetChild(0).gameObject.activeSelf)
		{
			return PANEL_TAB_ID.RECEIVE_HISTORY;
		}
		if (_serialCodeTab.transform.GetChild(0).gameObject.activeSelf)
		{
			return PANEL_TAB_ID.SERIAL_CODE_INPUT;
		}
		return PANEL_TAB_ID.RECEIVE_HISTORY;
	}

	//-----
	//
	//　情報生成
	//
	//-----
	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init(PANEL_TAB_ID tabId)
	{
		// Cleared first so the list holds only gifts for tabId.
		_dataList.Clear();

		//情報を成型
		if (ApiCommonDto.userGiftInfo != null)
		{
			// Only shows or hides the serial tab header; the open tab stays the same.
			if (ApiCommonDto.userGiftInfo.serial_flag == "1")
			{
				_serialCodeTab.SetActive(true);
			}
			else
			{
				_serialCodeTab.SetActive(false);
			}

			if (ApiCommonDto.userGiftInfo.gift_list != null)
			{
				foreach (var info in ApiCommonDto.userGiftInfo.gift_list) 
				{
					// An unreceived gift ("0") with a limit_date goes to LIMIT, and one without a
					// date goes to NO_LIMIT. A received gift ("1") goes to history. The serial tab
					// has no case, so its list stays empty.
					switch (tabId)
					{
						case PANEL_TAB_ID.LIMIT:
							if (info.receive_flag == "0" 
								&& string.IsNullOrEmpty(info.limit_date) == false)
							{
								_dataList.Add(info);
							}
							break;

						case PANEL_TAB_ID.NO_LIMIT:
							if (info.receive_flag == "0"
								&& string.IsNullOrEmpty(info.limit_date) == true)
							{
								_dataList.Add(info);
							}
							break;

						case PANEL_TAB_ID.RECEIVE_HISTORY:
							if (info.receive_flag == "1")
							{
								_dataList.Add(info);
							}
							break;
					}
				}
			}
		}

		// Hidden by default and shown only for an empty list or missing data, but never on the
		// serial tab.
		_emptyListText.SetActive(false);

		if (ApiCommonDto.userGiftInfo != null)
		{
			if (_dataList.Count > 0)
			{
				_contentsObject.GetComponent<PresentOnUpdateItem>().SetMax(_dataList.Count);
			}
			else
			{
				_emptyListText.SetActive(true);
				if (tabId == PANEL_TAB_ID.RECEIVE_HISTORY)
				{
					_emptyListText.GetComponent<Text>().text = "履歴はありません";

				}
				else
				{
					_emptyListText.GetComponent<Text>().text = "プレゼントはありません";
				}

				if (tabId == PANEL_TAB_ID.SERIAL_CODE_INPUT)
				{
					_emptyListText.SetActive(false);
				}

				_contentsObject.GetComponent<PresentOnUpdateItem>().SetMax(0);
			}
		}
		else
		{
			_emptyListText.SetActive(true);
			if (tabId == PANEL_TAB_ID.RECEIVE_HISTORY)
			{
				_emptyListText.GetComponent<Text>().text = "履歴はありません";

			}
			else
			{
				_emptyListText.GetComponent<Text>().text = "プレゼントはありません";
			}

			if (tabId == PANEL_TAB_ID.SERIAL_CODE_INPUT)
			{
				_emptyListText.SetActive(false);
			}

			_contentsObject.GetComponent<PresentOnUpdateItem>().SetMax(0);
		}
		//スクロールポジションの初期化
		_contentsObject.GetComponent<InfiniteScroll>().SetInstantiate(30);
		_contentsObject.GetComponent<InfiniteScroll>().Reset();
		_panelScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;

		RefreshBadge();
	}

	//-----
	//
	//　プレゼント受取処理
	//
	//-----
	//選択時処理
	public void SendGetApi(UserGiftDto.GiftInfo info)
	{
		_getPresentPopupTitle.GetComponent<Text>().text = "受け取り確認";
		// PostData takes a list, so the one gift is wrapped the same way as a bulk receive.
		List<UserGiftDto.GiftInfo> list = new List<UserGiftDto.GiftInfo>();
		list.Add(info);

		SingletonMonoBehaviourFast<PresentSceneManager>.Instance.GetComponent<UserGiftGetApi>().PostData(list);
	}

	//全受取
	public void OnSendAllGetApi()
	{
		//タッチチェック
		if (ClickManager.Instance.isClickEvent() == false) return;

		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);

		_getPresentPopupTitle.GetComponent<Text>().text = "一括受け取り確認";

		if (_dataList != null)
		{
			if (_dataList.Count > 0)
			{
				List<UserGiftDto.GiftInfo> list = new List<UserGiftDto.GiftInfo>();
				// Sends every gift of the open tab except file types 10 and 13. For example, types
				// 10, 30 and 40 send two gifts. If every gift is excluded, nothing is sent and no
				// message appears.
				foreach (var info in _dataList)
				{
					//現状キャラクターは一括受取から除外する
					if (info.file_type_id != 10 && info.file_type_id != 13)
					{
						list.Add(info);
					}
				}

				if (list.Count > 0)
				{
					SingletonMonoBehaviourFast<PresentSceneManager>.Instance.GetComponent<UserGiftGetApi>().PostData(list);
				}
			}
			else
			{
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
					"確認",
					"受取り可能な報酬がありません",
					() =>
					{
						return;
					},
					null,
					true,
					"OK",
					"キャンセル"
				);
			}
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
				"確認",
				"受取り可能な報酬がありません",
				() =>
				{
					return;
				},
				null,
				true,
				"OK",
				"キャンセル"
			);
		}
	}


	//APIの正常受信後に行われる処理
	public void SendGetApiSuccessCallBack()
	{
		//APIの結果から取得したアイテムの情報を繋げて出す
		if (ApiCommonDto.userGiftInfo.receive_list != null)
		{
			// With any received item, each receive_name becomes one line of the popup text, so two
			// items give "A\nB\n". ApiCommonDto.userGiftInfo must be non-null here.
			if (ApiCommonDto.userGiftInfo.receive_list.Count > 0)
			{
				//オープンSE
				CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-Other", 111);

				_popupCheckObject.SetActive(true);
				_receiveCheckText.GetComponent<Text>().text = string.Empty;
				foreach (var data in ApiCommonDto.userGiftInfo.receive_list)
				{
					_receiveCheckText.GetComponent<Text>().text += data.receive_name + '\n';
				}

				//特定アイテムが存在する場合ガチャ結果画面のようなエフェクトを出す
				CheckNewCharacter();
			}
			else
			{
				// With nothing received, the popup shows the items refused for the holding limit,
				// or it stays closed.
				CheckNotGetList();
			}
		}
		else
		{
			CheckNotGetList();
		}

		// Refilters the tab still open so received gifts leave the unreceived lists.
		Init(GetNowTab());
		RefreshBadge();
	}

	/// <summary>
	/// 新規キャラあるかチェック
	/// </summary>
	public void CheckNewCharacter()
	{
		// Only the first gift of type 10 or 13 plays the effect; break skips any later ones.
		foreach (var data in ApiCommonDto.userGiftInfo.receive_list)
		{
			if (data.file_type_id == 10 || data.file_type_id == 13)
			{
				//エフェクト表示処理
				_UnitEffectObject.SetActive(true);
				_UnitEffectObject.GetComponent<GachaUnitSingleEffect>().InitPresentGet(data);
				break;
			}
		}
	}

	/// <summary>
	/// 所持上限で受け取れなかったプレゼントを表示
	/// </summary>
	private void CheckNotGetList()
	{
		// Shows the refused items once. The list is cleared after it is written, so the next call
		// finds it empty and hides the popup.
		if (ApiCommonDto.userGiftInfo.unreceive_list != null)
		{
			if (ApiCommonDto.userGiftInfo.unreceive_list.Count > 0)
			{
				_popupCheckObject.SetActive(true);
				_receiveCheckText.GetComponent<Text>().text = "<size=35>所持上限のため受け取れませんでした\n拡張または消費後に受け取りを行ってください</size>\n\n";
				foreach (var data in ApiCommonDto.userGiftInfo.unreceive_list)
				{
					_receiveCheckText.GetComponent<Text>().text += data.item_name + '\n';
				}

				ApiCommonDto.userGiftInfo.unreceive_list.Clear();

			}
			else
			{
				_popupCheckObject.SetActive(false);
			}
		}
		else
		{
			_popupCheckObject.SetActive(false);
		}
	}


	/// <summary>
	/// バッジの更新
	/// </summary>
	private void RefreshBadge()
	{
		// Both badges start hidden. Each unreceived gift then turns on the limit badge if it has a
		// limit_date, or the no-limit badge if it has none.
		_noLimitBadge.SetActive(false);
		_limitBadge.SetActive(false);

		if (ApiCommonDto.userGiftInfo != null && ApiCommonDto.userGiftInfo.gift_list != null)
		{
			foreach (var data in ApiCommonDto.userGiftInfo.gift_list)
			{
				if (data.receive_flag == "0")
				{
					Debug.Log("未受取" + data.title);
					if (string.IsNullOrEmpty(data.limit_date) == false)
					{
						if (_limitBadge.activeSelf == false)
						{
							_limitBadge.SetActive(true);
						}
					}
					else
					{
						if (_noLimitBadge.activeSelf == false)
						{
							_noLimitBadge.SetActive(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 受取不可リストの閉じるボタン押下時処理
	/// </summary>
	public void OnTapPopupCheckCloseButton()
	{
		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);
		// After a receive that also had refused items, the first close swaps the popup to the
		// refused list and the second close hides it.
		CheckNotGetList();
	}

	//-----
	//
	//　シリアルコード入力
	//
	//-----

	/// <summary>
	/// 入力ボタン
	/// </summary>
	public void OnSerialCodeSendButton()
	{
		//タッチチェック
		if (ClickManager.Instance.isClickEvent() == false) return;

		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.SE_INTERFACE, "CS-SE-System", 102);

		string code = _serialCodeInputField.GetComponent<InputField>().text;

		// An empty field sends nothing and shows no message.
		if (string.IsNullOrEmpty(code) == false)
		{
			SingletonMonoBehaviourFast<PresentSceneManager>.Instance.GetComponent<UserSerialEntryApi>().PostData(code);
		}
	}

	/// <summary>
	/// シリアルコードAPIのコールバック
	/// </summary>
	public void SerialCodeSendAPICallBack()
	{
		//処理成功ならリミット付プレゼント画面に遷移
		ChangeTab(PANEL_TAB_ID.LIMIT);
	}

	/// <summary>
	/// 入力フィールドの内容が変更されたとき
	/// </summary>
	public void ChangeSerialInput()
	{
		// Image alpha is 0 while the field is empty and 1 once it has text; the colour channels
		// stay unchanged.
		if (_serialCodeInputField.GetComponent<InputField>().text == string.Empty)
		{
			Color color = _serialCodeInputField.GetComponent<Image>().color;
			color.a = 0;
			_serialCodeInputField.GetComponent<Image>().color = color;
		}
		else
		{
			Color color = _serialCodeInputField.GetComponent<Image>().color;
			color.a = 1;
			_serialCodeInputField.GetComponent<Image>().color = color;
		}

	}

	/// <summary>
	/// ChangeTab casts the values 0 to 3 directly from OnChangeTabButton.
	/// </summary>
	public enum PANEL_TAB_ID
	{
		NO_LIMIT = 0,
		LIMIT = 1,
		RECEIVE_HISTORY = 2,
		SERIAL_CODE_INPUT = 3,
	}
}
