/*
 * Runs the startup content download and a unit showcase that is shown while it runs. DownloadCheck
 * compares each server contents entry with the local file by MD5 and queues missing or changed
 * files. After an optional size confirmation, DownloadStart fetches the queued files one at a
 * time. DownloadFinish is the HttpManager completion callback: it advances the index, re-runs the
 * whole check on errors and finally hands off to NextView. The counters and _downloadList are
 * shared by these calls and reset by each DownloadCheck, while the introduction methods cycle five
 * units through Spine animation callbacks and fade tweens, guarded by _changeUnit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;
using Spine;
using Spine.Unity;
using uTools;
using Manager;
using Helper;

public class DownloadView : SingletonMonoBehaviourFast<DownloadView> {

	[SerializeField] GameObject _LoadingSlider;
	[SerializeField] GameObject _LoadingText;
	[SerializeField] GameObject _UnitImage;
	[SerializeField] GameObject _UnitAnimation;
	[SerializeField] GameObject _UnitName;
	[SerializeField] GameObject _ProfileText;

	/// <summary>
	/// Total bytes queued in the current pass; it is not reduced as files finish, so the progress
	/// text always shows the pass total.
	/// </summary>
	private float _loadingSize = 0f;
	private int _loadingMaxCount = 0;
	/// <summary>
	/// Index of the next file to fetch; it only moves on success, so DownloadFinish compares it
	/// with _loadingMaxCount to detect the end of the pass.
	/// </summary>
	private int _loadingNowCount = 0;
	/// <summary>
	/// Failed completions in this pass; a pass that ends with any error triggers a re-check instead
	/// of finishing.
	/// </summary>
	private int _errorCount = 0;
	/// <summary>
	/// A re-check runs while _retryCount is at most this value, so with 2 there are up to three
	/// re-checks (count 0, 1, 2) before the failure popup.
	/// </summary>
	private static int _retryMaxCount = 2;
	private int _retryCount = 0;
	private List<Entity.ContentsEntity.ContentsInfo> _downloadList;
	/// <summary>
	/// Index 0 to 4 into the DownloadConstants name, profile and unit id lists.
	/// </summary>
	private int _introKey;
	/// <summary>
	/// True when the current unit's Spine bundle exists on disk; decides whether the attack chain
	/// and the move-out animation run.
	/// </summary>
	private bool _spineUnit;
	private bool _isSound;
	/// <summary>
	/// True while a unit is being swapped: taps are ignored and animation callbacks stop chaining.
	/// It starts true, so nothing runs until OnProfile clears it.
	/// </summary>
	private bool _changeUnit = true;

	// Use this for initialization
	void Start () {
		_LoadingText.GetComponent<Text> ().text = "Download data check ...";
		// The slider starts full, and SetLoadingStatus leaves it that way until at least one file
		// has completed.
		_LoadingSlider.GetComponent<Slider> ().value = 1;
	}

	//ファイルチェックしてダウンロード対象を抽出
	public void DownloadCheck(bool isConfirm = true) {
		foreach(string downloadDir in FileConstants.localDirList){
			string downloadPath =  StreamingAssetsHelper.GetDownloadPath() + downloadDir;
			if(!Directory.Exists(downloadPath)){
				Directory.CreateDirectory(downloadPath);
			}
		}

		// Reset the pass counters so that a retry entering here does not carry counts from the
		// previous pass.
		_loadingSize = 0;
		_loadingMaxCount = 0;
		_loadingNowCount = 0;
		_errorCount = 0;

		int fileCount = 0;

		// With an empty contents list, fileCount stays 0 and the method falls through to the File
		// Check OK path.
		if(0 < Entity.ApiCommonDto.downloadInfo.contents_list.Count) {
			bool challengeDownload = true;
			string saveFilePath = string.Empty;
			string savePath = string.Empty;
			//保存ファイルあるかチェック
			_downloadList = new List<Entity.ContentsEntity.ContentsInfo>();
			foreach(Entity.ContentsEntity.ContentsInfo contentsInfo in Entity.ApiCommonDto.downloadInfo.contents_list) {
				challengeDownload = true;

				savePath =  StreamingAssetsHelper.GetDownloadPath() + contentsInfo.directory;
				saveFilePath =  savePath + contentsInfo.file_name;
				// A file is queued if it is missing, or present with an MD5 that differs from
				// file_hash; matching files are skipped.
				if(File.Exists(saveFilePath)) {
					challengeDownload = false;
					//保存しているもとデータとハッシュが違うかチェック
					if(HttpManager.Instance.CalcMd5(saveFilePath) != contentsInfo.file_hash) {
						Debug.Log("保存ファイルの差異あり");
						challengeDownload = true;
					}
				}

				//ダウンロード対象
				if(challengeDownload) {
					_downloadList.Add(contentsInfo);
				}
			}

			if(0 < _downloadList.Count) {
				fileCount = _downloadList.Count;
				_loadingNowCount = 0;
				_loadingMaxCount = _downloadList.Count;
				foreach(Entity.ContentsEntity.ContentsInfo contentsInfo in _downloadList) {
					// file_size is parsed as a byte count, and float.Parse throws on non-numeric
					// text.
					_loadingSize += float.Parse(contentsInfo.file_size);
				}

				if(isConfirm) {
					float availableSize = _loadingSize / 1024 / 1024;
					string suffix =  "MB";
					// Only passes of 10 MB or more ask first: 15,728,640 bytes is 15.00MB and
					// shows the popup, while 5,242,880 bytes starts at once. Retries pass
					// isConfirm false and never ask.
					if(10 <= availableSize) {
						string message = availableSize.ToString("F2") + suffix + "をダウンロードします" + "\n\n" + "通信環境により\n多少時間がかかる場合がございます\n安定した環境でダウンロードすることを\nお勧めします";
						CommonLoading.Instance.SystemPopup("確認", message, ConfirmDownloadStart, DownloadCancel, true, "OK", "キャンセル");
					}else{
						DownloadStart();
					}
				}else{
					DownloadStart();
				}
			}
		}

		//ダウンロードファイル０件は折り返す
		if(fileCount == 0) {
			// With nothing to fetch, the OK text is shown for two seconds before leaving the
			// scene.
			_LoadingText.GetComponent<Text> ().text = "File Check OK.";
			StartCoroutine(WaitActionTimeHelper.deferredInvoke(2f, ()=> {
				NextView();
			}));
		}
	}

	public void ConfirmDownloadStart(){
		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		DownloadStart();
	}

	public void DownloadStart() {
		Debug.Log("StartDownload");
		SetLoadingStatus();
		// DownloadFinish stays subscribed for the whole pass and unsubscribes itself when the pass
		// ends; a second subscription would deliver each completion twice.
		HttpManager.Instance.OnContentsLoadComplete += DownloadFinish;
		// Keep the screen awake at 60 fps during the download; NextView and CallbackError restore
		// the system sleep setting and 30 fps.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
		// Only the first file starts here; each later one is started from DownloadFinish, so
		// downloads run strictly one after another.
		DownloadExec(_downloadList[_loadingNowCount]);
	}

	public void DownloadCancel(){
		//Sound
		CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

		// Declining the size popup returns to the start scene without downloading.
		NextSceneManager._nextSceneName = "SCENE_START";
		NextSceneManager.Instance.NextView();
	}

	//ダウンロード終了通知
	public void DownloadFinish(bool result, string msg, string savePath, string releaseId) {
		// Success requires the result flag plus a non-empty save path and release id.
		if(result && savePath != string.Empty && releaseId != string.Empty){
			_loadingNowCount++;
			SetLoadingStatus();
			//最後のファイルまでダウンロードしたら終了
			if(_loadingNowCount == _loadingMaxCount) {
				HttpManager.Instance.OnContentsLoadComplete -= DownloadFinish;
				if(_errorCount == 0) {
					Debug.Log("Download All Finish");
					StartCoroutine(WaitActionTimeHelper.deferredInvoke(0.5f, ()=> {
						_LoadingText.GetComponent<Text> ().text = "File Check OK.";
						StartCoroutine(WaitActionTimeHelper.deferredInvoke(0.5f, ()=> {
							NextView();
						}));
					}));
				}else{
					_LoadingText.GetComponent<Text> ().text = "File Check ...";
					if(_retryCount <= _retryMaxCount) {
						_retryCount++;
						// DownloadCheck(false) hashes every file again, so only files still
						// missing or mismatched are fetched, and no size prompt is shown.
						DownloadCheck(false);
					}else{
						//リトライNG
						Debug.LogError("DownloadF Faild !!");
						CommonLoading.Instance.SystemPopup("確認", "ファイルのダウンロードまたは保存に\n失敗しました\n起動画面に戻ります", CallbackError, null, true, "OK", "キャンセル");
					}
				}
			}else{
				//引き続きダウンロード
				DownloadExec(_downloadList[_loadingNowCount]);
			}
		}else{
			// The index is not advanced on failure, so the same entry is requested again below;
			// the pass ends once total failures equal the queue length, for example 3 failures
			// with 3 files queued.
			Debug.LogError("DownloadFinish Faild : " + msg);
			_errorCount++;
			if(_errorCount == _loadingMaxCount) {
				HttpManager.Instance.OnContentsLoadComplete -= DownloadFinish;
				_LoadingText.GetComponent<Text> ().text = "File Check ...";
				if(_retryCount <= _retryMaxCount) {
					_retryCount++;
					DownloadCheck(false);
				}else{
					//リトライNG
					Debug.LogError("DownloadF Faild !!");
					CommonLoading.Instance.SystemPopup("確認", "ファイルのダウンロードまたは保存に\n失敗しました\n起動画面に戻ります", CallbackError, null, true, "OK", "キャンセル");
				}
			}else{
				//引き続きダウンロード
				DownloadExec(_downloadList[_loadingNowCount]);
			}
		}
	}

	//次へ
	public void NextView() {
		// Store the server's last_update in PlayerPrefs once every file is present.
		PlayerPrefs.SetString(PlayerPrefsConstants.DOWNLOAD_LAST_UPDATE, Entity.ApiCommonDto.downloadInfo.last_update);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Application.targetFrameRate = 30;

		//ユニットの音声データだけダウンロードしてアンロードしてないので状況にそぐわないものは破棄
		foreach(string unitId in DownloadConstants.UnitIdList){
			CriSoundManager.Instance.RemoveCueSheet("CS-SE-UnitBattle" + unitId);
		}
		//createしているならトップ、クリエイトしていない=初回なので作成へ
		if(Entity.ApiCommonDto.deviceInfo != null) {
			if(Entity.ApiCommonDto.deviceInfo.tutorial_id == 99) {
				NextSceneManager._nextSceneName = "SCENE_HOME";
			}else{
				NextSceneManager._nextSceneName = "SCENE_OPENING";
			}
		}else{
			NextSceneManager._nextSceneName = "SCENE_START";
		}
		NextSceneManager.Instance.NextView();
	}

	//エラーコールバック
	public void CallbackError(){
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Application.targetFrameRate = 30;

		NextSceneManager._nextSceneName = "SCENE_START";
		NextSceneManager.Instance.NextView();
	}

	//ダウンロード実行
	private void DownloadExec(Entity.ContentsEntity.ContentsInfo contents){
		//保存先
		string savePath =  StreamingAssetsHelper.GetDownloadPath() + contents.directory;
		string saveFilePath =  savePath + contents.file_name;
		string loadPath = HttpManager.GetDownloadUrl(contents);

		// An entry with an empty file_path is reported as a failure at once, through
		// DownloadFinish within this same call.
		if(contents.file_path != string.Empty) {
			if(!Directory.Exists(savePath)){
				Directory.CreateDirectory(savePath);
			}
			HttpManager.Instance.ContentsWebRequest(loadPath, saveFilePath, contents.file_hash, contents.release_id);
		} else {
			DownloadFinish(false, "file path error", saveFilePath, contents.release_id);
		}
	}

	//ダウンロード状態設定
	private void SetLoadingStatus() {
		// Size is shown in MB, or in KB when under 1 MB; 524,288 bytes is 0.5 MB and prints as
		// 512.00KB, giving text like Downloading(2/5) 512.00KB.
		float availableSize = _loadingSize / 1024 / 1024;
		string suffix =  "MB";
		if(availableSize < 1f) {
			availableSize = _loadingSize / 1024;
			suffix = "KB";
		}
		string msg = string.Format("Downloading({0}/{1})" , _loadingNowCount.ToString() , _loadingMaxCount.ToString()) + " " + availableSize.ToString("F2") + suffix;
		_LoadingText.GetComponent<Text> ().text = msg;
		// The slider shows the completed fraction, so 2 of 5 gives 0.4; before the first success
		// it is left untouched.
		if(0 < _loadingNowCount && 0 < _loadingMaxCount) {
			_LoadingSlider.GetComponent<Slider> ().value = ((float)_loadingNowCount / (float)_loadingMaxCount);
		}
	}

	//init
	public void InitIntroduction() {
		// Random.Range with int arguments excludes the upper bound, so the first unit is 0 to 4.
		_introKey = UnityEngine.Random.Range(0, 5);
		SetIntroduction();
	}

	//タップ
	public void OnIntroduction() {
		// Taps are ignored during a swap and before OnProfile has first run; otherwise the key
		// advances cyclically, with 4 wrapping to 0.
		if(_changeUnit) { return; }
		_changeUnit = true;
		if(_introKey == 4) {
			_introKey = 0;
		}else{
			_introKey++;
		}
		// This plays the second uTweenAlpha on each of the three objects; the first one is played
		// by SetIntroduction or UnitWaitFirst when a unit appears.
		_UnitImage.GetComponents<uTweenAlpha>()[1].ResetToBeginning();
		_UnitImage.GetComponents<uTweenAlpha>()[1].Play(true);
		_UnitName.GetComponents<uTweenAlpha>()[1].ResetToBeginning();
		_UnitName.GetComponents<uTweenAlpha>()[1].Play(true);
		_ProfileText.GetComponents<uTweenAlpha>()[1].ResetToBeginning();
		_ProfileText.GetComponents<uTweenAlpha>()[1].Play(true);
	}

	//紹介画面変更
	private void SetIntroduction() {
		_UnitName.GetComponent<Text>().text = DownloadConstants.NameList[_introKey];
		_ProfileText.GetComponent<Text>().text = DownloadConstants.ProfileList[_introKey];
		_UnitImage.GetComponent<RawImage>().texture = Resources.Load("MainTexture/DownloadScene/" + DownloadConstants.UnitIdList[_introKey] + "_m") as Texture2D;

		//spine差し込み
		string spinePath = HttpManager.CreateContentsPath(0, 10, DownloadConstants.UnitIdList[_introKey], ".aba", DownloadConstants.UnitIdList[_introKey], "_main");

		//ユニット音声チェック
		_isSound = false;
		// The cue sheet is registered only if its files exist: platform id 1 needs the .acb alone,
		// other platforms need both .acb and .awb. Otherwise the sheet is removed and _isSound
		// stays false.
		string acbPath = HttpManager.CreateContentsPath(0, 90, "CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey], ".acb", EnvironmentManager.PlatformId().ToString());
		//IOS
		if(EnvironmentManager.PlatformId() == 1) {
			if(File.Exists(acbPath)) {
				CriSoundManager.Instance.RegisterCueSheet("CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey]);
				_isSound = true;
			}else{
				CriSoundManager.Instance.RemoveCueSheet("CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey]);
			}
		//ANDROID
		}else{
			string awbPath = HttpManager.CreateContentsPath(0, 90, "CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey], ".awb", EnvironmentManager.PlatformId().ToString());
			if(File.Exists(acbPath) && File.Exists(awbPath)) {
				CriSoundManager.Instance.RegisterCueSheet("CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey]);
				_isSound = true;
			}else{
				CriSoundManager.Instance.RemoveCueSheet("CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey]);
			}
		}

		//ユニットモーション
		_spineUnit = false;
		// With a Spine bundle, move plays once at 0.75 speed and UnitWaitFirst runs when it
		// completes; without one, the entry tweens play on the still image at once.
		if(File.Exists(spinePath)) {
			_spineUnit = true;
			AssetBundle bundle = Resources.LoadAssetBundle(spinePath);
			SkeletonDataAsset skeletonData = bundle.LoadAsset<SkeletonDataAsset>(DownloadConstants.UnitIdList[_introKey] + "_main_SkeletonData");
			SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
			skeltonGraphic.skeletonDataAsset = skeletonData;
			skeltonGraphic.timeScale = 0.75f;
			skeltonGraphic.startingLoop = false;
			skeltonGraphic.startingAnimation = "move";
			skeltonGraphic.Initialize(true);
			_UnitAnimation.SetActive(true);
			skeltonGraphic.AnimationState.Complete += UnitWaitFirst;
			skeltonGraphic.AnimationState.SetAnimation(0, "move", false);
		}else{
			_UnitAnimation.SetActive(false);
			_UnitImage.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
			_UnitImage.GetComponents<uTweenAlpha>()[0].Play(true);
			_UnitName.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
			_UnitName.GetComponents<uTweenAlpha>()[0].Play(true);
			_ProfileText.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
			_ProfileText.GetComponents<uTweenAlpha>()[0].Play(true);
		}
	}

	//ユニット登場ファーストウエイト
	private void UnitWaitFirst(TrackEntry trackEntry) {
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		// Each Complete handler first removes itself so it fires once per subscription, because
		// the same AnimationState is reused across units.
		skeltonGraphic.AnimationState.Complete -= UnitWaitFirst;
		skeltonGraphic.AnimationState.SetAnimation(0, "wait", true);
		_UnitImage.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
		_UnitImage.GetComponents<uTweenAlpha>()[0].Play(true);
		_UnitName.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
		_UnitName.GetComponents<uTweenAlpha>()[0].Play(true);
		_ProfileText.GetComponents<uTweenAlpha>()[0].ResetToBeginning();
		_ProfileText.GetComponents<uTweenAlpha>()[0].Play(true);
	}

	//アタックへ
	private void UnitAttack() {
		// Starts three seconds after OnProfile. The chain is attack, then UnitSkill plays skill,
		// then UnitWait loops wait, and each step stops early once _changeUnit is set.
		if(_changeUnit) { return; }
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		// Clearing track 0 drops the looping wait before attack is set.
		skeltonGraphic.AnimationState.ClearTrack(0);
		skeltonGraphic.AnimationState.Complete += UnitSkill;
		skeltonGraphic.AnimationState.SetAnimation(0, "attack", false);
		if(_isSound) {
			CriSoundManager.Instance.PlayCue(4, "CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey], 12);
		}
	}

	//ウエイトへ
	private void UnitWait(TrackEntry trackEntry) {
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		skeltonGraphic.AnimationState.Complete -= UnitWait;
		// Unsubscribing comes before the _changeUnit check, so a swap never leaves this handler
		// attached.
		if(_changeUnit) { return; }
		skeltonGraphic.AnimationState.SetAnimation(0, "wait", true);
	}

	//アタックへ
	private void UnitAttack(TrackEntry trackEntry) {
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		skeltonGraphic.AnimationState.Complete -= UnitAttack;
		if(_changeUnit) { return; }
		skeltonGraphic.AnimationState.Complete += UnitSkill;
		skeltonGraphic.AnimationState.SetAnimation(0, "attack", false);
		if(_isSound) {
			CriSoundManager.Instance.PlayCue(4, "CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey], 12);
		}
	}

	//スキルへ
	private void UnitSkill(TrackEntry trackEntry) {
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		skeltonGraphic.AnimationState.Complete -= UnitSkill;
		if(_changeUnit) { return; }
		skeltonGraphic.AnimationState.Complete += UnitWait;
		skeltonGraphic.AnimationState.SetAnimation(0, "skill", false);
		if(_isSound) {
			CriSoundManager.Instance.PlayCue(4, "CS-SE-UnitBattle" + DownloadConstants.UnitIdList[_introKey], 21);
		}
	}

	//ユニット交代動作終了
	private void OnChangeUnit(TrackEntry trackEntry) {
		SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
		// Runs after the exit move: it hides the Spine object, drops its data asset and builds the
		// next unit from the already advanced _introKey.
		skeltonGraphic.AnimationState.Complete -= OnChangeUnit;
		_UnitAnimation.SetActive(false);
		skeltonGraphic.skeletonDataAsset = null;		//キャラ画像差し替え
		SetIntroduction();
	}

	//プロフィール登場
	public void OnProfile() {
		// Re-enables taps and animation chaining; with a Spine unit, the attack sequence begins
		// after 3 seconds.
		_changeUnit = false;
		if(_spineUnit) {
			StartCoroutine(WaitActionTimeHelper.deferredInvoke(3f, ()=> {
				UnitAttack();
			}));
		}
	}

	//プロフィール退場
	public void UnitMoveOut() {
		// With Spine, move plays first and OnChangeUnit swaps the unit when it completes; without
		// Spine, the next unit is shown immediately.
		if(_spineUnit) {
			SkeletonGraphic skeltonGraphic = _UnitAnimation.GetComponent<SkeletonGraphic>();
			skeltonGraphic.AnimationState.Complete += OnChangeUnit;
			skeltonGraphic.AnimationState.SetAnimation(0, "move", false);
		}else{
			SetIntroduction();
		}
	}
}
