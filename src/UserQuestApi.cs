/*
 * Requests quest data for _questGroupId with user_quest and routes the quest scene from the reply.
 * On success, userQuestInfo is replaced and QuestSceneManager shows either the event detail view
 * or the quest list. Error code "2000" gives a popup that goes to SCENE_HOME, and "3000" gives one
 * that goes to SCENE_QUEST. Any other code gives a popup that only plays a sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using UnityEngine.SceneManagement;
using static Entity.ApiCommonDto;

public class UserQuestApi : SingletonMonoBehaviourFast<UserQuestApi> {

	bool _isReadyNext;
	bool _isReadySound;

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_quest" },
			{ "quest_group_id",_questGroupId }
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
					userQuestInfo = JsonUtility.FromJson<Entity.UserQuestDto.UserQuestInfo>(entity.data);
					_t = true;
				}
				catch(Exception e){
					Debug.LogError(e.Message);
				}
				
			}
			else
			{
				if(entity.errorCode == "2000"){
					SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackHome);
					return;
				}
				else if(entity.errorCode == "3000"){
					SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackQuest);
					return;
				}
				else{
					Debug.LogError("Api Message : " + entity.errorMsg);
					SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError);
					return;
				}
			}
		}
		if(_t)
		{
			if(userQuestInfo != null)
			{
				// Any non-empty event_open_flag, whatever its value, selects the event detail
				// view; null or empty selects the quest list.
				if(!string.IsNullOrEmpty(userQuestInfo.event_info.event_open_flag))
				{
					SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventDetailView();
				}
				else
				{
					SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToQuestListView();
				}
			}
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError);
		}
	}

	public void CallbackHome(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		// _nextSceneName is set before NextView so that the switch targets this scene.
		NextSceneManager._nextSceneName = "SCENE_HOME";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	public void CallbackQuest(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		_questBackFlag = false;
		NextSceneManager._nextSceneName = "SCENE_QUEST";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
	}
}
