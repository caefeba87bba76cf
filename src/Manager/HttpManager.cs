/*
 * Sends encrypted JSON API calls through BestHTTP to one POST endpoint, downloads content and
 * binary files with UnityWebRequest, and builds local or remote content paths. Request adds the
 * session fields held in static members to the caller's dictionary, encrypts the JSON and sends
 * it. ApiResult then sorts the outcome: three error codes go to popups whose button callbacks
 * return to the start scene or open the store, a failed call is resent once unless its api_name is
 * on a fixed list, and every other outcome raises OnLoadComplete. Content downloads report through
 * OnContentsLoadComplete after an MD5 check, while binary loads and the path builders try local
 * files first and fall back to URLs. SaveUserId must run before any call with isApi true can be
 * sent.
 */
namespace Manager
{
	using TORVATRA.Unity.Json;
	using Helper;
	using Entity;
	using UnityEngine;
	using UnityEngine.Networking;
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine.SceneManagement;
	using UnityEngine.Events;
	using BestHTTP;

	/// <summary>
	/// Start keeps this object across scene loads, and one instance serves every API call, so
	/// _retryCount and the static fields are shared by all requests in flight.
	/// </summary>
	public class HttpManager : SingletonMonoBehaviourFast<HttpManager> 
	{
		/// <summary>
		/// Sent as app_id with every API request.
		/// </summary>
		public static string appId = "3";
		public static string viewerId = "";
		public static string userName = "";
		public static string _userId = "";
		private string _jsonData = string.Empty;
		/// <summary>
		/// When true, Request adds mobile_flag=1 to the payload.
		/// </summary>
		public static bool _isMobile = false;
		public static bool _torvatraLogin = false;
		public GameObject _TorvatraNavi;
		/// <summary>
		/// Filled from store_url on an error code 10002 response and opened by CallbackForceUpdate.
		/// </summary>
		private static string _storeUrl = "";
		private HTTPRequest _request = null;
		private HTTPResponse _response = null;
		/// <summary>
		/// Holds 0 before a request's first send and 1 after its single automatic resend; once it
		/// is 1, ApiResult delivers the result even if the resend failed too.
		/// </summary>
		private int _retryCount = 0;

		/// <summary>
		/// 処理が完了したときに実行されるdelegateの定義
		/// </summary>
		public delegate void OnCompleteDelegate(bool result, ApiCommonDto.ResultInfo resultEntity);
		/// <summary>
		/// 処理が完了したときに実行されるdelegateの定義
		/// </summary>
		public delegate void OnContentsCompleteDelegate(bool result, string msg, string savePath = "", string releaseId = "");
		/// <summary>
		/// 処理が完了したときに実行されるdelegateの定義
		/// </summary>
		/// <param name="texture">テクスチャ。リトライ等で失敗したときはnull</param>
		public delegate void OnTextureCompleteDelegate(Texture2D texture);
		/// <summary>
		/// 処理が完了したときに実行されるdelegateの定義
		/// </summary>
		/// <param name="data">バイナリデータ。リトライ等で失敗したときはnull</param>
		public delegate void OnBinaryCompleteDelegate(byte[] data);
		/// <summary>
		/// WebRequestClassが完了したときに実行されるdelegate
		/// </summary>
		public event OnCompleteDelegate OnLoadComplete;
		/// <summary>
		/// WebRequestClassが完了したときに実行されるdelegate
		/// </summary>
		public event OnContentsCompleteDelegate OnContentsLoadComplete;
		/// <summary>
		/// WebRequestClassが完了したときに実行されるdelegate
		/// </summary>
		public event OnTextureCompleteDelegate OnTextureLoadComplete;
		/// <summary>
		/// WebRequestClassが完了したときに実行されるdelegate
		/// </summary>
		public event OnBinaryCompleteDelegate OnBinaryLoadComplete;

		/// <summary>
		/// 絶対潰えさせない
		/// </summary>
		private void Start()
		{
			// Keeps the manager through scene loads, so its events and static session values
			// survive transitions.
			DontDestroyOnLoad(this.gameObject);
			this.gameObject.AddComponent<TorvatraApiHelper>();
		}

