/*
 * Loads the user profile with a user_profile request and reports the outcome to
 * SceneLoadManager.ApiToLoadScene. On success, userProfileInfo is replaced and
 * ApiToLoadScene(true) is called. On any failure a popup is shown, and its close callback plays
 * the system sound and calls ApiToLoadScene(false). The scene loader thus gets a result on every
 * path once the popup is closed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using static Entity.ApiCommonDto;

public class UserProfileApi : SingletonMonoBehaviourFast<UserProfileApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_profile" },
			{ "debug","0" }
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
					// This replaces the whole userProfileInfo object, unlike the name update,
					// which swaps only its user_info.
					userProfileInfo = JsonUtility.FromJson<Entity.UserProfileDto.UserProfileInfo>(entity.data);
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
			SceneLoadManager.ApiToLoadScene(true);
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError);
		}
	}

	public void CallbackError(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)MusicSE.SYSTEM, "CS-SE-System", 102);
		SceneLoadManager.ApiToLoadScene(false);
	}
}
