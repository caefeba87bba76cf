using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーエディタのスクリプトリストの中身: one row per script data, made from the row prototype and
/// filled by the ScriptOnUpdateItem beside it. Reset rebuilds the rows from the list.
/// </summary>
public class InfiniteScrollScriptPanel : MonoBehaviour {
	//行のプロトタイプ（ScriptDataPanel）
	[SerializeField]
	RectTransform _itemPrototype;

	List<GameObject> _itemList = new List<GameObject>();

	public void Reset() {
		foreach (var item in _itemList) {
			Destroy(item);
		}
		_itemList.Clear();
		_itemPrototype.gameObject.SetActive(false);

		var updateItem = GetComponent<ScriptOnUpdateItem>();
		int count = ScriptPanelManager.Instance.GetScriptDataList().Count;
		for (int i = 0; i < count; i++) {
			var item = Instantiate(_itemPrototype.gameObject, transform, false);
			updateItem.OnUpdateItem(i, item);
			_itemList.Add(item);
		}
	}
}
