/*
 * Fills one recycled friend-list row from a FriendInfo and sends friend actions for that user.
 * Init sets the texts, chooses the visible action buttons from FriendView's current panel state
 * and starts an icon download. Each tap handler checks ClickManager, plays the system sound and
 * opens a confirm popup. The popup's OK callback posts UserFriendUpdateApi with the stored user id
 * and an update type.
 */
using UnityEngine;
using Entity;
using UnityEngine.UI;
using UnityEngine.Events;
using Manager;

public class FriendPanel : MonoBehaviour 
{
	//表示物
	[SerializeField]
	private GameObject _characterIcon;
	[SerializeField]
	private GameObject _userNameText;
	[SerializeField]
	private GameObject _characterNameText;
	[SerializeField]
	private GameObject _playerRankText;
	[SerializeField]
	private GameObject _characterLevelText;
	[SerializeField]
	private GameObject _loginDateText;
	[SerializeField]
	private GameObject _friendSendButton;
	[SerializeField]
	private GameObject _friendCancelButton;
	[SerializeField]
	private GameObject _friendSendCancelButton;
	[SerializeField]
	private GameObject _friendReceiveOKButton;
	[SerializeField]
	private GameObject _friendReceiveNGButton;

	/// <summary>
	/// Entry from the last Init; rows are reused by the scroll, so the action handlers act on
	/// whichever entry was set most recently.
	/// </summary>
	private UserInfoEntity.FriendInfo _data;

	public void Init(UserInfoEntity.FriendInfo  info)
	{
		_data = info;
		_userNameText.GetComponent<Text> ().text                = info.user_name;
		_characterNameText.GetComponent<Text> ().text           = info.unit_name;
		_loginDateText.GetComponent<Text> ().text            	= info.login_date;
		_playerRankText.GetComponent<Text> ().text           	= info.player_lv;
		_characterLevelText.GetComponent<Text> ().text         	= info.unit_lv;

		// FRIEND shows only cancel-friend, SEND_FRIEND only the withdraw button, and
		// RECEIVE_FRIEND the accept and reject pair.
		switch(FriendView.Instance._panelState)
		{
			case FriendView.FRIEND_PANEL_STATE_ID.FRIEND:
				_friendCancelButton.SetActive(true);
				_friendSendCancelButton.SetActive(false);
				_friendReceiveOKButton.SetActive(false);
				_friendReceiveNGButton.SetActive(false);
				_friendSendButton.SetActive(false);
				break;
			
			case FriendView.FRIEND_PANEL_STATE_ID.SEND_FRIEND:
				_friendCancelButton.SetActive(false);
				_friendSendCancelButton.SetActive(true);
				_friendReceiveOKButton.SetActive(false);
				_friendReceiveNGButton.SetActive(false);
				_friendSendButton.SetActive(false);
				break;
			
			case FriendView.FRIEND_PANEL_STATE_ID.RECEIVE_FRIEND:
				_friendCancelButton.SetActive(false);
				_friendSendCancelButton.SetActive(false);
				_friendReceiveOKButton.SetActive(true);
				_friendReceiveNGButton.SetActive(true);
				_friendSendButton.SetActive(false);
				break;

			// Search results start with every button hidden, then info.status picks one set: 3
			// shows cancel-friend, 1 withdraw, 2 accept and reject, and any other value the send
			// button.
			case FriendView.FRIEND_PANEL_STATE_ID.SEARCH_FRIEND:
				_friendCancelButton.SetActive(false);
				_friendSendCancelButton.SetActive(false);
				_friendReceiveOKButton.SetActive(false);
				_friendReceiveNGButton.SetActive(false);
				_friendSendButton.SetActive(false);
				//フレンドの状態
				switch(info.status)
				{
				case 3:
					_friendCancelButton.SetActive(true);
					break;
				case 1:
					_friendSendCancelButton.SetActive(true);
					break;
				case 2:
					_friendReceiveOKButton.SetActive(true);
					_friendReceiveNGButton.SetActive(true);
					break;
				default:
					_friendSendButton.SetActive(true);
					break;
				}
				break;
		}

		//アイコン設置
		_characterIcon.GetComponent<RawImage>().texture = null;
		// Before the new icon is requested, the texture is cleared and the color set to all zeros,
		// which is fully transparent; the load callback ignores its result.
		_characterIcon.GetComponent<RawImage>().color = new  Color();
		if(_characterIcon != null) {
			string iconPath = HttpManager.CreateContentsPath(0, 10, info.unit_id, ".png", info.unit_id, "_s");
			HttpTextureManager httpTextureManager = new HttpTextureManager(this);
			httpTextureManager.LoadTexture(0, iconPath, _characterIcon, true, (bool success) => {
			});
		}
	}

