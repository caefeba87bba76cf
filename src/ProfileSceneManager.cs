/*
 * Starts the profile scene: it clears the saved "ProfileChara" filter setting, creates shared game
 * objects and plays the base BGM. With ApiCommonDto.userProfileInfo loaded it sets badges, builds
 * the header and initialises ProfileView. Otherwise it shows an error popup whose action is
 * ApiCommonDto.DataLoadError.
 */
using UnityEngine;
using Entity;
using Manager;

public class ProfileSceneManager : SingletonMonoBehaviourFast<ProfileSceneManager>
{
	private void Start()
	{
        //フィルターの設定保存情報をリセット
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.ResetSave("ProfileChara");

		//ゲームオブジェクト管理クラスの生成を行う
        SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.BGM, "CS-BGM-Base", 1001);

        if (ApiCommonDto.userProfileInfo != null)
        {
			//バッジチェック
			SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();

			//ヘッダー生成処理
			SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userProfileInfo.user_info);

			//初期化
			SingletonMonoBehaviourFast<ProfileView>.Instance.Init();
		}
        else
        {
			//データ取得エラー表示
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
				"データ取得エラー",
				"データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
				ApiCommonDto.DataLoadError,
				null,
				true,
				"OK",
				"キャンセル"
			);
		}
    }
}
