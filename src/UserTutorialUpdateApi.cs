/*
 * Sends the user_tutorial_update request with a tutorial id and an optional user name, stores the
 * returned device info, and sets ApiCommonDto.tutorialFlag from it. It then moves on according to
 * the active scene. Error code "1000" shows the server's validation message and leaves the user
 * where they are. Other failures offer either a resend of the saved parameters or a return to the
 * start scene.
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
/// チュートリアル切り替え.
/// </summary>
public class UserTutorialUpdateApi : SingletonMonoBehaviourFast<UserTutorialUpdateApi>
{
	//送信格納用.
	private Dictionary<string,string> _sendValue;

	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData(string tutorialId,string user_name = "")
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_tutorial_update");
		param.Add("tutorial_id",tutorialId);
		// An empty user_name is not sent, so _sendValue then holds only api_name and tutorial_id.
		if (user_name != string.Empty) param.Add("user_name",user_name);
		_sendValue = param;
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
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool resultFlag = false;
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try
				{
					ApiCommonDto.deviceInfo = JsonUtility.FromJson<UserDeviceDto.DeviceInfo> (entity.data);
					resultFlag = true;
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
				}

			}
			else
			{
				// Code "1000" gets a popup whose OK only plays the confirm sound through
				// CallbackMsg, so no request is resent.
				if (entity.errorCode == "1000")
				{
					//バリデーションエラー.
					CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackMsg,null,true,"OK","キャンセル");
					return;
				}

				Debug.LogError("Api Message : " + entity.errorMsg);
				CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,CallbackErrorCancel,true,"OK","キャンセル");
				return;
			}
		}

		if (resultFlag)
		{
			//チュートリアルフラグを設定.
			if(ApiCommonDto.deviceInfo.tutorial_id == 99)
			{
				// A tutorial_id of 99 clears tutorialFlag; any other id, including 0, sets it.
				ApiCommonDto.tutorialFlag = false;
			}
			else
			{
				ApiCommonDto.tutorialFlag = true;
			}

			//スタート画面判別.
			if(SceneManager.GetActiveScene().name == "SCENE_START")
			{
				// The start and opening scenes move on through their own managers; from any other
				// scene the user is redirected to the opening scene.
				StartSceneManager.Instance.NextView();
			}
			else if(SceneManager.GetActiveScene().name == "SCENE_OPENING")
			{
				OpeningSceneManager.Instance.NextLoad();
			}
			else
			{
				SceneLoadManager.NextSceneRedirect("SCENE_OPENING",string.Empty);
			}
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,CallbackErrorCancel,true,"OK","キャンセル");
			return;
		}
	}
		
	/// <summary>
	/// メッセージ確認処理.
	/// </summary>
	public void CallbackMsg()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
	}


	/// <summary>
	/// エラー再通信処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		// Re-subscribes because OnLoadComplete removed the handler before the popup appeared.
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		CommonLoading.Instance.SetLoadingActive(true);
		Dictionary<string,string> param = new Dictionary<string, string>();
		//保存されているパラメータをもとに再送信.
		foreach(KeyValuePair<string,string> kvp in _sendValue)
		{
			//送らないパラメータあり.
			if (kvp.Key == "api_name" || kvp.Key == "tutorial_id" || kvp.Key == "user_name")
			{
				// All three saved keys pass this filter, so the resend repeats the first request,
				// including user_name when it was sent.
				param.Add(kvp.Key,kvp.Value);
			}
		}
		HttpManager.Instance.Request(param, true);
	}

	/// <summary>
	/// エラースキップ処理.
	/// </summary>
	public void CallbackErrorCancel()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		NextSceneManager._nextSceneName = "SCENE_START";
		NextSceneManager.Instance.NextView();
	}
}
