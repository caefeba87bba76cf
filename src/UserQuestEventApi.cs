/*
 * Fetches event quest data with user_quest_event, stores it in userQuestEventInfo and calls
 * SceneLoadManager.ApiToLoadScene(true) on success. Error code "2000" shows the server message and
 * then goes to SCENE_HOME. For other failures, the popup callback depends on the active scene. In
 * SCENE_BATTLE or SCENE_STORY it moves to SCENE_START; elsewhere it calls ApiToLoadScene(false).
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using UnityEngine.SceneManagement;
using static Entity.ApiCommonDto;

public class UserQuestEventApi : SingletonMonoBehaviourFast<UserQuestEventApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_quest_event" }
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
					userQuestEventInfo = JsonUtility.FromJson<Entity.UserQuestDto.UserQuestEvent>(entity.data);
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
				// This point is reached only for codes other than "0" and "2000".
				Debug.LogError("Api Message : " + entity.errorMsg);
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError);
				return;
			}
		}
		if(_t)
		{
			SceneLoadManager.ApiToLoadScene(true);
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError);
		}
	}

	public void CallbackHome(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		NextSceneManager._nextSceneName = "SCENE_HOME";
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		// The active scene is read when the popup closes, not when the request was made.
		if(SceneManager.GetActiveScene().name == "SCENE_BATTLE" || SceneManager.GetActiveScene().name == "SCENE_STORY"){
			NextSceneManager._nextSceneName = "SCENE_START";
			SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
		}
		else{
			SceneLoadManager.ApiToLoadScene(false);
		}
	}
}
