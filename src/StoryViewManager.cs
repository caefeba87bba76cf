/*
 * Plays a story from a binary script: the bytes are parsed into ScriptBaseData commands, and
 * MainStep runs them in order through _scriptIndex. Playback stops at each command whose
 * _clickFlag is 1 until a tap, an auto-play tick or a closed branch window calls AdvanceStep.
 * Alongside that it keeps integer label values that choices set or add to, a text log, the
 * GameObjects that commands create, and the skip and log UI. Waits and auto play are each held by
 * a GameObject that owns a UniRx timer, so destroying it cancels the timer. When the commands run
 * out, cue sheets are released and NextSceneManager moves to ApiCommonDto._storyToSceneName.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using uTools;
using System.IO;
using System;
using UniRx;
using System.Threading;
using Entity;
using Manager;
using CRIWARE;

///ストーリーの管理
public class StoryViewManager : SingletonMonoBehaviourFast<StoryViewManager> {
    /// <summary>
    /// Label preset to 1 or 0 by ClearInitLabels from EnvironmentManager.IsAdult, so scripts can
    /// read it after every load.
    /// </summary>
    public const string ADULT_LABEL_NAME = "Adult";

	//FirstStepFadeOutPanel
	[SerializeField]
	public GameObject _FirstStepFadeOutPanel;

	/// <summary>
	/// Set when the end-of-script scene change starts, so later MainStep calls do not call NextView
	/// again; nothing here clears it.
	/// </summary>
	private bool _sceneMoveDoubleClickCheck = false;

	//こっちはデバッグ用で使うスクリプトのフォルダ
	[SerializeField]
	public Transform _scriptContolTransform;
	//ストーリーUI
	[SerializeField]
	GameObject _tapObject;
	[SerializeField]
	public Transform _uiObjectsTransform;

	[SerializeField]
	public GameObject _nextTapArrowObject;                     //次画面へ移行するは～と

	//ログOn
	[SerializeField]
	public GameObject _logOnButton;
	//オートOnボタン
	[SerializeField]
	GameObject _autoOnButton;
	/// <summary>
	/// Holder for the auto-play timer; it is non-null while auto play is on, and destroying it
	/// disposes the timer.
	/// </summary>
	GameObject _autoButtonStream;
	//AutoButtonをクリックしたらいきなり次のセリフを開くのを止めるための処理
	bool _autoModeTimeResetOnce = false;

	//強制待ち時間
	GameObject _forceWaitTimeStream;

	//選択肢パネルオブジェクト
	[SerializeField]
	public GameObject _branchMessagePanelObject;
	//選択肢を含むオブジェクト
	[SerializeField]
	public GameObject _branchMessagePanelContents;
	//選択肢で作ったラベルリスト
	List<GameObject> _branchPanelInstanceList = new List<GameObject>();

	//Popup
	[SerializeField]
	public GameObject _skipConfirmPopupObject;

	// あらすじテキスト _popUpController
	[SerializeField]
	public GameObject _storyPopTitletext;
	// あらすじ _popUpController
	[SerializeField]
	public GameObject _storySummarytext;
	// このストーリーをスキップしますか？_popUpController
	[SerializeField]
	public GameObject _skipConfirmtext;
	// OKボタンのテキスト _popUpController
	[SerializeField]
	public GameObject _OKButtonText;
	// キャンセルボタンのテキスト _popUpController
	[SerializeField]
	public GameObject _CancelButtonText;
	
	//ログオブジェクト
	[SerializeField]
	GameObject _textLogScrollViewObject;
	[SerializeField]
	Transform _textLogContents;
	[SerializeField]
	GameObject _textLogScrollRect;
	[SerializeField]
	Text _textLogObject;

	//メッセージ表示場所
	[SerializeField]
	public Transform _textTransform;
	
	//スクリプトの現在のインデックス番号
	int _scriptIndex;
	/// <summary>
	/// Object of the last command run with _selfDelete == 1; MainStep destroys it at the start of
	/// the next step.
	/// </summary>
	GameObject _beforeGameObject;

	//生成したスクリプトオブジェクトのリスト
	public List<GameObject> _scriptGameObjectList = new List<GameObject>();
	/// <summary>
	/// Label name to integer value; missing names read as 0 through GetLabelValue.
	/// </summary>
	Dictionary<string, int> _labelControls = new Dictionary<string, int>();
	/// <summary>
	/// Parsed commands in file order; _scriptIndex is the next one MainStep will run.
	/// </summary>
	List<ScriptBaseData> _scriptControlDataList = new List<ScriptBaseData>();
	///<summary>コールバック引数投げる</summary>
	public delegate void LoadBinaryFinishCallBack(byte[] data);
	public void FirstStepFadeOutPanelActive() {
		//FirstStepフェードアウト
		_FirstStepFadeOutPanel.SetActive(true);
		// Enables the tween and restarts it from its beginning, playing forward.
		_FirstStepFadeOutPanel.GetComponent<uTweenColor>().enabled = true;
		_FirstStepFadeOutPanel.GetComponent<uTools.uTweenColor>().ResetToBeginning();
		_FirstStepFadeOutPanel.GetComponent<uTools.uTweenColor>().Play(true);
	}
	//FirstStepFadeOutオブジェクトはフェードアウトを停止し完全に透明にした状態
	public void FirstStepFadeOutPanelReset() {
		//まだ何もない時にFirstStepFadeOutを透明にしておく
		_FirstStepFadeOutPanel.SetActive(true);
		// With the tween disabled, it no longer overwrites the color set on the next line.
		_FirstStepFadeOutPanel.GetComponent<uTweenColor>().enabled = false;
		_FirstStepFadeOutPanel.GetComponent<Image>().color = new Color(0, 0, 0, 1);
	}

	//強制時間だけメッセージを止める（wait_time<0の場合解除）
	public void SetForceWait(float wait_time) {

		// Any earlier wait is cancelled first by destroying its holder, which also disposes the
		// timer added to it.
		if (_forceWaitTimeStream != null) {
			//前に入ってたの消す
			Destroy(_forceWaitTimeStream);
			_forceWaitTimeStream = null;
		}

		// A negative value only cancels. A value of 0 creates a holder with no timer, so
		// AdvanceStep stays blocked until SetForceWait(-1) is called. A positive value such as 1.5
		// blocks input for 1.5 seconds, then clears the holder and calls MainStep itself.
		if (wait_time >= 0) {
			//新しいの入れる
			_forceWaitTimeStream = new GameObject("forceWaitObject");
			if (wait_time > 0) {
				var metTime = Observable.Timer(TimeSpan.FromSeconds(wait_time))
					.Subscribe(_ => {
						Destroy(_forceWaitTimeStream);
						_forceWaitTimeStream = null;
						MainStep();
					}).AddTo(_forceWaitTimeStream);
			}
		}
	}

	//選択パネルを開く（消してから再表示をする）
	public void OpenBranchMessageWindow(BranchMessageData data) {
		//1度全部消す
		foreach (var panel in _branchPanelInstanceList) {
			// Old choice panels are destroyed so reopening shows only the new branches.
			Destroy(panel);
		}
		_branchPanelInstanceList.Clear();

		foreach (var branch in data._branchList) {
			// Each branch gets a prefab from Resources, parented without keeping world position,
			// scaled 2x in x and y, and given its BranchMessagePanelData.
			var worldObject = Instantiate(Resources.Load("Prefab/Story/BranchMessagePanel")) as GameObject;
			worldObject.transform.SetParent(_branchMessagePanelContents.transform, false);
			worldObject.transform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
			worldObject.GetComponent<StoryBranchMessagePanel>().Init(branch);
			_branchPanelInstanceList.Add(worldObject);
		}
		_branchMessagePanelObject.SetActive(true);

		// A zero wait blocks taps and auto play until CloseBranchMessageWindow lifts it; with no
		// branches the window still shows but nothing is blocked.
		if (_branchPanelInstanceList.Count > 0) {
			//選択肢が選ばれるまで待たせる
			SetForceWait(0f);
		}
	}
    
	/// <summary>
	/// If _isSetLabel is 1, the chosen label is overwritten when _addOrSet is 1 and added to
	/// otherwise.
	/// </summary>
	public void CloseBranchMessageWindow(BranchMessagePanelData data) {
		_branchMessagePanelObject.SetActive(false);

		if (data != null && data._isSetLabel == 1) {
			//ラベル切り替えの指定があるなら
			if (data._addOrSet == 1) {
				//書き換え
				SingletonMonoBehaviourFast<StoryViewManager>.Instance.SetLabelValue(data._labelName, data._labelValue);
			}
			else {
				//足しこみ（足しこみは負の値で減らすことが可能）
				SingletonMonoBehaviourFast<StoryViewManager>.Instance.AddLabelValue(data._labelName, data._labelValue);
			}
		}

		// Lifts the wait set when the window opened, so the AdvanceStep below can reach MainStep.
		SetForceWait(-1);

		//オート再生が動いてるなら、オート再生を保留する
		if (_autoOnButton.activeSelf) {
			// Restarting auto play recreates its timer, so the next automatic advance waits for
			// the timer's first second.
			SetAutoModeOnOff(true);
		}

		// Advances only if the story UI is visible; if it was hidden, this just shows it.
		AdvanceStep();
	}

	public void SetLabelValue(string labelname, int labelvalue) {
		// Null or empty names are ignored; an existing name is overwritten and a new one is added.
		if (string.IsNullOrEmpty(labelname)) {
			return;
		}
		if (_labelControls.ContainsKey(labelname)) {
			_labelControls[labelname] = labelvalue;
		}
		else {
			_labelControls.Add(labelname, labelvalue);
		}
	}

	public void AddLabelValue(string labelname, int labelvalue) {
		if (string.IsNullOrEmpty(labelname)) {
			return;
		}
		// An unknown name starts at the given value, as if from 0: adding -2 to a label at 5 gives
		// 3, and to a missing label gives -2.
		if (_labelControls.ContainsKey(labelname)) {
			_labelControls[labelname] += labelvalue;
		}
		else {
			_labelControls.Add(labelname, labelvalue);
		}
	}
	public int GetLabelValue(string labelname) {
		// A label never set and one set to 0 both read 0 here; IsContainLabelName tells them
		// apart.
		if (!_labelControls.ContainsKey(labelname)) {
			return 0;
		}
		return _labelControls[labelname];
	}
	public bool IsContainLabelName(string labelname) {
		return _labelControls.ContainsKey(labelname);
	}

	//PlayStart時の共有ラベルデータの初期化
	//大人表示のラベルデフォ格納
	void ClearInitLabels() {
		// Clearing first keeps labels from an earlier story out of a new load.
		_labelControls.Clear();
		if (EnvironmentManager.IsAdult()) {
			_labelControls.Add(ADULT_LABEL_NAME, 1);
		}
		else {
			_labelControls.Add(ADULT_LABEL_NAME, 0);
		}

	}

	//Scriptを強制的に終了させる（データは0から初期化されないので最後のindexを設定する)
	public void ForceEndScript() {
		// Points at the last command, not past the end, so the next MainStep still runs that
		// command before the scene change.
		_scriptIndex = _scriptControlDataList.Count - 1;
	}

	//ログ空にする
	public void ClearTextLog() {
		_textLogObject.GetComponent<Text>().text = string.Empty;
		_textLogScrollViewObject.SetActive(false);

		//ログボタンも非表示
		_logOnButton.SetActive(false);
	}

	//ログ文字追加、この関数以外でメッセージをログにセットしない
	public void AddTextLog(string message) {
		//空文字やNULLが来た場合は空行を追加
		if (string.IsNullOrEmpty(message)) {
			// Null or empty input adds a blank line pair. A message already ending in "\n" gets
			// one more, so "Hi" and "Hi\n" both append as "Hi\n\n".
			_textLogObject.GetComponent<Text>().text += message + "\n\n";
		}
		else if (message.Substring(message.Length - 1) == "\n") {
			//後ろに\nがあるなら改行は行わない。
			_textLogObject.GetComponent<Text>().text += message + "\n";
		}
		else {
			//セリフを指定なら最後に改行を入れる
			_textLogObject.GetComponent<Text>().text += message + "\n\n";
		}
	}

	//ログボタンが押された時スクロールビューがアクティブの場合は非アクティブに、それ以外ならアクティブにする
	public void OnLogButton() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// Shows or hides the log view and the log button together; when opening, position 0
		// scrolls to the bottom, where the newest text is.
		if (_textLogScrollViewObject.activeSelf) {
			_logOnButton.SetActive(false);
			_textLogScrollViewObject.SetActive(false);
		}
		else {
			_logOnButton.SetActive(true);
			_textLogScrollViewObject.SetActive(true);
			_textLogScrollRect.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
		}
		// Auto play stops whether the log opens or closes.
		SetAutoModeOnOff(false);
	}
	//自動再生
	public void OnAutoPlayButton() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		//Autoボタンがアクティブならば非アクティブにしてタイマー停止する
		if (_autoOnButton.activeSelf) {
			SetAutoModeOnOff(false);
		}
		else {
			SetAutoModeOnOff(true);
		}
	}
	///<summary>オート再生すを挿す</summary>
	public void SetAutoModeOnOff(bool set_auto_flag) {
		//タイマーがセットされていたら削除
		if (_autoButtonStream != null) {
			// The old timer is always destroyed first, so calling with true restarts the schedule
			// instead of adding a second timer.
			Destroy(_autoButtonStream);
			_autoButtonStream = null;
		}
		//オートがオンならストリーム作る
		if (set_auto_flag) {
			_autoButtonStream = new GameObject("autoClickTimeObject");
			// Fires first after 1 second, then every 2 seconds, until the holder object is
			// destroyed.
			var metTime = Observable.Timer(TimeSpan.FromSeconds(1.0f), TimeSpan.FromSeconds(2.0f))
								.Subscribe(_ => {
									AutoModeTimeAdvance();
								}).AddTo(_autoButtonStream);
		}

		_autoModeTimeResetOnce = false;
		_autoOnButton.SetActive(set_auto_flag);
    }
    ///<summary>オート再生の時間短縮コード</summary>
    void AutoModeTimeAdvance()
    {
        // While story voice plays, the tick is skipped and the flag is set, so the first tick
        // after the voice ends is skipped too. For example, with ticks at 1, 3, 5 and 7 s and
        // voice ending at 4 s, ticks 1 and 3 wait on the voice, 5 clears the flag, and 7 advances.
        if (SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.GetStoryVoicePlayStatus() == CriAtomSource.Status.Playing)
        {
            //ボイス再生中は次に行かず、再生終了後も1回待つ
            _autoModeTimeResetOnce = true;
            return;
        }
        //クリックした瞬間は連打させない
        if (_autoModeTimeResetOnce)
        {
            _autoModeTimeResetOnce = false;
            return;
        }
        // AdvanceStep still honours hidden UI and forced waits, so ticks during a branch choice do
        // nothing.
        AdvanceStep();
    }

	//表示のオンオフ
	public void OnCloseButton() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// With the UI hidden, the next AdvanceStep only shows it again instead of advancing.
		_uiObjectsTransform.gameObject.SetActive(false);

		//オートモードをやめる
		SetAutoModeOnOff(false);
	}
	//矢印オブジェクトを出す
	public void SetNextObjectActive(bool flag) {
		//強制的にON
		_nextTapArrowObject.SetActive(true);
	}

	public void OnSkipButton() {
		// With an overview, the custom summary popup opens. Otherwise CommonLoading's popup asks
		// directly, using the same OK and Cancel handlers. Without user story info no popup shows,
		// but auto play still stops.
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		//いきなりスキップしない
		//あらすじを出す
		if (ApiCommonDto.userStoryInfo != null) {
			if (ApiCommonDto.userStoryInfo.overview != string.Empty && ApiCommonDto.userStoryInfo.overview != null) {
				InitSkipDialog();
			}
			else {
				// あらすじがない場合は、OKダイアログを表示する
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認"
					, "このストーリーをスキップしますか？"
					, new UnityAction(OnSkipOKButton)
					, new UnityAction(OnSkipCancelButton)
					, true, "OK", "キャンセル");
			}
		}
		//オートモードをやめる
		SetAutoModeOnOff(false);
	}

	public void InitSkipDialog() {
		//初期状態初期化
		_skipConfirmPopupObject.SetActive(true);
		// Reads userStoryInfo without a null check; OnSkipButton checks it before calling.
		_storyPopTitletext.GetComponent<Text>().text = "あらすじ";
		_storySummarytext.GetComponent<Text>().text = ApiCommonDto.userStoryInfo.overview;
		_skipConfirmtext.GetComponent<Text>().text = "このストーリーをスキップしますか？";
		_OKButtonText.GetComponent<Text>().text = "OK";
		_CancelButtonText.GetComponent<Text>().text = "キャンセル";
	}

	public void OnSkipOKButton() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		_skipConfirmPopupObject.SetActive(false);
		// A null or empty target falls back to "SCENE_START"; cue sheets are released before
		// NextView.
		if(ApiCommonDto._storyToSceneName != string.Empty && ApiCommonDto._storyToSceneName != null) {
			NextSceneManager._nextSceneName = ApiCommonDto._storyToSceneName;
		}
		else {
			NextSceneManager._nextSceneName = "SCENE_START";
		}
		//キューシートの破棄
		DeleteCueSheet();
		//決めた次の画面へ進ませます
		SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	}
	public void OnSkipCancelButton() {
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// Only hides the custom popup; auto play stays off, as OnSkipButton left it.
		_skipConfirmPopupObject.SetActive(false);
	}

	///<summary>スクリプトパネルを空にする</summary>
	public void ClearScriptList() {
		// Resets the index and commands and destroys every object the commands created, skipping
		// null slots left by DeleteGameObject.
		_scriptIndex = 0;
		_scriptControlDataList.Clear();
		//パネルも中身削除
		foreach (var delete_object in _scriptGameObjectList) {
			if (delete_object != null) {
				Destroy(delete_object);
			}
		}
		_scriptGameObjectList.Clear();
	}
	///<summary>自己破棄フラグが立っているオブジェクトをまとめて削除</summary>
	public void DeleteGameObject() {
		// Nulls the slot instead of removing it, so the list keeps its length and MainStep can
		// still index objects by command position.
		for (int i = 0; i < _scriptGameObjectList.Count; i++) {
			if (_scriptGameObjectList[i] == _beforeGameObject) {
				Destroy(_beforeGameObject);
				_scriptGameObjectList[i] = null;
				break;
			}
		}
	}
	///<summary>名前で検索する</summary>
	public GameObject SeachNameObject(string object_name) {
		// Returns the first live object whose name matches exactly, or null.
		foreach (var delete_object in _scriptGameObjectList) {
			if (delete_object != null && delete_object.name == object_name) {
				return delete_object;
			}
		}
		return null;
	}

	///<summary>検索する</summary>
	public GameObject SeachObject(GameObject delete_object) {
		foreach (var obj in _scriptGameObjectList) {
			// Returns the argument itself if the list holds it, otherwise null.
			if (obj != null && obj == delete_object) {
				return obj;
			}
		}
		return null;
	}

	///<summary>検索して削除する</summary>
	public void SeachNameObjectAndDelete(string object_name) {
		var deleteObj = SeachNameObject(object_name);
		// Unlike DeleteGameObject, this removes the entry, so every later entry shifts down one
		// index.
		_scriptGameObjectList.Remove(deleteObj);
		Destroy(deleteObj);
	}
	///<summary>検索して削除する</summary>
	public void SeachObjectAndDelete(GameObject delete_object) {
		_scriptGameObjectList.Remove(SeachObject(delete_object));
		Destroy(delete_object);
	}

	///<summary>リストから消すことはしない</summary>
	public List<GameObject> SearchNameContainsObjectList(string search_name) {
		// Case-sensitive substring match; returns a new list, possibly empty, never null.
		List<GameObject> obj = new List<GameObject>();
		foreach (var delete_object in _scriptGameObjectList) {
			if (delete_object != null && delete_object.name.Contains(search_name)) {
				obj.Add(delete_object);
			}
		}
		return obj;
	}

	///<summary>スクリプトインデックスを指定のラベルの末端に移動する</summary>
	public void SeachNameEndLabel(string label_name) {
		// Only entries after _scriptIndex count, and only those whose _id is 14 and that are a
		// LabelEndData with this name. With _scriptIndex 5 and matches at 3 and 9, the index
		// becomes 9, so the next MainStep runs that entry. With no match, it warns and ends the
		// script.
		int count = 0;
		foreach (var control_data in _scriptControlDataList) {
			if (control_data != null && control_data._id == 14) {
				var endlabel = control_data as LabelEndData;
				if (endlabel != null) {
					if (endlabel._labelName == label_name && count > _scriptIndex) {
						_scriptIndex = count;
						return;
					}
				}
			}
			count++;
		}
		Debug.LogWarning(label_name + "  ラベルの末端が見つかりませんでした スクリプト間違ってませんか?");
		ForceEndScript();
	}

	///<summary>指定したファイル名のバイナリーファイルを再生する</summary>
	public void EditSceneLocalLoadBinaryFilePlayStart(string filename) {
		//ログ初期化
		ClearTextLog();
		// Log, commands and labels are reset before loading, in the same order as
		// StorySceneStartLoadBinary.
		ClearScriptList();
		ClearInitLabels();
		//データのロードをしてコールバックを起動させます
		LoadDataBinary(filename, new LoadBinaryFinishCallBack(LoadScriptFileCallBack));
	}

	///<summary>指定したファイルを開いてロードを行う、ファイル名は、文字列のみ記述なので呼び出し前にStreamingAssetフォルダを確定しておく事</summary>
	public void LoadDataBinary(string filename, LoadBinaryFinishCallBack callbackfunction) {
		string uri = string.Empty;
		uri = "file://" + Application.dataPath + "/Editor/BinaryDatas/" + filename;
		uri = uri.Replace("file://", string.Empty);

		// A missing file does nothing, and the callback is not called.
		if (File.Exists(uri)) {
			//読み込み終わったよ
			FileStream fs = new FileStream(uri, FileMode.Open, FileAccess.Read);
			byte[] data = new byte[fs.Length];
			fs.Read(data, 0, data.Length);
			fs.Close();
			callbackfunction(data);
		}
	}

	///<summary>バイナリをロードすることが確定している場合の処理</summary>
	public void StorySceneStartLoadBinary(byte[] loaded_data) {
		//ログ初期化
		ClearTextLog();
		// The same reset runs before downloaded bytes are parsed, so a new story starts clean.
		ClearScriptList();
		ClearInitLabels();
		LoadScriptFileCallBack(loaded_data);
	}

	///<summary>ファイルロードコールバック</summary>
	void LoadScriptFileCallBack(byte[] loaded_data) {
		byte[] data = loaded_data;

		//long型はint型もデータも後を行く追い出てしまうため
		long length = data.Length;

		// Records repeat until the data runs out: a 4-byte Int32 command id in the machine's byte
		// order, then data that the cloned command's LoadFile reads, moving offset past it.
		int offset = 0;
		if (data != null) {

			while (true) {
				if (length > offset) {
					//1個目は必ずコマンド
					byte[] read_command_binary = new byte[sizeof(int)];
					// Fewer than 4 remaining bytes make Array.Copy throw.
					Array.Copy(data, offset, read_command_binary, 0, sizeof(int));
					var id = BitConverter.ToInt32(read_command_binary, 0);
					offset += sizeof(int);

					//データのidから種類を取得、あらかじめ登録したデータをクローンして使うようにします
					ScriptBaseData data_class = ScriptDataManager.GetClone(id);
					//例外処理等は省略
					data_class.LoadFile(data, ref offset);
					//できたデータだけつめる
					_scriptControlDataList.Add(data_class);

				}
				else {
					//ファイルの読み込みが終了した場合
					break;
				}
			}
		}

		// The fade starts after parsing, before the first step runs.
		if (_FirstStepFadeOutPanel != null) {
			FirstStepFadeOutPanelActive();
		}

		//stepを始める
		if (_scriptControlDataList.Count > 0) {
			MainStep();
		}
		else if(ApiCommonDto._storyToSceneName != null){
			// With no commands, the scene changes at once when _storyToSceneName is non-null;
			// unlike OnSkipOKButton, an empty name gets no default here.
			DeleteCueSheet();
			NextSceneManager._nextSceneName = ApiCommonDto._storyToSceneName;
			SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
		}
	}

	/// <summary>
	/// クリック方式変更
	/// </summary>
	public void TapOneStep() {

		//自動再生をやめる
		SetAutoModeOnOff(false);

		// A tap always stops auto play before advancing.
		AdvanceStep();
	}

	/// <summary>
	/// A tap on hidden UI only shows it; on visible UI it runs MainStep unless a forced-wait holder
	/// exists.
	/// </summary>
	void AdvanceStep() {
		//メッセージをすべて表示していた場合　クリックによって次へ進む、(文節繰越あり)
		if (_uiObjectsTransform.gameObject.activeSelf) {
			//強制待ち時間中以外なら次に行く
			if (_forceWaitTimeStream == null) {
				MainStep();
			}
		}
		else {
			_uiObjectsTransform.gameObject.SetActive(true);
		}
	}

	///<summary>ストーリーのメインspcript stepをもうひとつげふ</summary>
	void MainStep() {
		// Runs the command at _scriptIndex and increments the index. If the command's _clickFlag
		// is not 1, it recurses at once, so with flags 0,0,1,0 from index 0, commands 0 to 2 run
		// and the index ends at 3.
		if (_scriptControlDataList.Count > 0 && _scriptControlDataList.Count > _scriptIndex) {
			//aアップデートで生成したGameObjectがNULLになっているかどうか
			if (_beforeGameObject != null) {
				// The object marked by the previous step is destroyed before the next command
				// runs.
				DeleteGameObject();
			}

			_scriptControlDataList[_scriptIndex].MainControlScript();
			if (_scriptControlDataList[_scriptIndex]._selfDelete == 1) {
				// Takes the object at the command's own index, so a self-deleting command needs an
				// entry at that position in _scriptGameObjectList.
				_beforeGameObject = _scriptGameObjectList[_scriptIndex];
			}
			else {
				_beforeGameObject = null;
			}

			//セリフを見てクリック待ちをするかを確認する
			if (_scriptControlDataList[_scriptIndex]._clickFlag == 1) {
				//クリック待ちをするのでここで止める
				_scriptIndex++;
			}
			else {
				_scriptIndex++;
				//クリック待ちが入っていないなら次のコードを呼び出しをする
				MainStep();
			}
		}
		else if(ApiCommonDto._storyToSceneName != null){
			//再生中であれば音を止める
			if(SingletonMonoBehaviourFast<CriSoundManager>.Instance.GetStoryVoicePlayStatus() == CriAtomSource.Status.Playing) {
				// Story voice still playing is stopped before leaving the scene.
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.Stop(6, false, string.Empty);
			}
			// Guards against a second NextView when further taps or ticks reach the end again.
			if (_sceneMoveDoubleClickCheck == false) {
				_sceneMoveDoubleClickCheck = true;
				DeleteCueSheet();
				Debug.Log("シーン移動");
				NextSceneManager._nextSceneName = ApiCommonDto._storyToSceneName;
				SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
			}
		}
	}

	/// <summary>
	/// 使っているキューシートを開放する
	/// </summary>
	void DeleteCueSheet()
    {
		// Always removes the story BGM sheet. When sound_flag is "1" it also removes the story's
		// SE sheet, and when aduld_flag is also "1", one sheet per unit in unit_list.
		// userStoryInfo must be set.
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-BGM-Story");
		if (ApiCommonDto.userStoryInfo.sound_flag == "1")
		{
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-UnitStory" + ApiCommonDto.userStoryInfo.story_id);
			if (ApiCommonDto.userStoryInfo.aduld_flag == "1")
			{
				foreach (var unit_id in ApiCommonDto.userStoryInfo.unit_list)
				{
					SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-UnitAdult" + unit_id);
				}
			}
		}
	}
}
