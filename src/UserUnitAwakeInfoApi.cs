/*
 * Requests user_unit_awake_info for one unit, stores the parsed reply in
 * ApiCommonDto.unitAwakeInfo and reports the outcome to the caller through endAction.
 */
using System;
using System.Collections.Generic;
using Entity;
using Manager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ユニット強化処理情報の取得.
/// </summary>
public class UserUnitAwakeInfoApi : SingletonMonoBehaviourFast<UserUnitAwakeInfoApi>
{
	//終了を通知するアクション.
	public Action<bool> endAction;

	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData(string unitId)
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;

		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_unit_awake_info");
		param.Add("unit_id",unitId);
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
		// The handler is removed first so it runs once for each PostData call.
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool resultFlag = false;
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try
				{
					ApiCommonDto.unitAwakeInfo = JsonUtility.FromJson<UserStrengthDto.UserUnitAwakeInfo> (entity.data);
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
				CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,null,true,"OK","キャンセル");
				// A server-side error reports false through endAction after showing the message
				// popup. A transport or parse failure below shows only the popup and never calls
				// endAction.
				if(endAction != null)endAction(false);
				return;
			}
		}

		if (resultFlag)
		{
			//終了アクション読み込み.
			Debug.Log("Go EndAction");
			// result is true on this path, so endAction always receives true here.
			if(endAction != null)endAction(result);
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,null,true,"OK","キャンセル");
		}
	}

	/// <summary>
	/// エラー時の処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
	}
}
