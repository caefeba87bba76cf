/*
 * When the scene starts, creates the shared game objects and starts the background music cue. If
 * the help data is present, it sets the menu badge, builds the header and fills HelpView;
 * otherwise it shows an error popup whose OK button runs ApiCommonDto.DataLoadError.
 */
using UnityEngine;
using Entity;
using Manager;

public class HelpSceneManager : SingletonMonoBehaviourFast<HelpSceneManager> {
	void Start () {
		GameObjectManager.Instance.CreateGameObject ();
		CriSoundManager.Instance.PlayCue (1, "CS-BGM-Base", 1001);
		if (ApiCommonDto.userHelpInfo != null) {
			GlobalMenu.Instance.SetBadge ();
			CommonHeader.Instance.CreateHeader (ApiCommonDto.userHelpInfo.user_info);
			HelpView.Instance.Init ();
		} else {
			CommonLoading.Instance.SystemPopup ("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError,null,true,"OK","キャンセル");
		}
	}
}
