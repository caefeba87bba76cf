/*
 * Starts the home scene by creating the shared objects and playing the home BGM. When the server
 * home data is present, it registers the unit's SE cue sheet, copies the badge counts into
 * ApiCommonDto, and builds the badges and header. Pending login bonuses open their view; otherwise
 * SetHomeInfo checks last_update and then either opens HomeView or offers a return to the start
 * scene. Missing data shows a retry popup.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Manager;

/// <summary>
/// SceneManager.
/// ホーム画面
/// </summary>
public class HomeSceneManager : SingletonMonoBehaviourFast<HomeSceneManager>
{
	[SerializeField]
	GameObject _HomeView = null;

	[SerializeField]
	GameObject _LoginBonusView = null;

	void Start()
	{
		SingletonMonoBehaviourFast<GameObjectManager>.Instance.CreateGameObject();

		//BGM
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_BGM, CueName.CN_BGM, 1001
		);

		// userHomeInfo is null when the home data could not be fetched, and every step below reads
		// it, so they all sit inside this check.
		if (Entity.ApiCommonDto.userHomeInfo != null) {

			//キャラSE読み込み
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RegisterCueSheet(
				"CS-SE-Unit" + Entity.ApiCommonDto.userHomeInfo.user_info.unit_id
			);

			//ステータス情報登録

			Entity.ApiCommonDto.newsCount = Entity.ApiCommonDto.userHomeInfo.view_info.news_count;
			Entity.ApiCommonDto.presentCount = Entity.ApiCommonDto.userHomeInfo.view_info.present_count;
			Entity.ApiCommonDto.missionCount = Entity.ApiCommonDto.userHomeInfo.view_info.mission_complete_count;
			Entity.ApiCommonDto.friendApplyCount = Entity.ApiCommonDto.userHomeInfo.view_info.friend_apply_count;

			SingletonMonoBehaviourFast<GlobalMenu>.Instance.SetBadge();

			SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(
				Entity.ApiCommonDto.userHomeInfo.user_info
			);

			//ログインボーナス
			if (null == Entity.ApiCommonDto.userHomeInfo.login_bonus_list || Entity.ApiCommonDto.userHomeInfo.login_bonus_list.Count == 0)
			{
				SetHomeInfo();
			}
			else
			{
				_LoginBonusView.SetActive(true);
				SingletonMonoBehaviourFast<LoginBonusView>.Instance.BonusShowAllCheck();
			}
		} else {
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
				"データ取得エラー",
				"データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
				Entity.ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル"
			);
		}

	}

	/// <summary>
	/// ファイル更新確認.
	/// 更新がなければホーム画面を表示する
	/// </summary>
	public void SetHomeInfo()
	{
		
		//Update確認
		string _last_update = PlayerPrefs.GetString("last_update", "0");

		// Any mismatch sends the user back to the start screen instead of opening the home view,
		// including the default "0" when nothing has been stored.
		if( _last_update != Entity.ApiCommonDto.userHomeInfo.view_info.last_update){
			Debug.Log(_last_update+":"+Entity.ApiCommonDto.userHomeInfo.view_info.last_update);
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup(
				"確認",
				"ファイルの更新がありました\nスタート画面に戻ります",
				OnUpdateFile, null, true, "OK", "キャンセル"
			);
		}else{
			_HomeView.SetActive(true);
			SingletonMonoBehaviourFast<HomeView>.Instance.Init();
		}
	}

	/// <summary>
	/// スタート画面に戻ります
	/// </summary>
	public void OnUpdateFile()
	{
		//SE
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(
			CueSheet.CS_SE_SYSTEM, CueName.CN_SE_SYSTEM, 102
		);

		NextSceneManager._nextSceneName = "SCENE_START";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}
}
