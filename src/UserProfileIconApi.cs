/*
 * Sends the chosen unit_id with a user_profile_icon request and, on success, copies the returned
 * user_info into userHomeInfo. Loading and the subscription are paired between PostData and
 * OnLoadComplete. Every outcome ends in a popup whose callback only plays the system sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using static Entity.ApiCommonDto;

public class UserProfileIconApi : SingletonMonoBehaviourFast<UserProfileIconApi> {

	public void PostData(string unitId) {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_profile_icon" },
			{ "unit_id",unitId }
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
					// Only userHomeInfo.user_info changes here; the header is not rebuilt, unlike
					// in the name update.
					userHomeInfo.user_info = data.user_info;
					
					_t = true;
				}
				catch(Exception e){
					Debug.LogError(e.Message);
				}

			}
			else
			{
				Debug.LogError("Api Message : " + entity.errorMsg);
				// The return keeps the success or failure popup below from also appearing over the
				// server's message.
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError);
				return;
			}
		}
		if (_t)
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認","登録が完了しました",CallbackError);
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
