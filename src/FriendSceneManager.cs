/*
 * Sets up the friend scene on start: it creates shared objects and plays the base BGM. With
 * userFriendInfo it then builds the header and the friend list in FRIEND state; when that data is
 * null it shows an error popup wired to DataLoadError.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Manager;

public class FriendSceneManager : SingletonMonoBehaviourFast<FriendSceneManager>
{
	// Use this for initialization
    void Start()
	{
		GameObjectManager.Instance.CreateGameObject();

        // BGM再生
		CriSoundManager.Instance.PlayCue(1 , "CS-BGM-Base" , 1001);

		if(Entity.ApiCommonDto.userFriendInfo != null)
		{
			GlobalMenu.Instance.SetBadge();
			CommonHeader.Instance.CreateHeader(Entity.ApiCommonDto.userFriendInfo.user_info);
	        FriendView.Instance.Init(FriendView.FRIEND_PANEL_STATE_ID.FRIEND);
		}
		else
		
		{
			CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
			Entity.ApiCommonDto.DataLoadError , null , true , "OK" , "キャンセル");
		}
	}
}
