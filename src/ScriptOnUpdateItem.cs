using UnityEngine;

/// <summary>
/// ストーリーエディタのスクリプトリスト: fills a row (ScriptDataPanel) with the script data at its index.
/// </summary>
public class ScriptOnUpdateItem : MonoBehaviour {
	public void OnUpdateItem(int itemCount, GameObject obj) {
		var list = ScriptPanelManager.Instance.GetScriptDataList();
		// リストの外の行は隠す
		if (itemCount < 0 || itemCount >= list.Count) {
			obj.SetActive(false);
			return;
		}
		obj.SetActive(true);
		obj.GetComponent<ScriptDataPanel>().SetData(list[itemCount]);
	}
}
