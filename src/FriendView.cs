/*
 * Runs a friend screen with four tabs: friends, sent requests, received requests and user search.
 * Init(id) stores the tab in _panelState and filters ApiCommonDto.userFriendInfo.friend_list by
 * status into _friendPanelObjectList. It then sizes and resets the infinite scroll, and refreshes
 * the count text, the tab highlight, the footer text and the player's own user code. The search
 * tab skips the list and posts the typed code to UserFriendSearchApi instead; the result comes
 * back through FriendSearchApiSuccessCallBack. FriendUpdateApiSuccessCallBack re-runs Init with
 * the stored tab. Opening the support character list hides the friend panel, and closing it
 * restores the panel and the tab's footer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Manager;
using Entity;
using Cri;

public class FriendView : SingletonMonoBehaviourFast<FriendView>
{
	public enum FRIEND_PANEL_STATE_ID
	{
		FRIEND = 0,
		SEND_FRIEND = 1,
		RECEIVE_FRIEND = 2,
		SEARCH_FRIEND = 3,
	}

	/// <summary>
	/// The tab most recently passed to Init; FriendUpdateApiSuccessCallBack and
	/// CloseSupportCharacterPanel read it to rebuild or restore that same tab.
	/// </summary>
	public FRIEND_PANEL_STATE_ID _panelState;


	/// <summary>
	/// パネル下のテキスト
	/// </summary>
	[SerializeField]
	private GameObject _footerDescriptionText;

	/// <summary>
	/// フレンド数テキスト
	/// </summary>
	[SerializeField]
	private GameObject _friendNumberText;

	/// <summary>
	/// ボタンの選択オブジェクト
	/// </summary>
	[SerializeField]
	private List<GameObject> _buttonSelectObjects;

	/// <summary>
	/// フレンドを表示するスクロール内の親オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject _contentsObject;

	/// <summary>
	/// 検索画面表示用オブジェクト（フレンド検索時のみ表示）
	/// </summary>
	[SerializeField]
	private GameObject _searchPanelObject;

	/// <summary>
	/// スクロールビュー表示用
	/// </summary>
	[SerializeField]
	private GameObject _scrollViewObject;

	/// <summary>
	/// ユーザーIDを表示するテキスト
	/// </summary>
	[SerializeField]
	private GameObject _forSearchMyUserIDText;

	/// <summary>
	/// 検索されたユーザーを表示するパネル
	/// </summary>
	[SerializeField]
	private GameObject _searchedUserPanel;

	/// <summary>
	/// 検索時に入力されたユーザーIDを格納するテキスト
	/// </summary>
	[SerializeField]
	private GameObject _searchUserInputCode;

	/// <summary>
	/// フレンドパネル表示用
	/// </summary>
	[SerializeField]
	private GameObject _friendPanel;

	/// <summary>
	/// リストがない時に表示するメッセージ
	/// </summary>
	[SerializeField]
	private GameObject _emptyListMessage;

	/// <summary>
	/// Entries shown by the current tab. Each non-search Init clears and refills it, while the
	/// search tab leaves it untouched.
	/// </summary>
	public List<Entity.UserInfoEntity.FriendInfo> _friendPanelObjectList = new List<Entity.UserInfoEntity.FriendInfo>();


	public void Init(FRIEND_PANEL_STATE_ID id)
	{
		_panelState = id;

		//リスト空のメッセージを非表示に
		_emptyListMessage.SetActive(false);

		// When the server list is null, the rebuild and the search request are both skipped, but
		// the count text, tab highlight, footer and user code below are still updated.
		if (ApiCommonDto.userFriendInfo.friend_list != null)
		{
			if (id != FRIEND_PANEL_STATE_ID.SEARCH_FRIEND)
			{
				//一度リストを全部削除
				_friendPanelObjectList.Clear();

				//フレンド情報を取得し直す
				foreach (var _friend in ApiCommonDto.userFriendInfo.friend_list)
				{
					// Status 3 goes to the friend tab, 1 to sent and 2 to received. Entries with
					// any other status appear in no tab, and SEARCH_FRIEND never reaches this
					// switch.
					switch (id)
					{
						case FRIEND_PANEL_STATE_ID.FRIEND:
							if (_friend.status == 3) _friendPanelObjectList.Add(_friend);
							break;
						case FRIEND_PANEL_STATE_ID.SEND_FRIEND:
							if (_friend.status == 1) _friendPanelObjectList.Add(_friend);
							break;
						case FRIEND_PANEL_STATE_ID.RECEIVE_FRIEND:
							if (_friend.status == 2) _friendPanelObjectList.Add(_friend);
							break;
					}
				}

				// Passes the filtered count to the scroll's item updater and then resets the
				// infinite scroll, so its rows are redrawn against the new list.
				_contentsObject.GetComponent<FriendOnUpdateItem>().SetMax(_friendPanelObjectList.Count);
				_contentsObject.GetComponent<InfiniteScroll>().Reset();

				//Listが一つもない時はメッセージ表記
				if (_friendPanelObjectList.Count <= 0)
				{
					_emptyListMessage.SetActive(true);
					_emptyListMessage.GetComponent<Text>().text = "該当するプレイヤーがいません";
				}
			}
			//フレンド検索パネルの時は
			else if (_searchUserInputCode.GetComponent<InputField>().text != string.Empty)
			{
				// On the search tab, Init repeats the search for the code still in the input
				// field. An empty field sends no request.
				FriendSceneManager.Instance.GetComponent<UserFriendSearchApi>().PostData(_searchUserInputCode.GetComponent<InputField>().text);
			}
		}

		//フレンドの場合人数表示
		if (id != FRIEND_PANEL_STATE_ID.SEARCH_FRIEND)
		{
			// Builds rich text with an enlarged current count; for example, 12 entries and
			// max_friend 50 give "<size=50>12</size>/50". The count is that of the current tab's
			// list, so on the sent tab it is the number of pending requests.
			_friendNumberText.GetComponent<Text>().text = "<size=50>" + _friendPanelObjectList.Count.ToString() + "</size>/" + ApiCommonDto.userFriendInfo.user_info.max_friend;
		}
		else
		{
			//人数表示を消す
			_friendNumberText.GetComponent<Text>().text = string.Empty;
		}


		// These run for every tab, including when friend_list is null.
		SelectButtonObjectSet(id);
		ChangeFooterDescription(id);
		_forSearchMyUserIDText.GetComponent<Text>().text = Entity.ApiCommonDto.userFriendInfo.user_info.user_code;
	}


	public void SelectButtonObjectSet(FRIEND_PANEL_STATE_ID id)
	{
		// Loops over the number of enum members (four) and treats index i as enum value i, so
		// _buttonSelectObjects needs at least four slots. Null slots are skipped, and only the
		// slot matching id is activated.
		for (int i = 0; i < System.Enum.GetNames(typeof(FRIEND_PANEL_STATE_ID)).Length; i++)
		{
			if (_buttonSelectObjects[i] != null)
			{
				if (id == (FRIEND_PANEL_STATE_ID) i)
				{
					_buttonSelectObjects[i].SetActive(true);
				}
				else
				{
					_buttonSelectObjects[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// パネルによって画面下の説明文を変更
	/// </summary>
	/// <param name="id"></param>
	public void ChangeFooterDescription(FRIEND_PANEL_STATE_ID id)
	{
		// SupportCharacterListOpen overwrites this text, and CloseSupportCharacterPanel calls this
		// method again to put back the tab's own description.
		switch (id)
		{
			case FRIEND_PANEL_STATE_ID.FRIEND:
				_footerDescriptionText.GetComponent<Text>().text = "フレンドにサポートデッキを使用するとボーナスがもらえます";
				break;
			case FRIEND_PANEL_STATE_ID.SEND_FRIEND:
				_footerDescriptionText.GetComponent<Text>().text = "フレンド申請中のユーザーを管理できます";
				break;
			case FRIEND_PANEL_STATE_ID.RECEIVE_FRIEND:
				_footerDescriptionText.GetComponent<Text>().text = "申請を承認するとフレンドになることができます";
				break;
			case FRIEND_PANEL_STATE_ID.SEARCH_FRIEND:
				_footerDescriptionText.GetComponent<Text>().text = "ユーザーIDで検索しフレンド申請を送ることができます";
				break;
		}
	}

	/// <summary>
	/// Rebuilds whichever tab is current from the refreshed ApiCommonDto data.
	/// </summary>
	public void FriendUpdateApiSuccessCallBack()
	{
		Init(_panelState);
	}

	/// <summary>
	/// true shows the scroll list and hides the search panel; false does the reverse.
	/// </summary>
	public void ChangeScrollPanelOrSearchPanel(bool flag)
	{
		_scrollViewObject.SetActive(flag);
		_searchPanelObject.SetActive(!flag);
	}


	public void SupportCharacterListOpen()
	{
		_friendPanel.SetActive(false);
		SupportCharacterView.Instance.OpenFriendSupportCharacterList();
		_footerDescriptionText.GetComponent<Text>().text = "サポートキャラクター情報を確認できます";
	}

	public void CloseSupportCharacterPanel()
	{
		_friendPanel.SetActive(true);
		ChangeFooterDescription(_panelState);
	}



	//検索画面から虫眼鏡アイコンを押した時
	public void OnSearchFriendSendApiButton()
	{
		// When ClickManager rejects the click, nothing happens, including the sound.
		if (!ClickManager.Instance.isClickEvent()) return;
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

		if (_searchUserInputCode.GetComponent<InputField>().text != string.Empty)
		{
			FriendSceneManager.Instance.GetComponent<UserFriendSearchApi>().PostData(_searchUserInputCode.GetComponent<InputField>().text);
		}
	}

	/// <summary>
	/// 検索完了後フレンド情報を作成
	/// </summary>
	public void FriendSearchApiSuccessCallBack()
	{
		// A non-null result hides the area holding the player's own user ID (the parent of
		// _forSearchMyUserIDText) and fills the result panel. A null result brings the ID area
		// back and hides the result panel.
		if (ApiCommonDto.userFriendSearch.friend_list != null)
		{
			_forSearchMyUserIDText.transform.parent.gameObject.SetActive(false);
			_searchedUserPanel.SetActive(true);
			_searchedUserPanel.GetComponent<FriendPanel>().Init(ApiCommonDto.userFriendSearch.friend_list);
		}
		else
		{
			_forSearchMyUserIDText.transform.parent.gameObject.SetActive(true);
			_searchedUserPanel.SetActive(false);
		}
	}

	//フレンドパネルに切り替え
	public void OnFriendPanelButton()
	{
		if (!ClickManager.Instance.isClickEvent()) return;
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

		Init(FRIEND_PANEL_STATE_ID.FRIEND);
		ChangeScrollPanelOrSearchPanel(true);
	}

	//申請中パネルに切り替え
	public void OnSendFriendPanelButton()
	{
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

		Init(FRIEND_PANEL_STATE_ID.SEND_FRIEND);
		ChangeScrollPanelOrSearchPanel(true);
	}

	//受け取り中パネルに切り替え
	public void OnReceiveFriendPanelButton()
	{
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

		Init(FRIEND_PANEL_STATE_ID.RECEIVE_FRIEND);
		ChangeScrollPanelOrSearchPanel(true);
	}

	//フレンド検索パネルに切り替え
	public void OnSearchFriendPanelButton()
	{
		CriSoundManager.Instance.PlayCue(SEInformation.System_SE.WORD_LINK, "CS-SE-System", 102);

		// Clears the input before Init, so Init(SEARCH_FRIEND) sees empty text and sends no
		// search. It also resets the area to the own-ID view with no result shown.
		_searchUserInputCode.GetComponent<InputField>().text = string.Empty;
		_forSearchMyUserIDText.transform.parent.gameObject.SetActive(true);
		_searchedUserPanel.SetActive(false);
		Init(FRIEND_PANEL_STATE_ID.SEARCH_FRIEND);
		ChangeScrollPanelOrSearchPanel(false);
	}


}
