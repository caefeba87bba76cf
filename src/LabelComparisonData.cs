/*
 * Holds one label-comparison command of the story script editor: a label name, a comparison code
 * and an integer value. It fills itself from the editor's config form, a binary stream or a CSV
 * row, and writes itself back to a stream. It also draws its summary on a script panel row, opens
 * its editor prefab and duplicates itself into the ScriptPanelManager list. On run it hands itself
 * to a new ScriptLabelComparison object.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 15: compares a story label with a value (1 "&gt;", 2 "==", 3 "&lt;") and, when the
/// comparison fails, jumps to the label's end. Fields after the header: label name (UTF-16),
/// comparison, value.
/// </summary>
public class LabelComparisonData : ScriptBaseData
{
	public string _labelName = string.Empty;
	public int _labelComparison;
	public int _labelValue;

	public LabelComparisonData()
	{
		_id = (int)Category.LABELCOMPARISON;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		LabelComparisonConfig config = go.GetComponent<LabelComparisonConfig>();
		_labelName = config._labelName.text;
		// int.Parse throws FormatException on empty or non-numeric text, so both number fields
		// must hold plain integers before this runs.
		_labelComparison = int.Parse(config._labelComparison.text);
		_labelValue = int.Parse(config._labelValue.text);
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_LABEL_COMPARISON_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		string[] comparison = { "?", ">", "==", "<" };
		// Codes outside 1 to 3 show "?". For example, name "flag", code 2 and value 5 read "flag
		// == 5", while code 4 reads "flag ? 5".
		panel._description.text = _labelName + " " + (_labelComparison >= 1 && _labelComparison <= 3 ? comparison[_labelComparison] : comparison[0]) + " " + _labelValue;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_LABEL_COMPARISON;
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.LABEL_COMPARISON_EDITOR_PREFAB)) as GameObject;
		LabelComparisonConfig config = go.GetComponent<LabelComparisonConfig>();
		config._nowEditData = this;
		config._labelName.text = _labelName;
		config._labelComparison.text = _labelComparison.ToString();
		config._labelValue.text = _labelValue.ToString();
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		LabelComparisonData data = new LabelComparisonData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_labelName = _labelName,
			_labelComparison = _labelComparison,
			_labelValue = _labelValue
		};
		// The copy is inserted at copy_index first, then ResetList redraws the rows so the new
		// entry appears.
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		// Reads must follow the WriteFile order of base header, name, comparison, value;
		// reordering either side misreads every later field.
		base.LoadFile(binarydata, ref binarydataIndex);
		_labelName = ReadString(binarydata, ref binarydataIndex);
		_labelComparison = ReadInt(binarydata, ref binarydataIndex);
		_labelValue = ReadInt(binarydata, ref binarydataIndex);
	}

	//列: 4 ラベル名, 5 比較演算子, 6 値
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_labelName = csv_data[4];
		_labelComparison = int.Parse(csv_data[5]);
		_labelValue = int.Parse(csv_data[6]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _labelName);
		WriteInt(ms, _labelComparison);
		WriteInt(ms, _labelValue);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptLabelComparison>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Returns a new instance with default fields; copying values is done by Duplicate.
		return new LabelComparisonData();
	}
}
