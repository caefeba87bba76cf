/*
 * Requests event reward data for _questGroupId with user_quest_event_reward, stores it in
 * userQuestEventRewardInfo and opens the reward receive view through QuestSceneManager. Loading
 * and the OnLoadComplete subscription are set in PostData and cleared first in the handler.
 * Failures show a popup whose callback only plays the system sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using UnityEngine.SceneManagement;
using static Entity.ApiCommonDto;

public class UserQuestEventRewardApi : SingletonMonoBehaviourFast<UserQuestEventRewardApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_quest_event_reward" },
			{ "quest_group_id",_questGroupId },
			{ "rank_no","" },
		};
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
					userQuestEventRewardInfo = JsonUtility.FromJson<Entity.UserQuestDto.UserQuestEventReward>(entity.data);
					_t = true;
				}
				catch(Exception e){
					Debug.LogError(e.Message);
				}
				
			}
			else
			{
				Debug.LogError("Api Message : " + entity.errorMsg);
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError);
				return;
			}
		}
		if(_t)
		{
			// This runs only on success; failure paths never open the reward view.
			SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventRewardRecieveView(true);
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError);
		}
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
	}
}
