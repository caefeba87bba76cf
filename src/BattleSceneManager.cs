/*
 * Sets up the battle scene when it starts: creates objects, unloads the base and story BGM sheets,
 * clears the content cache and branches on the stored battle status. For BATTLE_START it picks and
 * plays battle BGM, registers the sound sheets and starts the Spine start effect, whose callbacks
 * start BattleView. For BATTLE_RESULT it removes the effect and reopens the result screen. isStart
 * lets the completion callback call BattleView.Init only when no animation event has already done
 * so.
 */
using UnityEngine;
using Entity;
using Manager;
using Spine;
using Spine.Unity;

public class BattleSceneManager : SingletonMonoBehaviourFast<BattleSceneManager> {

    [SerializeField]
	private GameObject _BattleStartEffect;

	[SerializeField]
	private GameObject _BattleEffect;

	[SerializeField]
	private GameObject _FrontBg;

	/// <summary>
	/// 退避中かどうか
	/// </summary>
	public bool isRetire;

	/// <summary>
	/// バトル開始したかどうか
	/// </summary>
    private bool isStart;

    void Start(){
        GameObjectManager.Instance.CreateGameObject();

		SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet ("CS-BGM-Base");
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet ("CS-BGM-Story");
		Manager.ContentsSaveManager.CleanCache ();
        //ユーザーデータが無い場合
        if (ApiCommonDto.userBattleInfo == null) {
            CommonLoading.Instance.SystemPopup("データ取得エラー", "取得データが見つかりません", ApiCommonDto.DataLoadError);
            return;
        }

        BattleView.Instance.SetBackground ();

        if (ApiCommonDto.userBattleInfo.view_info.battleStatus == BattleStatus.BATTLE_START) {
			string battleBgmRegist = "CS-BGM-BattleNormal";
			// Event battles (event_type_id 3 or 4) take priority. A battle with a single wave gets
			// boss music, and anything else gets normal music.
			if (ApiCommonDto.userBattleInfo.view_info.event_type_id == 3 || ApiCommonDto.userBattleInfo.view_info.event_type_id == 4) {
				battleBgmRegist = "CS-BGM-BattleEvent";
			} else if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == 1) {
				battleBgmRegist = "CS-BGM-BattleBoss";
			}
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-Other");
			SingletonMonoBehaviourFast<CriSoundManager> .Instance.RegisterCueSheet (battleBgmRegist);
			SingletonMonoBehaviourFast<CriSoundManager> .Instance.RegisterCueSheet ("CS-BGM-Battle");
			SingletonMonoBehaviourFast<CriSoundManager> .Instance.RegisterCueSheet ("CS-SE-Battle");
            StartCoroutine(SingletonMonoBehaviourFast<CriSoundManager>.Instance.BGMRegistToPlay(battleBgmRegist, 4001));

            //SE登録
			foreach(UnitEntity.UnitBattleInfo _ in ApiCommonDto.userBattleInfo.battle_unit_list){
				SingletonMonoBehaviourFast<CriSoundManager> .Instance.RegisterCueSheet ("CS-SE-UnitBattle" + _.unit_id);
            }

			// The effect's event and complete handlers are attached before it is enabled, so they
			// are in place when the animation plays.
			_BattleEffect.SetActive (true);
			SkeletonGraphic startEffect = _BattleStartEffect.GetComponent<SkeletonGraphic> ();
			startEffect.AnimationState.Event += FeedIn;
			startEffect.AnimationState.Complete += StartEffectComplete;
			startEffect.enabled = true;
			_FrontBg.SetActive (false);

			if (ApiCommonDto.userBattleInfo != null) {
				// When the start effect object is inactive, the effect is destroyed and the view
				// is started here instead of from the animation callbacks.
				if (!_BattleStartEffect.activeSelf) {
					Destroy (_BattleStartEffect);
					isStart = true;
					BattleView.Instance.Init ();
				}
			} else {
				startEffect.freeze = true;
				CommonLoading.Instance.SystemPopup("データ取得エラー", "取得データが見つかりません", ApiCommonDto.DataLoadError);
			}
        }else if (ApiCommonDto.userBattleInfo.view_info.battleStatus == BattleStatus.BATTLE_RESULT){
			// Result state: no start effect is played. The result screen reopens only if result
			// data exists, otherwise an error popup is shown.
			Destroy (_BattleStartEffect);
            if (ApiCommonDto.userBattleResultInfo != null) {
				BattleView.Instance.CallBackQuestClear(true);
            } else {
				CommonLoading.Instance.SystemPopup("データ取得エラー", "取得データが見つかりません", ApiCommonDto.DataLoadError);
            }
		}
    }

	/// <summary>
	/// Runs on any animation event. The name check only controls logging, and each call marks the
	/// battle as started and calls BattleView.Init.
	/// </summary>
	private void FeedIn (TrackEntry trackEntry, Spine.Event e) {
		if (e.Data.Name == "feedIn") {
			Debug.Log (e.Data.Name);
		}
		isStart = true;
		BattleView.Instance.Init ();
	}

	private void StartEffectComplete (TrackEntry trackEntry) {
		// The start effect is destroyed when its animation completes. Init runs here only if no
		// event handler has run.
		Destroy (_BattleStartEffect);
		if(!isStart){
			BattleView.Instance.Init ();
		}
    }
}
