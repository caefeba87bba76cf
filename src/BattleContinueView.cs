using System;
using UniRx;
using UnityEngine;
using Manager;

/// <summary>
/// Shown when the party falls: continue the quest (user_quest_continue), or give it up
/// (user_quest_retire with QuestStatus.GameOrver) and go back to the quest screen after the game
/// over effect. The battle menu's retire ends here too.
/// </summary>
public class BattleContinueView : SingletonMonoBehaviourFast<BattleContinueView> {

	[SerializeField]
	private GameObject _ContinuePanel;

	[SerializeField]
	private GameObject _GameOver;

	public void Init(){
		_ContinuePanel.SetActive(true);
	}

	public void OnContinue(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
		BattleSceneManager.Instance.GetComponent<UserQuestContinueApi>().PostData();
	}

	public void OnGiveUp(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
		BattleSceneManager.Instance.GetComponent<UserQuestRetireApi>().PostData((int)QuestStatus.GameOrver);
	}

	/// <summary>
	/// The server took the continue: the party comes back through BattleView.
	/// </summary>
	public void ContinueComplete(){
		_ContinuePanel.SetActive(false);
		SingletonMonoBehaviourFast<BattleView>.Instance.ContinueComplete();
	}

	public void GameOrverEffect(){
		if(SingletonMonoBehaviourFast<BattleCommondView>.Instance.isMenuActive()){
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuClose();
		}
		Time.timeScale = 1f;
		_ContinuePanel.SetActive(false);
		_GameOver.SetActive(true);

		Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(_ => {
			NextSceneManager._nextSceneName = "SCENE_QUEST";
			SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
		}).AddTo(this);
	}
}
