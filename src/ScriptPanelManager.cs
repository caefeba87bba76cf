/*
 * Holds the list of ScriptBaseData behind the story editor's script panel and keeps an
 * infinite-scroll view in step with it. Each method that changes _scriptDataList then calls Reset
 * on _scriptPanelInfiniteScroll, so the panel is rebuilt from the new contents. AddScriptDataList
 * can skip that reset when refresh is false, letting a caller add many entries and then call
 * ResetList once. GetScriptDataList returns the list itself, so changes made through it show only
 * after a reset.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

///「ストーリーエディタ」のスクリプト作成機能を行う場所
public class ScriptPanelManager : SingletonMonoBehaviourFast<ScriptPanelManager> {

	//ScrollView オブジェクト
	[SerializeField]
	ScrollRect _scrollViewObject;

	//各種パネルのスクリプトリスト
	List<ScriptBaseData> _scriptDataList = new List<ScriptBaseData>();

	//インフィニットスクロール
	[SerializeField]
	InfiniteScrollScriptPanel _scriptPanelInfiniteScroll;

	[SerializeField]
	ScriptOnUpdateItem _updateItem;

	//スクリプトリストを渡す
	public List<ScriptBaseData> GetScriptDataList() {
		return _scriptDataList;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		// Low elasticity and deceleration values make the list spring back and stop quickly, and a
		// sensitivity of 20 scales each wheel step.
		_scrollViewObject.GetComponent<ScrollRect>().elasticity = 0.2f;
		_scrollViewObject.GetComponent<ScrollRect>().decelerationRate = 0.135f;
		_scrollViewObject.GetComponent<ScrollRect>().scrollSensitivity = 20.0f;
	}

	/// <summary>
	/// 特定位置のスクリプトデータをかえる
	/// </summary>
	/// <param name="index">書き換えたい場所のインデックス</param>
	/// <param name="data">書き換えるデータ</param>
	public void SetScriptDataListIndex(int index,ScriptBaseData data) {
		// The index must be in 0..Count-1, or the indexer throws and the reset below is never
		// reached.
		_scriptDataList[index] = data;
		_scriptPanelInfiniteScroll.Reset();
	}

	/// <summary>
	/// スクリプトデータリストの指定場所にスクリプトデータを追加する
	/// </summary>
	/// <param name="insert_index">挿入したい場所のインデックス</param>
	/// <param name="data">挿入するデータ</param>
	public void InsertScriptDataList(int insert_index,ScriptBaseData data) {
		// insert_index may equal Count, which appends; anything larger throws.
		_scriptDataList.Insert(insert_index,data);
		_scriptPanelInfiniteScroll.Reset();
	}

	/// <summary>
	/// スクリプトデータリストに追加する
	/// </summary>
	/// <param name="data">追加するデータ</param>
	public void AddScriptDataList(ScriptBaseData data, bool refresh = true) {
		_scriptDataList.Add(data);
		// With refresh false, the view stays stale until ResetList or another change calls Reset.
		if (refresh) {
			_scriptPanelInfiniteScroll.Reset();
		}
	}

	/// <summary>
	/// 指定したインデックスの要素を削除する
	/// </summary>
	/// <param name="index">消したいスクリプトのインデックス</param>
	public void DeleteScriptDataList(int index, ScriptBaseData data) {
		_scriptDataList.RemoveAt(index);
		_scriptPanelInfiniteScroll.Reset();
	}

	/// <summary>
	/// スクリプトリストを空にする
	/// </summary>
	public void ClearAllScriptDataList() {
		_scriptDataList.Clear();
		_scriptPanelInfiniteScroll.Reset();
	}

	/// <summary>
	/// リストでの順番を入れ替える
	/// </summary>
	public void MoveIndexData(int index, int moveIndex) {
		// Only moveIndex is bounds-checked. For example, with 5 items, MoveIndexData(1,3) removes
		// item 1, leaving 4 items, then inserts it at 3, and the old items 2 and 3 move up by one.
		// A moveIndex of 4 is accepted and ends up as an append.
		if (_scriptDataList.Count > moveIndex && moveIndex >= 0) {
			ScriptBaseData scriptData = _scriptDataList[index];
			_scriptDataList.RemoveAt(index);
			_scriptDataList.Insert(moveIndex, scriptData);
			_scriptPanelInfiniteScroll.Reset();
		}
		else {
			Debug.LogWarning("存在しない場所に移動させようとしてます！！");
		}
	}

	/// <summary>
	/// 上に入れ替え
	/// </summary>
	public void UpMoveData(int index) {
		// Swaps with the previous entry, so index 2 trades places with index 1.
		if (index > 0) {
			ScriptBaseData scriptData = _scriptDataList[index];
			_scriptDataList[index] = _scriptDataList[(index - 1)];
			_scriptDataList[(index - 1)] = scriptData;
			_scriptPanelInfiniteScroll.Reset();
		}
		else {
			Debug.LogWarning("一番上のパネルです！");
		}
	}

	//下に入れ替え
	public void DownMoveData(int index) {
		// There must be a following entry, so with 5 items only indices 0..3 can move down.
		if (_scriptDataList.Count - 1 > index) {
			ScriptBaseData scriptData = _scriptDataList[index];
			_scriptDataList[index] = _scriptDataList[(index + 1)];
			_scriptDataList[(index + 1)] = scriptData;
			_scriptPanelInfiniteScroll.Reset();
		}
		else {
			Debug.LogWarning("一番下のパネルです！");
		}
	}

	//リストを作りなおす
	public void ResetList() {
		// Rebuilds the view without touching the list; pairs with AddScriptDataList(data, false).
		_scriptPanelInfiniteScroll.GetComponent<InfiniteScrollScriptPanel>().Reset();
	}
}
