/*
 * Requests the user_strength data, stores the parsed reply in ApiCommonDto.userStrengthInfo and
 * loads the next scene on success. The reply handler is subscribed before the request and removed
 * when the reply arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Entity;
using Manager;
using Helper;

/// <summary>
/// 強化ユニット一覧.
/// </summary>
public class UserStrengthApi : SingletonMonoBehaviourFast<UserStrengthApi>
{
	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData()
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_strength");
		HttpManager.Instance.Request(param, true);
	}

	/// <summary>
	/// 通信完了後の処理.
	/// </summary>
	/// <param name="result"></param>
	/// <param name="entity"></param>
	private void OnLoadComplete(bool result, ApiCommonDto.ResultInfo entity)
	{
		Debug.Log("Api result : " + result);
		CommonLoading.Instance.SetLoadingActive(false);
		// Removing the handler here means it runs once for each PostData call.
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool resultFlag = false;
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try
				{
					// A parse exception is caught and logged, which leaves resultFlag false and
					// leads to the connection-error popup.
					ApiCommonDto.userStrengthInfo = JsonUtility.FromJson<UserStrengthDto.UserStrengthInfo> (entity.data);
					resultFlag = true;
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
				}

			}
			else
			{
				Debug.LogError("Api Message : " + entity.errorMsg);
				// Failures here offer no resend: the popup's only handler, CallbackError, plays
				// the confirm sound and calls ApiToLoadScene(false).
				CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,null,true,"OK","キャンセル");
				return;
			}
		}

		if (resultFlag)
		{
			//取得成功.
			SceneLoadManager.ApiToLoadScene(true);
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,null,true,"OK","キャンセル");
			return;
		}
	}

	/// <summary>
	/// エラー時の処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		SceneLoadManager.ApiToLoadScene(false);
	}
}