		/// <summary>
		/// ユーザーIDの保存
		/// </summary>
		public void SaveUserId(string userId)
		{
			// Request sends _userId. The preference is written only when needed, and a change of
			// user clears quest_chapter_id: saved "A" then "B" writes "B" and empties the chapter,
			// while saved "A" then "A" writes nothing.
			_userId = userId;
			string savedUserId = PlayerPrefs.GetString("common_user_id", string.Empty);
			if (savedUserId != string.Empty)
			{
				if(savedUserId != userId)
				{
					PlayerPrefs.SetString("common_user_id", userId);
					PlayerPrefs.SetString("quest_chapter_id", string.Empty);
				}
			}
			else
			{
				PlayerPrefs.SetString("common_user_id", userId);
			}
		}

		/// <summary>
		/// リクエスト送信した前提のリザルト結果受け取り
		/// </summary>
		public void CallbackError()
		{
			// Button callback for the missing-user popup in Request; it only hides the loading
			// indicator, since nothing was sent.
			CommonLoading.Instance.SetLoadingActive(false);
		}
 
		/// <summary>
		/// リクエスト送信した前提のリザルト結果受け取り
		/// </summary>
		public void CallbackSession()
		{
			// Popup callback for error code 10003; plays a system sound cue and returns to
			// SCENE_START through NextSceneManager unless that scene is already active.
			CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
			if (SceneManager.GetActiveScene().name != "SCENE_START")
			{
				NextSceneManager._nextSceneName = "SCENE_START";
				NextSceneManager.Instance.NextView();
			}
		}
		
		/// <summary>
		/// リクエスト送信した前提のリザルト結果受け取り
		/// </summary>
		public void CallbackMaintenace()
		{
			// Same steps as CallbackSession, used for error code 10001.
			CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
			if (SceneManager.GetActiveScene().name != "SCENE_START")
			{
				NextSceneManager._nextSceneName = "SCENE_START";
				NextSceneManager.Instance.NextView();
			}
		}

		/// <summary>
		/// リクエスト送信した前提のリザルト結果受け取り
		/// </summary>
		public void CallbackForceUpdate()
		{
			// Opens the store_url that ApiResult saved for error code 10002.
			Application.OpenURL(_storeUrl);
		}

		/// <summary>
		/// Adds the common fields to the caller's dictionary in place, so that dictionary must not
		/// already hold any of these keys, since Dictionary.Add throws on a duplicate. The caller
		/// supplies api_name, which ApiResult reads when it decides whether to resend.
		/// </summary>
		public void Request(Dictionary<string, string> sendValue, bool isApi = true)
		{
			HTTPRequest request = new HTTPRequest(new Uri(EnvironmentManager.ApiURI(string.Empty)), HTTPMethods.Post, ApiResult);
			// With isApi true and no user id from SaveUserId, a popup is shown and nothing is
			// sent, so neither ApiResult nor OnLoadComplete runs for this call.
			if (_userId == string.Empty && isApi)
			{
				CommonLoading.Instance.SystemPopup("確認", "正常に情報が送信されませんでした", CallbackError, null);
				return;
			}
			sendValue.Add("user_id", _userId);
			sendValue.Add("platform_id", EnvironmentManager.PlatformId().ToString());
			sendValue.Add("sub_platform_id", EnvironmentManager.SubPlatformId().ToString());
			sendValue.Add("version", DeviceHelper.AppVersion());
			sendValue.Add("app_id", appId);
			sendValue.Add("viewer_id", viewerId);
			sendValue.Add("session_time", ApiCommonDto.sessionTime);
			sendValue.Add("request_format", "json");
			if(_isMobile) sendValue.Add("mobile_flag", "1");

			// Each new call starts with no resend used.
			_retryCount = 0;
			// The payload is serialized to JSON, passed through AES256Cipher.AES_encrypt and sent
			// as the single form field json_data.
			_jsonData = JsonMapper.ToJson(sendValue).ToString();
			_jsonData = AES256Cipher.AES_encrypt(_jsonData, "YOUR_32_CHARACTER_AES_KEY_HERE__");
			// Tag keeps the full dictionary and the encrypted text, so ApiResult can read api_name
			// and resend the same body without rebuilding it.
			request.Tag = new KeyValuePair<Dictionary<string, string>, string>(sendValue, _jsonData);
			WWWForm form = new WWWForm();
			form.AddField("json_data", _jsonData);
			request.SetFields(form);
			string systemInfo = SystemInfo.operatingSystem;
			// User-Agent carries the operating system string.
			request.SetHeader("User-Agent", systemInfo);
			// The first attempt waits up to 60 seconds; the resend in ApiResult uses 30.
			request.Timeout = TimeSpan.FromSeconds(60);
			request.Send();
		}

