/*
 * Starts the present scene: it creates shared game objects and plays the base BGM. With
 * ApiCommonDto.userGiftInfo loaded it sets badges, builds the header and opens the LIMIT tab.
 * Otherwise it empties the list and shows an error popup whose action is
 * ApiCommonDto.DataLoadError.
 */
using UnityEngine;
using Entity;
using Manager;

public class PresentSceneManager : SingletonMonoBehaviourFast<PresentSceneManager>
{
	private void Start()
	{
		//ゲームオブジェクト管理クラスの生成を行う
		SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

		CriSoundManager.Instance.PlayCue(CriSoundManager.SoundType.BGM, "CS-BGM-Base", 1001);

		if (ApiCommonDto.userGiftInfo != null)
		{
			//バッジチェック
			SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();

			//ヘッダー生成処理
			SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(ApiCommonDto.userGiftInfo.user_info);

			//初期化
			SingletonMonoBehaviourFast<PresentView>.Instance.ChangeTab(PresentView.PANEL_TAB_ID.LIMIT);
		}
		else
		{
			//データ取得エラー表示
			SingletonMonoBehaviourFast<PresentView>.Instance.ListInfiniteInit();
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
