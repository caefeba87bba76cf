/*
 * Asks the server to continue the quest in _questId with user_quest_continue. Success needs both
 * errorCode "0" and a decoded BaseInfo.result of "1". Then the returned user_info goes into
 * userBattleInfo and BattleContinueView.ContinueComplete runs. Any other outcome shows a popup
 * that only plays a sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using UnityEngine.SceneManagement;
using static Entity.ApiCommonDto;

public class UserQuestContinueApi : SingletonMonoBehaviourFast<UserQuestContinueApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_quest_continue" },
			{ "quest_id",_questId }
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
					BaseInfo data = JsonUtility.FromJson<BaseInfo>(entity.data);
					// For example, errorCode "0" with result "0" leaves _t false, so
					// userBattleInfo is untouched and the generic failure popup appears.
					if(data.result == "1"){
						userBattleInfo.user_info = data.user_info;
						_t = true;
					}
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
			SingletonMonoBehaviourFast<BattleContinueView>.Instance.ContinueComplete();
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
