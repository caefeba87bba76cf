/*
 * Sets up the list scene by starting the BGM. When user data is loaded, it sets the menu badges
 * and header, caches the data and shows the unit list. Without data it shows a load error popup.
 * It also lets other code reserve a weapon list rebuild.
 */
using Entity;
using static Entity.UserListDto;
using UnityEngine;
using UnityEngine.Events;

public class ListSceneManager : SingletonMonoBehaviourFast<ListSceneManager> {

	[SerializeField]
	private ListSceneUnitController unitController;
	[SerializeField]
	private ListSceneGearController gearController;
	[SerializeField]
	private ListSceneItemController itemController;
	[SerializeField]
	private DeckPageController      firstPage;

	/// <summary>
	/// ユーザーアイテム・ユニット・装備
	/// </summary>
	public UserListInfo       userListInfo;
	public UserCollectionInfo userCollectionInfo;

	void Start()
	{
		GameObjectManager.Instance.CreateGameObject();

		Manager.CriSoundManager.Instance.PlayCue(1, "CS-BGM-Base", 1002);
		if (ApiCommonDto.userListInfo != null)
		{
			// 各ボタンの通知表示!!
			GlobalMenu.Instance.SetBadge();

			// ヘッダー
			CommonHeader.Instance.CreateHeader(ApiCommonDto.userListInfo.user_info);

			userListInfo = ApiCommonDto.userListInfo;

			unitController.gameObject.SetActive(true);
		}
		else
		{
			CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
		}
	}

	public void OnClickSound()
	{
		Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}

	/// <summary>
	/// Only marks the gear controller. The rebuild happens later, when the gear controller's
	/// RefreshReserved runs.
	/// </summary>
	public void RefreshReserved()
	{
		gearController.refreshReserved = true;
	}
}