		/// <summary>
		/// BestHTTP callback for both the first send and the resend. result is true only for an
		/// HTTP 200 whose body parses. reqAfterAction false means a popup takes over and
		/// OnLoadComplete is not raised. doneRetry marks a failure as eligible for one resend.
		/// </summary>
		void ApiResult(HTTPRequest request, HTTPResponse response)
		{
			bool result = false;
			bool doneRetry = false;
			bool reqAfterAction = true;
			ApiCommonDto.ResultInfo results = null;
			string log = "ApiResult";
			switch (request.State)
			{
				case HTTPRequestStates.Finished:
					Debug.Log(log + "\nResponseCode : " + response.StatusCode + "\n" + response.DataAsText);
					if (response.StatusCode == 200)
					{
						result = true;
						string resultText = response.DataAsText;
						try
						{
							// A body that does not parse throws and is handled by the catch below
							// as a retryable failure. Any errorCode other than the three checked
							// here reaches OnLoadComplete with result true, and the subscriber
							// reads it from results.
							results = JsonUtility.FromJson<ApiCommonDto.ResultInfo>(resultText);
							if (results.errorCode == "10003")
							{
								reqAfterAction = false;
								CommonLoading.Instance.SetLoadingActive(false);
								// Subtracts the event's current invocation list from the
								// singleton's OnLoadComplete before the popup is shown; the
								// popup's button callback then decides what happens next.
								SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;
								CommonLoading.Instance.SystemPopup("確認", results.errorMsg, CallbackSession, null);
							}
							else if (results.errorCode == "10001")
							{
								reqAfterAction = false;
								CommonLoading.Instance.SetLoadingActive(false);
								SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;
								CommonLoading.Instance.SystemPopup("確認", results.errorMsg, CallbackMaintenace, null);
							}
							else if (results.errorCode == "10002")
							{
								reqAfterAction = false;
								CommonLoading.Instance.SetLoadingActive(false);
								SingletonMonoBehaviourFast<HttpManager>.Instance.OnLoadComplete -= OnLoadComplete;
								// Saved before the popup so CallbackForceUpdate can open it when
								// the button is pressed.
								_storeUrl = results.store_url;
								CommonLoading.Instance.SystemPopup("確認", results.errorMsg, CallbackForceUpdate, null);
							}
						}
						catch (Exception error)
						{
							log = "JsonError!";
							Debug.LogError(error.Message);
							result = false;
							doneRetry = true;
						}
					}
					else
					{
						// Any status other than 200 counts as a retryable failure with result
						// false.
						log = "ErrorResponse : " + response.StatusCode;
						doneRetry = true;
					}
					break;
				default:
					switch (request.State)
					{
						case HTTPRequestStates.Error:
							log = "Request Finished with Error! " + (request.Exception != null ? (request.Exception.Message + "\n" + request.Exception.StackTrace) : "No Exception");
							Debug.LogError(log);
							doneRetry = true;
							break;
						// An aborted request is not resent; it is reported at once with result
						// false.
						case HTTPRequestStates.Aborted:
							log = "Request Aborted!";
							Debug.LogWarning(log);
							break;
						case HTTPRequestStates.ConnectionTimedOut:
							log = "Connection Timed Out!";
							Debug.LogError(log);
							doneRetry = true;
							break;
						case HTTPRequestStates.TimedOut:
							log = "Processing the request Timed Out!";
							Debug.LogError(log);
							doneRetry = true;
							break;
					}
					break;
			}

			// Example: a first attempt times out, so doneRetry is true and _retryCount is 0, and
			// it is resent with _retryCount set to 1. If that resend also fails, the 1 ==
			// _retryCount check delivers result false. A resend that succeeds reaches
			// OnLoadComplete through the same check.
			if (reqAfterAction)
			{
				//再処理
				if (false == doneRetry || 1 == _retryCount)
				{
					_retryCount = 0;
					OnLoadComplete(result, results);
				}
				else
				{
					var sent = (KeyValuePair<Dictionary<string, string>, string>)request.Tag;
					// The listed api_name values are never resent; a failure on one of them is
					// reported straight away.
					string apiName = sent.Key["api_name"];
					if (apiName == "user_gacha_exec" || apiName == "user_gift_get" || apiName == "user_item_sell" || apiName == "user_mission_reward" ||
						apiName == "user_quest_continue" || apiName == "user_shop_buy" || apiName == "user_tutorial_update" || apiName == "user_unit_awake" ||
						apiName == "user_unit_lvup" || apiName == "user_weapon_awake" || apiName == "user_weapon_lvup")
					{
						_retryCount = 0;
						OnLoadComplete(result, results);
					}
					else
					{
						_retryCount = 1;
						Debug.Log("1回は自動で再処理");
						// The resend reuses the same HTTPRequest and the stored encrypted body, so
						// session_time and every other field keep the values from the first
						// attempt.
						WWWForm form = new WWWForm();
						form.AddField("json_data", sent.Value);
						request.SetFields(form);
						request.Timeout = TimeSpan.FromSeconds(30);
						request.Send();
					}
				}
			}
		}

