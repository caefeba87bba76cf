/*
 * Fetches a story's data with the user_story request, then either downloads the story's content
 * files or checks that its binary is already on disk, depending on story_type_id. After that it
 * registers sound cue sheets and asks whether voices should play. The server reply comes through
 * HttpManager.OnLoadComplete, which is subscribed just before each request and removed when the
 * reply is handled. File downloads are chained one at a time through OnContentsLoadComplete and
 * DownloadFinish. Failures show a popup: OK resends the saved request, and cancel abandons the
 * story and moves to a scene chosen from the active scene and the battle status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Helper;
using Entity;
using Manager;


/// <summary>
/// ストーリー.
/// </summary>
public class UserStoryApi : SingletonMonoBehaviourFast<UserStoryApi>
{

	//リトライ回数.
	static int _retryMaxCount = 2;

	//送信格納用.
	private Dictionary<string,string> _sendValue;

	//ダウンロードファイル数.
	private int _loadingMaxCount;

	//ダウンロード済みファイル数.
	private int _loadingNowCount;

	//ダウンロードエラー数.
	private int _errorCount;

	//リトライ数.
	private int _retryCount;

	//ダウンロードデータ.
	List<ContentsEntity.ContentsInfo> _downloadList;

	/// <summary>
	/// Post処理.
	/// </summary>
	public void PostData()
	{
		//ローディング表示.
		CommonLoading.Instance.SetLoadingActive(true);
		// Subscribe before sending so the reply is routed here; OnLoadComplete removes the handler
		// again, so the handler runs once per request.
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		Dictionary<string,string> param = new Dictionary<string, string>();
		param.Add("api_name","user_story");
		param.Add("story_id",ApiCommonDto._storyId);
		// Saved so CallbackError can rebuild the same request after a failure.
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
		// Because the handler is removed here, a retry started from a popup button must subscribe
		// again, which CallbackError does.
		HttpManager.Instance.OnLoadComplete -= OnLoadComplete;
		bool resultFlag = false;
		// A failed transport or a null entity leaves resultFlag false and falls through to the
		// connection-error popup below.
		if (result && entity != null)
		{
			if (entity.errorCode == "0")
			{
				try
				{
					// A JSON parse exception is caught and logged, which leaves resultFlag false
					// and shows the same retry popup.
					ApiCommonDto.userStoryInfo = JsonUtility.FromJson<UserStoryDto.UserStoryInfo> (entity.data);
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
				// Server-side errors show the server's own message; OK resends through
				// CallbackError, and cancel skips the story through CallbackErrorCancel.
				CommonLoading.Instance.SystemPopup("確認",entity.errorMsg,CallbackError,CallbackErrorCancel,true,"OK","キャンセル");
				return;
			}
		}

		if (resultFlag)
		{
			//ユニットストーリー.
			if(ApiCommonDto.userStoryInfo.story_type_id == 2)
			{
				//Download.
				CommonLoading.Instance.SetLoadingActive(true);
				// Type 2 stories fetch their content files first; ContentsDownload calls
				// SoundSetting itself once nothing is left to download or every download has
				// succeeded.
				ContentsDownload();
				return;
			}
			else
			{
				//バトルストーリーは再生のみ.
				//ダウンロード必須.
				string path = HttpManager.CreateContentsPath(0,HttpManager.BinaryFileType(ApiCommonDto.userStoryInfo.story_type_id),ApiCommonDto.userStoryInfo.story_id,".bin",ApiCommonDto.userStoryInfo.story_id,string.Empty);
				// Other story types download nothing here. The binary at the path built from
				// story_type_id and story_id must already exist, otherwise the popup lets the user
				// retry the whole request or skip.
				if (File.Exists(path))
				{
					this.SoundSetting();
				}
				else
				{
					CommonLoading.Instance.SystemPopup("確認","再生データが見つかりません\nキャンセルでスキップすることができます",CallbackError,CallbackErrorCancel,true,"OK","キャンセル");
					return;
				}
			}
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認","データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",CallbackError,CallbackErrorCancel,true,"OK","キャンセル");
			return;
		}
	}

	/// <summary>
	/// 音声設定処理.
	/// </summary>
	private void SoundSetting()
	{
		//BGM.
		CriSoundManager.Instance.RegisterCueSheet("CS-BGM-Story");
		// The story BGM sheet above is registered for every story; voice sheets are added only
		// when sound_flag is "1", and only then is the user asked about voice playback.
		if (ApiCommonDto.userStoryInfo.sound_flag == "1")
		{
			//voice.
			CriSoundManager.Instance.RegisterCueSheet("CS-SE-UnitStory"+ApiCommonDto.userStoryInfo.story_id);
			if (ApiCommonDto.userStoryInfo.aduld_flag == "1")
			{
				// Registers one adult cue sheet per entry in unit_list, named by appending the
				// entry to the prefix.
				foreach(var d in ApiCommonDto.userStoryInfo.unit_list)
				{
					CriSoundManager.Instance.RegisterCueSheet("CS-SE-UnitAdult"+d);
				}
			}
			//再生ポップ表示.
			CommonLoading.Instance.SystemPopup("確認","ストーリーの音声を再生しますか？",VoiceOnStartInit,VoiceOffStartInit,true,"OK","キャンセル");
		}
		else
		{
			// Without voice data the popup is skipped, and the scene loads at once with StoryVoice
			// off.
			VoiceOff();
		}
	}

	/// <summary>
	/// ボイスON初期化処理.
	/// </summary>
	public void VoiceOnStartInit()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		// Setting StoryVoice is the only difference from VoiceOffStartInit; both play the same
		// system cue and then load the scene.
		CriSoundManager.Instance.StoryVoice = true;
		SceneLoadManager.ApiToLoadScene(true);
	}

	/// <summary>
	/// ボイスOFF初期化処理.
	/// </summary>
	public void VoiceOffStartInit()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		CriSoundManager.Instance.StoryVoice = false;
		SceneLoadManager.ApiToLoadScene(true);
	}

	/// <summary>
	/// ボイスＯＦＦ処理.
	/// </summary>
	public void VoiceOff()
	{
		// Same as VoiceOffStartInit but without the confirm sound, because no popup button was
		// pressed.
		CriSoundManager.Instance.StoryVoice = false;
		SceneLoadManager.ApiToLoadScene(true);
	}


	/// <summary>
	/// エラー再通信処理.
	/// </summary>
	public void CallbackError()
	{
		CriSoundManager.Instance.PlayCue(2,"CS-SE-System",102);
		// Re-subscribes because OnLoadComplete removed its handler before showing the popup.
		HttpManager.Instance.OnLoadComplete += OnLoadComplete;
		CommonLoading.Instance.SetLoadingActive(true);
		Dictionary<string,string> param = new Dictionary<string, string>();
		//保存されているパラメータをもとに再送信.
		foreach(KeyValuePair<string,string> kvp in _sendValue)
		{
			//送らないパラメータあり.
			if (kvp.Key == "api_name" || kvp.Key == "story_id")
			{
				// Only api_name and story_id are copied from _sendValue, so the resend matches the
				// request made in PostData. The download-failure popup also routes here, which
				// restarts from the story request.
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

		//ストーリーのみ強制終了.
		ApiCommonDto.userStoryInfo = null;
		//バトルからの再生か判別.
		if(SceneManager.GetActiveScene().name == "SCENE_BATTLE")
		{
			//戻り先によって処理分け.
			if(ApiCommonDto.userBattleInfo.view_info.battleStatus == BattleStatus.BATTLE_END)
			{
				//クリア演出に入る.
				ApiCommonDto.userBattleInfo.view_info.wave_end_story_id = "0";
				// In battle, skipping a story due at battle end sets wave_end_story_id to "0" and
				// goes straight to the clear sequence.
				BattleView.Instance.CallBackQuestClear(false);
			}
			else if(ApiCommonDto.userBattleInfo.view_info.battleStatus == BattleStatus.BATTLE_RESULT)
			{
				//リザルトから再生されるStoryAPI実行.
				if(ApiCommonDto._storyToSceneName != string.Empty)
				{
					// After the result screen, moves to the scene stored in _storyToSceneName, or
					// to the start scene when that is empty.
					NextSceneManager._nextSceneName = ApiCommonDto._storyToSceneName;
					NextSceneManager.Instance.NextView();
				}
				else
				{
					//基本はスタート画面.
					//状態変更しないので、そっちの画面に任せる.
					NextSceneManager._nextSceneName = "SCENE_START";
					NextSceneManager.Instance.NextView();
				}
			}
			else
			{
				//以外のバトルフェーズは想定外の為、処理なし.
			}
		}
		else if(SceneManager.GetActiveScene().name == "SCENE_OPENING")
		{
			//チュートリアルAPI実行.
			OpeningSceneManager.Instance.CallTutorialApi();
		}
		else
		{
			//ストーリー中のステータス確認.
			if (ApiCommonDto.userBattleInfo != null)
			{
				// Outside the battle and opening scenes, a battle with status BATTLE_START is
				// resumed by loading the battle scene; any other status does nothing.
				if(ApiCommonDto.userBattleInfo.view_info.battleStatus == BattleStatus.BATTLE_START)
				{
					//バトル再開處理.
					SceneLoadManager._sceneName = "SCENE_BATTLE";
					SceneLoadManager.ApiToLoadScene(true);
				}
			}
			else
			{
				// With no battle info, ApiToLoadScene is called with false rather than the true
				// used on success.
				SceneLoadManager.ApiToLoadScene(false);
			}
		}
	}


	/// <summary>
	/// コンテンツダウンロード処理.
	/// </summary>
	public void ContentsDownload()
	{

		int fileCount = 0;
		// An empty contents_list skips the loop and leaves fileCount at 0, so the story goes
		// straight to SoundSetting.
		if (0 < ApiCommonDto.userStoryInfo.contents_list.Count)
		{
			bool makeFlag = true;
			string path = string.Empty;
			string baseP = string.Empty;
			_downloadList = new List<ContentsEntity.ContentsInfo>();
			foreach(var c in ApiCommonDto.userStoryInfo.contents_list)
			{
				makeFlag = true;
				//フォルダ生成先のパス.
				baseP = StreamingAssetsHelper.GetDownloadPath() + c.directory;
				//ファイル名
				path = baseP + c.file_name;

				//Hashチェック.
				if (File.Exists(path))
				{
					//存在している場合は、Hash確認のみ.
					makeFlag = false;
					// An existing file is queued again only if its MD5 differs from file_hash; a
					// missing file is always queued. Because the list is rebuilt this way on every
					// call, a retry pass downloads only files that are still missing or
					// mismatched.
					if(HttpManager.Instance.CalcMd5(path) != c.file_hash) makeFlag = true;
				}

				if(!makeFlag)
				{
					continue;
				}
				_downloadList.Add(c);
			}

			//ダウンロード数確認.
			if (0 < _downloadList.Count)
			{
				fileCount = _downloadList.Count;

				// These counters are reset at the start of each pass; _retryCount is not reset
				// here, so retries add up across passes.
				_loadingNowCount = 0;
				_errorCount = 0;
				_loadingMaxCount = _downloadList.Count;
				//小数点第２.
				string check = ((float)_loadingNowCount / (float)_loadingMaxCount * 100f).ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
				//小数のフォント変更
				string txt = string.Format("{0}<size=30>.{1}%</size>",check.Split('.')[0],check.Split('.')[1]);
				// Shows 0% before the first file. With 0 of 3 files, the N2 string "0.00" is split
				// at the dot into "0" and "00", which gives "0<size=30>.00%</size>" with the
				// decimals in a smaller size.
				CommonLoading.Instance.SetProgressText(txt);
				//ダウンロード開始.
				DownloadExec(_downloadList[_loadingNowCount]);
			}
		}

		if (fileCount == 0)
		{
			//ダウンロードリストが存在しない場合は、ストーリーシーン移動.
			this.SoundSetting();
		}
	}

	/// <summary>
	/// ダウンロード通信開始.
	/// </summary>
	/// <param name="contents">Download data.</param>
	private void DownloadExec(ContentsEntity.ContentsInfo contents)
	{
		//フォルダ生成先のパス.
		string baseP = StreamingAssetsHelper.GetDownloadPath () + contents.directory;
		//ファイル名
		string fullP = baseP + contents.file_name;
		string url = HttpManager.GetDownloadUrl(contents);

		//ファイルダウンロードの終了通知を受け取るイベント.
		HttpManager.Instance.OnContentsLoadComplete += DownloadFinish;
		//ディレクトリがなければ作成
		if(contents.file_path != string.Empty)
		{
			// The target folder is created when needed. An entry with an empty file_path skips the
			// request and is reported straight to DownloadFinish as a failure.
			if (!System.IO.Directory.Exists (baseP))
				System.IO.Directory.CreateDirectory (baseP);
			//ダウンロード通信.
			HttpManager.Instance.ContentsWebRequest(url,fullP,contents.file_hash,contents.release_id);
		}
		else
		{
			DownloadFinish(false,"file path error",fullP,contents.release_id);
		}
	}

	/// <summary>
	/// ダウンロード完了処理.
	/// </summary>
	/// <param name="result"></param>
	/// <param name="msg"></param>
	/// <param name="savePath"></param>
	/// <param name="releaseId"></param>
	public void DownloadFinish(bool result,string msg,string savePath,string releaseId)
	{
		//通知イベントを破棄する.
		HttpManager.Instance.OnContentsLoadComplete -= DownloadFinish;

		// Success needs a non-empty savePath and releaseId as well as a true result; anything else
		// goes to the error branch.
		if(result && savePath != string.Empty && releaseId != string.Empty)
		{
			_loadingNowCount++;
			// Example: after the first of 3 files, 1/3*100 is 33.333..., which is formatted
			// "33.33" and shown as "33<size=30>.33%</size>".
			string check = ((float)_loadingNowCount / (float)_loadingMaxCount * 100f).ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
			//小数のフォント変更
			string txt = string.Format("{0}<size=30>.{1}%</size>",check.Split('.')[0],check.Split('.')[1]);
			CommonLoading.Instance.SetProgressText(txt);

			if (_loadingNowCount == _loadingMaxCount)
			{
				if(_errorCount == 0)
				{
					Debug.Log("Download All Finish");
					//エラーがなければ終了.
					StartCoroutine(WaitActionTimeHelper.deferredInvoke(0.3f, () =>
					{
						CommonLoading.Instance.SetLoadingActive(false);
						CommonLoading.Instance.SetProgressText(string.Empty);
						// After the last file, waits 0.3 seconds with 100% shown before hiding the
						// overlay, clearing the text and starting sound setup.
						this.SoundSetting();
					}));
				}
				else
				{
					//エラーがあれば、リトライ処理.
					CommonLoading.Instance.SetLoadingActive(false);

					// With _retryMaxCount at 2 and a <= check, up to three further passes run
					// before the failure popup appears.
					if(_retryCount <= _retryMaxCount)
					{
						_retryCount++;
						//リスト自体は破棄なしなので、リトライ可能.
						ContentsDownload();
					}
					else
					{
						Debug.LogError("DownloadF Faild !!");
						// This popup has no cancel handler; OK goes to CallbackError, which
						// resends the story request.
						CommonLoading.Instance.SystemPopup("確認","ファイルのダウンロードまたは保存に\n失敗しました\n起動画面に戻ります",CallbackError,null,true,"OK","キャンセル");
					}
				}
			}
			else
			{
				//次のファイルダウンロード開始
				DownloadExec(_downloadList[_loadingNowCount]);
			}
		}
		else
		{
			//ダウンロードもしくは、保存に失敗.
			Debug.LogError("DownloadFinish Faild : " + msg);
			_errorCount++;
			//エラーでも完了にカウント.
			if (_errorCount == _loadingMaxCount)
			{
				CommonLoading.Instance.SetProgressText(string.Empty);
				//最後のファイル.
				if(_retryCount <= _retryMaxCount)
				{
					// Starts a retry pass once the error count reaches the number of files in this
					// pass, under the same limit as above.
					_retryCount++;
					//リスト自体は破棄なしなので、リトライ可能.
					ContentsDownload();
				}
				else
				{
					Debug.LogError("DownloadF Faild !!");
					CommonLoading.Instance.SetLoadingActive(false);
					CommonLoading.Instance.SystemPopup("確認","ファイルのダウンロードまたは保存に\n失敗しました\n起動画面に戻ります",CallbackError,null,true,"OK","キャンセル");
				}
			}
			else
			{
				//次のファイルダウンロード開始
				DownloadExec(_downloadList[_loadingNowCount]);
			}
		}
	}
		
}
