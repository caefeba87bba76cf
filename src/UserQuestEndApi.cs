/*
 * Reports the end of a quest with user_quest_end, sending _questId and the battle log as JSON. The
 * sent parameters are kept in _sendValue so the request can be repeated. On success the reply goes
 * into userBattleResultInfo, a tracking event may be sent, and
 * BattleView.CallBackQuestClear(false) runs. Each error popup offers a retry through CallbackError
 * or a cancel that moves to SCENE_QUEST.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using static Entity.UserBattleDto;
using Manager;
using UnityEngine.SceneManagement;
using static Entity.ApiCommonDto;

public class UserQuestEndApi : SingletonMonoBehaviourFast<UserQuestEndApi> {

	/// <summary>
	/// CallbackError reads these last-sent parameters, so PostData must have run first.
	/// </summary>
	Dictionary<string, string> _sendValue;

	public void PostData(List<BattleLog> battleLog) {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		// Screen sleep goes back to the system setting here.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_quest_end" },
			{ "quest_id",_questId },
			{ "result_data",TORVATRA.Unity.Json.JsonMapper.ToJson(battleLog) },

		};
		_sendValue = _dic;
		HttpManager.Instance.Request(_dic, true);
	}
	private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
	{
		Debug.Log("Api result : " + result);
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool _t = false;
		//正常
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try{
					userBattleResultInfo = JsonUtility.FromJson<BattleResultInfo>(entity.data);
					_t = true;
					// The event is sent only on the App Store and Google Play sub-platforms and
					// only when traking_id is non-null. _t is already true, so an exception here
					// is logged but still counts as success.
					if(Manager.EnvironmentManager.SubPlatformId() == (int)Entity.ApiCommonDto.AppMarketId.App_Store||Manager.EnvironmentManager.SubPlatformId() == (int)Entity.ApiCommonDto.AppMarketId.GooglePlay){
						if(userBattleResultInfo.traking_id != null)
						{
							Partytrack.sendEvent(userBattleResultInfo.traking_id);
						}
					}
				}
				catch(Exception e){
					Debug.LogError(e.Message);
				}
			}
			else
			{
				Debug.LogError("Api Message : " + entity.errorMsg);
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,CallbackErrorCancel);
				return;
			}
		}
		if (_t)
		{
			BattleResult();
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,CallbackErrorCancel);
		}
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		// OnLoadComplete removed itself, so the retry resubscribes to get the reply through the
		// same handler.
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		Dictionary<string, string> _new = new Dictionary<string, string>();
		// Only api_name, quest_id and result_data are copied into a fresh dictionary, so the retry
		// resends the same quest and log.
		foreach (KeyValuePair<string, string> item in _sendValue) 
		{
			if(item.Key == "api_name" || item.Key == "quest_id" || item.Key == "result_data") 
			{
				_new.Add(item.Key,item.Value);
			}
		}
		HttpManager.Instance.Request(_new, true);
	}
	public void CallbackErrorCancel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		NextSceneManager._nextSceneName = "SCENE_QUEST";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	public void BattleResult(){
		SingletonMonoBehaviourFast<BattleView>.Instance.CallBackQuestClear(false);
	}
}
