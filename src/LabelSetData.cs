/*
 * Holds one label-set command of the story script editor: a label name, an integer value and a
 * flag choosing between setting and adding. Like the other label commands, it moves between the
 * config form, binary stream and CSV, and shows a summary on a script panel row. It also opens its
 * editor prefab, and on run passes itself to a new ScriptLabelSet object.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 13: sets a story label to a value (_setOrAdd 1) or adds the value to it.
/// Fields after the header: label name (UTF-16), value, set-or-add.
/// </summary>
public class LabelSetData : ScriptBaseData
{
	public string _labelName = string.Empty;
	public int _labelValue;
	public int _setOrAdd;

	public LabelSetData()
	{
		_id = (int)Category.LABELSET;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		LabelSetConfig config = go.GetComponent<LabelSetConfig>();
		_labelName = config._labelName.text;
		_labelValue = int.Parse(config._labelValue.text);
		// The toggle stores 1 when on and 0 when off, and Edit turns the toggle back on only for
		// 1.
		_setOrAdd = config._setOrAdd.isOn ? 1 : 0;
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_LABEL_SET_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		// Any value other than 1 shows as adding. For example, name "gold", value 3 and flag 0
		// read "gold += 3", while flag 1 reads "gold = 3".
		panel._description.text = _labelName + (_setOrAdd == 1 ? " = " : " += ") + _labelValue;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_LABEL_SET;
		// 実行後すぐ消えるので自動消去はなし
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.LABEL_SET_EDITOR_PREFAB)) as GameObject;
		LabelSetConfig config = go.GetComponent<LabelSetConfig>();
		config._nowEditData = this;
		config._labelName.text = _labelName;
		config._labelValue.text = _labelValue.ToString();
		config._setOrAdd.isOn = _setOrAdd == 1;
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		LabelSetData data = new LabelSetData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_labelName = _labelName,
			_labelValue = _labelValue,
			_setOrAdd = _setOrAdd
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		base.LoadFile(binarydata, ref binarydataIndex);
		_labelName = ReadString(binarydata, ref binarydataIndex);
		_labelValue = ReadInt(binarydata, ref binarydataIndex);
		// Field order here must match WriteFile: name, value, then flag.
		_setOrAdd = ReadInt(binarydata, ref binarydataIndex);
	}

	//列: 4 ラベル名, 5 値, 6 セットか足しこみか
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_labelName = csv_data[4];
		_labelValue = int.Parse(csv_data[5]);
		// The CSV may carry any integer here, and values other than 0 or 1 are kept unchanged.
		// int.Parse throws FormatException on non-numeric text.
		_setOrAdd = int.Parse(csv_data[6]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _labelName);
		WriteInt(ms, _labelValue);
		WriteInt(ms, _setOrAdd);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptLabelSet>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		return new LabelSetData();
	}
}
