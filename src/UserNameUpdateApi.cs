/*
 * Sends a user_name_update request with the given name and handles its one reply. PostData turns
 * on the loading overlay and subscribes OnLoadComplete before the request goes out. The handler
 * undoes both, then copies the returned user_info into userProfileInfo and rebuilds the header.
 * Every outcome ends in a popup whose close callback only plays the system sound.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using static Entity.ApiCommonDto;

public class UserNameUpdateApi : SingletonMonoBehaviourFast<UserNameUpdateApi> {

	public void PostData(string userName) {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		// This subscription is paired with the removal at the top of OnLoadComplete, so each
		// PostData expects one reply.
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_name_update" },
			{ "user_name",userName }
		};
		HttpManager.Instance.Request(_dic, true);
	}
	private void OnLoadComplete(bool result, Entity.ApiCommonDto.ResultInfo entity)
	{
		Debug.Log("Api result : " + result);
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		// _t stays false on transport failure, a null entity or a parse exception, and all of
		// these reach the generic failure popup. A non-zero errorCode instead returns early with
		// the server's own message.
		bool _t = false;
		//正常
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try{
					BaseInfo data = JsonUtility.FromJson<BaseInfo>(entity.data);
					// Only user_info is replaced; the rest of userProfileInfo is kept.
					userProfileInfo.user_info = data.user_info;
					SingletonMonoBehaviourFast<CommonHeader>.Instance.CreateHeader(userProfileInfo.user_info);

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