		/// <summary>
		/// コンテンツ取得
		/// </summary>
		public void ContentsWebRequest(string downloadUrl, string savePath, string hash, string releaseId)
		{
			// Runs the download as a coroutine on this object; the result arrives only through
			// OnContentsLoadComplete.
			StartCoroutine(WebRequestResult(downloadUrl, savePath, hash, releaseId));
		}

		private IEnumerator WebRequestResult(string downloadUrl, string savePath, string hash, string releaseId)
		{
			bool isDetectionFileInfo = true;
			if (string.IsNullOrEmpty(savePath))
			{
				OnContentsLoadComplete(false, "Invalid save path");
				yield break;
			}
			UnityWebRequest request = UnityWebRequest.Get(downloadUrl);
			// Saves ending in .usm get an octet-stream Content-Type header on the GET.
			if (Path.GetExtension(savePath) == ".usm")
			{
				request.SetRequestHeader("Content-Type", "application/octet-stream");
			}

			yield return request.SendWebRequest();
			// An HTTP or network error, or any status other than 200, is reported as a failure
			// with the request's error text, and nothing is written.
			if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
			{
				OnContentsLoadComplete(false, request.error);
			}
			else
			{
				string dirPath = Path.GetDirectoryName(savePath);
				if (!Directory.Exists(dirPath))
				{
					Directory.CreateDirectory(dirPath);
				}
				// Overwrites any existing file at savePath; the loop below yields one frame at a
				// time until the file can be seen.
				File.WriteAllBytes(savePath, request.downloadHandler.data);
				while (!File.Exists(savePath))
				{
					yield return File.Exists(savePath) == isDetectionFileInfo;
				}

				// CalcMd5 returns uppercase hex with no separators and this comparison is
				// case-sensitive, so hash must be in that form: digest bytes AB 0C become "AB0C".
				// On a mismatch the written file is kept and a failure is reported with the same
				// savePath and releaseId.
				if (CalcMd5(savePath) == hash)
				{
					OnContentsLoadComplete(true, "Streaming finished!", savePath, releaseId);
				}
				else
				{
					Debug.Log(savePath);
					Debug.Log(CalcMd5(savePath));
					Debug.Log(hash);
					Debug.LogError("OnContentsLoadComplete Faild");
					OnContentsLoadComplete(false, "Streaming finished!", savePath, releaseId);
				}
			}
		}