	//詳細表示
	public void OnTapToDetail()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		// Detail is requested only for a non-empty user_id, through the UserFriendDetailApi on
		// SupportCharacterView.
		if(_data != null && _data.user_id != null && _data.user_id != string.Empty){
			SupportCharacterView.Instance.gameObject.GetComponent<UserFriendDetailApi>().PostData(_data.user_id);
		}
	}

	//フレンド解除
	public void OnFriendCancel()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		// FriendCancelApi runs only on OK; the cancel side is PopupCancel, which does nothing.
		CommonLoading.Instance.SystemPopup("確認", "フレンドを解除してよろしいですか？", FriendCancelApi, PopupCancel , true , "OK" ,  "キャンセル");
	}

	private void FriendCancelApi()
	{
		// The update type enum is sent as its integer value in string form.
		FriendSceneManager.Instance.gameObject.GetComponent<UserFriendUpdateApi>().PostData(_data.user_id , ((int)UserFriendUpdateApi.UpdateType.FRIEND_DELETE).ToString());
	}

	//フレンド申請取り消し
	public void OnSendFriendCancel()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		CommonLoading.Instance.SystemPopup("確認", "フレンド申請を取り消しますか？", SendFriendCancelApi, PopupCancel , true , "OK" ,  "キャンセル");
	}

	private void SendFriendCancelApi()
	{
		FriendSceneManager.Instance.gameObject.GetComponent<UserFriendUpdateApi>().PostData(_data.user_id , ((int)UserFriendUpdateApi.UpdateType.FRIEND_APPLY_CANCEL).ToString());
	}

	//フレンド申請
	public void OnSendFriend()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		CommonLoading.Instance.SystemPopup("確認", "フレンド申請してよろしいですか", SendFriendApi, PopupCancel , true , "OK" ,  "キャンセル");
	}

	private void SendFriendApi()
	{
		FriendSceneManager.Instance.gameObject.GetComponent<UserFriendUpdateApi>().PostData(_data.user_id , ((int)UserFriendUpdateApi.UpdateType.FRIEND_APPLY_SEND).ToString());
	}

	//フレンド却下
	public void OnFriendReceiveReject()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		CommonLoading.Instance.SystemPopup("確認", "フレンド申請を却下して\nよろしいですか？", FriendReceiveRejectApi, PopupCancel , true , "OK" ,  "キャンセル");
	}
	
	private void FriendReceiveRejectApi()
	{
		FriendSceneManager.Instance.gameObject.GetComponent<UserFriendUpdateApi>().PostData(_data.user_id , ((int)UserFriendUpdateApi.UpdateType.FRIEND_APPLY_NG).ToString());
	}

	//フレンド承認
	public void OnFriendReceiveOK()
	{
        //シーケンス中はクリックさせない
        if(!ClickManager.Instance.isClickEvent()){
            return;
        }

		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		CommonLoading.Instance.SystemPopup("確認", "フレンド承認してよろしいですか", FriendReceiveOK, PopupCancel , true , "OK" ,  "キャンセル");
	}
	
	private void FriendReceiveOK()
	{
		FriendSceneManager.Instance.gameObject.GetComponent<UserFriendUpdateApi>().PostData(_data.user_id , ((int)UserFriendUpdateApi.UpdateType.FRIEND_APPLY_OK).ToString());
	}

	/// <summary>
	/// Cancel callback shared by all five confirm popups; it does nothing.
	/// </summary>
	public void PopupCancel(){
		return;
	}
}
