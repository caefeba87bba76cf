/*
 * Holds one label-end command of the story script editor, carrying only a label name. It moves
 * that name between the config form, the binary stream and CSV, and shows it on a script panel row
 * with its own colour and id text. On run it hands itself to a new ScriptLabelEnd object.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 14: the end of a label's block, where a failed LabelComparison jumps to.
/// Field after the header: label name (UTF-16).
/// </summary>
public class LabelEndData : ScriptBaseData
{
	public string _labelName = string.Empty;

	public LabelEndData()
	{
		_id = (int)Category.LABELEND;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		// Takes the name straight from the form's text with no check, so an empty name is kept as
		// empty.
		_labelName = go.GetComponent<LabelEndConfig>()._labelName.text;
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_LABEL_END_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		panel._description.text = _labelName;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_LABEL_END;
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.LABEL_END_EDITOR_PREFAB)) as GameObject;
		LabelEndConfig config = go.GetComponent<LabelEndConfig>();
		config._nowEditData = this;
		config._labelName.text = _labelName;
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		LabelEndData data = new LabelEndData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_labelName = _labelName
		};
		// ResetList runs after the insert so the redrawn rows include the copy.
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		// Only one string follows the base header, and WriteFile writes the same single field,
		// keeping the two in step.
		base.LoadFile(binarydata, ref binarydataIndex);
		_labelName = ReadString(binarydata, ref binarydataIndex);
	}

	//列: 4 ラベル名
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_labelName = csv_data[4];
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _labelName);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptLabelEnd>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Gives a fresh instance whose label name is empty.
		return new LabelEndData();
	}
}
