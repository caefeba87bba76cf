using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーリーエディタのスクリプトリストの1行: a command's kind, description and its click-wait and
/// auto-delete toggles, which write the flags back into the command.
/// </summary>
public class ScriptDataPanel : MonoBehaviour {
	public Image _backgroundPanel;
	public Text _description;
	public Text _IDText;
	//自動消去
	public Toggle _autoDelete;
	//クリック待ち
	public Toggle _clickwait;

	//表示中のデータ
	ScriptBaseData _data;

	void Awake() {
		_autoDelete.onValueChanged.AddListener(isOn => { if (_data != null) _data._selfDelete = isOn ? 1 : 0; });
		_clickwait.onValueChanged.AddListener(isOn => { if (_data != null) _data._clickFlag = isOn ? 1 : 0; });
	}

	/// <summary>
	/// Shows the data; what the data forces on the toggles (SetDescriptionScriptPanel) goes back into it.
	/// </summary>
	public void SetData(ScriptBaseData data) {
		_data = null;
		_clickwait.gameObject.SetActive(true);
		_autoDelete.isOn = data._selfDelete == 1;
		_clickwait.isOn = data._clickFlag == 1;
		data.SetDescriptionScriptPanel(gameObject);
		data._selfDelete = _autoDelete.isOn ? 1 : 0;
		data._clickFlag = _clickwait.isOn ? 1 : 0;
		_data = data;
	}
}
