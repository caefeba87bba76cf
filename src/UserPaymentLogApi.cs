/*
 * Requests the user's payment log with user_payment_log, stores it in userPaymentLog and asks
 * ProfileView to show the list. Loading and the OnLoadComplete subscription are set in PostData
 * and undone first thing in the handler. Every reply path therefore leaves both cleared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Entity.UserHomeDto;
using Manager;
using static Entity.ApiCommonDto;

public class UserPaymentLogApi : SingletonMonoBehaviourFast<UserPaymentLogApi> {

	public void PostData() {
		SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		var _dic = new Dictionary<string, string>
		{ 
			{ "api_name","user_payment_log" }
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
					// The data is decoded into the UserProfileDto payment log type.
					userPaymentLog = JsonUtility.FromJson<Entity.UserProfileDto.UserPaymentLog>(entity.data);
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
			// If no ProfileView instance exists, the log is still stored, but nothing is shown and
			// no popup appears.
			if(SingletonMonoBehaviourFast<ProfileView>.Instance != null)
			{
				SingletonMonoBehaviourFast<ProfileView>.Instance.ShowPaymentListApiCallBack();
			}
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