		/// <summary>
		/// バイナリ読み込み
		/// </summary>
		/// <param name="fileLoadType">fileLoadType　0:バイナリ、1：URL</param>
		/// <param name="savePath">URL Or パス</param>
		/// <param name="callbackAction">読込完了イベント</param>
		public void BinaryLoad(int fileLoadType, string savePath, UnityAction<byte[]> callbackAction = null)
		{
			// Calls back at once with the file's bytes on a local hit, and with null for an empty
			// path or for a path that neither loads locally nor looks like a URL; otherwise the
			// bytes arrive later from BinaryWebRequest.
			byte[] binaryData = null;
			if (savePath == string.Empty)
			{
				if (callbackAction != null) callbackAction(binaryData);
				return;
			}

			if (File.Exists(savePath) && fileLoadType==0)
			{
				binaryData = HttpManager.LoadBinaryData(savePath);
				if (callbackAction != null) callbackAction(binaryData);
			}
			else
			{
				if (savePath.IndexOf("http://") < 0 && savePath.IndexOf("https://") < 0)
				{
					if (callbackAction != null) callbackAction(binaryData);
					return;
				}
				StartCoroutine(BinaryWebRequest(fileLoadType, savePath, callbackAction));
			}
		}

		/// <summary>
		/// 非DLテクスチャ取得
		/// </summary>
		private IEnumerator BinaryWebRequest(int fileLoadType, string downloadUrl, UnityAction<byte[]> callbackAction = null)
		{
			// On success the bytes are also written to the local path that
			// EnvironmentManager.UrlToLocalPath derives from the URL; on failure the callback gets
			// null.
			UnityWebRequest request = UnityWebRequest.Get(downloadUrl);
			yield return request.SendWebRequest();
			byte[] binaryData = null;
			if (request.isHttpError || request.isNetworkError || request.responseCode != 200)
			{
				Debug.LogError("BinaryWebRequest : " + request.error);
			}
			else
			{
				binaryData = request.downloadHandler.data;
				string savePath = EnvironmentManager.UrlToLocalPath(downloadUrl);
				File.WriteAllBytes(savePath, request.downloadHandler.data);
			}
			if (callbackAction != null) callbackAction(binaryData);
		}

