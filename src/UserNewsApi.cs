/*
 * Fetches news with a user_news request and, on errorCode "0", decodes the data into userNewsInfo.
 * NewsView then continues through InitLoadCallBack. The loading overlay and the OnLoadComplete
 * subscription are set up in PostData and cleared at the start of the handler, before any branch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using static Entity.ApiCommonDto;

public class UserNewsApi : SingletonMonoBehaviourFast<UserNewsApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_news" }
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
					// userNewsInfo is overwritten only when parsing succeeds; a thrown exception
					// keeps the previous value and leads to the failure popup.
					userNewsInfo = JsonUtility.FromJson<UserNewsInfo>(entity.data);
					_t = true;
				}
				catch(Exception e){
					Debug.LogError(e.Message);
				}
			}
			else
			{
				Debug.LogError("Api Message : " + entity.errorMsg);
				// The return skips the generic failure popup, so only the server's message is
				// shown.
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認",entity.errorMsg,CallbackError);
				return;
			}
		}
		if (_t)
		{
			SingletonMonoBehaviourFast<NewsView>.Instance.InitLoadCallBack();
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