		/// <summary>
		/// コンテンツ保存先彼岸パス作成
		/// </summary>
		public static string CreateContentsPath(int fileLoadType, int fileTypeId, string imageId, string extention, string subFolder = "", string option="")
		{
			// Returns a local file path when fileLoadType is 0 and that file exists, and otherwise
			// a content URL with ?ver= and ApiCommonDto.contentsTime appended, so a new contents
			// time gives a new URL. For most types a fileLoadType other than 0 or 1 leaves
			// savePath empty, which LoadTexture and BinaryLoad treat as a failed load.
			string savePath = string.Empty;
			string fileName = string.Empty;

			// fileName is imageId plus option, with a prefix for types 1, 2 and 60; types 2, 3 and
			// 5 always build a URL whatever fileLoadType is.
			if (fileTypeId == 1)
			{
				fileName = "news_" + imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath))
					{
						// When a news file is missing, its download folder is created before the
						// path switches to the URL.
						string downloadPath = EnvironmentManager.AppLocalPath(fileTypeId, string.Empty, string.Empty, subFolder);
						if (!Directory.Exists(downloadPath))
						{
							Directory.CreateDirectory(downloadPath);
						}
						fileLoadType = 1;
					}
				}
				if (fileLoadType == 1)
				{
					// Example: imageId "12" with an empty option gives news_12, and the URL ends
					// with ?ver= and the current contents time.
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
		
			}
			else if (fileTypeId == 2)
			{
				fileName = "home_banner_" + imageId + option;
				savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;

			}
			else if (fileTypeId == 3)
			{
				fileName = imageId + option;
				savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				Debug.Log("fileName : "+ subFolder + "/" + fileName + extention);

			}
			else if (fileTypeId == 5)
			{
				fileName = imageId + option;
				savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				Debug.Log("fileName : " + subFolder + "/" + fileName + extention);

			}
			else if (fileTypeId == 50)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 6 || fileTypeId == 7 || fileTypeId == 8)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 10 || fileTypeId == 11 || fileTypeId == 30)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath))
					{
						fileLoadType = 1;
						Debug.LogError("URL load change : " + fileName + "\n" + savePath);
					}
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 20 || fileTypeId == 40)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					// Types 20 and 40 ignore subFolder. When the local file is missing, type 20
					// switches to the local path of a fixed image id without checking that it
					// exists and keeps fileLoadType 0, while type 40 falls back to the URL.
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, string.Empty);
					if (!File.Exists(savePath))
					{
						Debug.LogError("URL load change : " + fileName + "\n" + savePath);
						if (fileTypeId == 20)
						{
							imageId = "320811";
							fileName = imageId + option;
							savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, string.Empty);
						}
						else
						{
							fileLoadType = 1;
						}
					}
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, string.Empty) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 60)
			{
				// Type 60 picks a prefix by subFolder: subFolder "quest" with imageId "7" gives
				// quest_map_7, and an unknown subFolder uses the bare id.
				if (subFolder == "home")
				{
					fileName = "home_bg_" + imageId + option;
				}
				else if (subFolder == "login_bonus")
				{
					fileName = "login_bonus_" + imageId + option;
				}
				else if (subFolder == "quest")
				{
					fileName = "quest_map_" + imageId + option;
				}
				else if (subFolder == "battle")
				{
					fileName = "battle_bg_" + imageId + option;
				}
				else
				{
					fileName = imageId + option;
				}
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 70)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else if (fileTypeId == 90)
			{
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					// Type 90 uses the platform id as the folder in both the local path and the
					// URL, instead of subFolder.
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, EnvironmentManager.PlatformId().ToString());
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, EnvironmentManager.PlatformId().ToString()) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			else
			{
				// Every other type id, including the 0 that BinaryFileType can return, uses the
				// bare name with the usual local-then-URL fallback.
				fileName = imageId + option;
				if (fileLoadType == 0)
				{
					savePath = EnvironmentManager.AppLocalPath(fileTypeId, fileName, extention, subFolder);
					if (!File.Exists(savePath)) fileLoadType = 1;
				}
				if (fileLoadType == 1)
				{
					savePath = EnvironmentManager.WebGlContentURI(fileTypeId, fileName, extention, subFolder) + "?ver=" + ApiCommonDto.contentsTime;
				}
			}
			
			return savePath;
		}

		/// <summary>
		/// コンテンツダウンロードURL作成
		/// </summary>
		public static string GetDownloadUrl(ContentsEntity.ContentsInfo contents)
		{
			// Returns empty for null contents; otherwise file_url with ?release_id= and the
			// release id appended.
			string downloadUrl = string.Empty;
			if (contents != null)
			{
				downloadUrl = contents.file_url + "?release_id=" + contents.release_id;
			}
			return downloadUrl;
		}

		/// <summary>
		/// コンテンツUSMパスを取得関数
		/// </summary>
		public static string GetUsmPath(ContentsEntity.ContentsInfo contents)
		{
			string savePath = string.Empty;
			// file_path is joined to the download root by plain concatenation. IsUnderDirectory
			// then rejects any result that resolves outside that root, such as one with ..
			// segments, and a rejected path is logged and returned as empty.
			string basePath = StreamingAssetsHelper.GetDownloadPath();
			savePath = basePath + contents.file_path;
			if (!IsUnderDirectory(basePath, savePath))
			{
				Debug.LogError("GetUsmPath\n" + contents.file_path);
				return string.Empty;
			}
			return savePath;
		}

		/// <summary>
		/// Both paths are made absolute and the root gets a trailing separator, so base /d/dl
		/// accepts /d/dl/a but not /d/dl2/a. The ordinal match is case-sensitive, and any exception
		/// during path resolution counts as outside.
		/// </summary>
		private static bool IsUnderDirectory(string basePath, string path)
		{
			try
			{
				// Example: base /d/dl and path /d/dl/../x resolve to /d/dl/ and /d/x, so the check
				// fails. An empty base means the current directory.
				string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
				if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					root += Path.DirectorySeparatorChar;
				}
				return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// コンテンツAtomPath取得
		/// </summary>
		public static string GetAtomPath(ContentsEntity.ContentsInfo contents)
		{
			// Same root check as GetUsmPath, but null contents is logged and returns empty.
			string savePath = string.Empty;
			if (contents != null)
			{
				string basePath = StreamingAssetsHelper.GetDownloadPath();
				savePath = basePath + contents.file_path;
				if (!IsUnderDirectory(basePath, savePath))
				{
					Debug.LogError("GetAtomPath\n" + contents.file_path);
					savePath = string.Empty;
				}
			}
			else
			{
				Debug.LogError("GetAtomPath\nContents情報なし\nアップロードファイルを確認しましょう");
			}
			return savePath;
		}

		/// <summary>
		/// コンテンツUSMTemp読込
		/// </summary>
		public static string TempLoadFile(ContentsEntity.ContentsInfo contents)
		{
			// Returns the resolved path only when it stays under the download root and the file
			// already exists; every other case returns empty.
			if (contents != null)
			{
				string basePath = StreamingAssetsHelper.GetDownloadPath();
				string savePath = basePath + contents.file_path;
				if (IsUnderDirectory(basePath, savePath) && File.Exists(savePath))
				{
					return savePath;
				}
			}
			else
			{
				Debug.LogError("TempLoadFile\nContents情報なし\nアップロードファイルを確認しましょう");
			}
			return string.Empty;
		}

		/// <summary>
		/// Hashes the whole file with MD5 and returns the digest as 32 uppercase hex characters.
		/// FileShare.Read lets other readers keep the file open, and a missing file makes File.Open
		/// throw.
		/// </summary>
		public string CalcMd5(string path)
		{
			var hashMD5 = string.Empty;
			using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(fs);
				hashMD5 = BitConverter.ToString(hash).Replace("-", "");
				fs.Close();
			}
			return hashMD5;
		}

		public static byte[] LoadBinaryData(string path)
		{
			// FileMode.Open throws on a missing file, so callers check File.Exists first. The
			// whole file is read in one call, and closing the reader also closes the stream.
			var fileStream = File.Open(path, FileMode.Open);
			var binaryReader = new BinaryReader(fileStream);
			var binaryData = binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
			binaryReader.Close();
			return binaryData;
		}

		/// <summary>
		/// Maps story types 1, 2 and 3 to file type ids 6, 7 and 8, which CreateContentsPath
		/// handles together; any other value gives 0.
		/// </summary>
		public static int BinaryFileType(int storyType)
		{
			int fileTypeId = 0;
			if (storyType == 1)
			{
				fileTypeId = 6;
			}
			if (storyType == 2)
			{
				fileTypeId = 7;
			}
			if (storyType == 3)
			{
				fileTypeId = 8;
			}
			return fileTypeId;
		}

		/// <summary>
		/// Firebase Messaging handler; stores the registration token in PlayerPrefs under
		/// device_token, replacing any earlier one.
		/// </summary>
		public void OnTokenReceived(object sender, Firebase.Messaging.TokenReceivedEventArgs token)
		{
			Debug.Log("Received Registration Token: " + token.Token);
			PlayerPrefs.SetString("device_token", token.Token);
		}

		/// <summary>
		/// Only logs the sender of an incoming message.
		/// </summary>
		public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
		{
			Debug.Log("Received a new message from: " + e.Message.From);
		}
	}
}
