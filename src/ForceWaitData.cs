/*
 * Holds one forced-wait command of the story script and carries it between the editor's config
 * panel, the script list panel, the binary and CSV script files, and playback. The editor parses
 * the wait from a ForceWaitConfig, shows it as text on a ScriptDataPanel, and opens the config
 * prefab again to edit it. Loading and saving handle the base class header first and then the
 * float. At playback the record is handed to a new ScriptForceWait component.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 8: blocks taps for _waitTime seconds, then steps on (0 blocks until cleared).
/// Field after the header: wait time (4-byte float).
/// </summary>
public class ForceWaitData : ScriptBaseData
{
	public float _waitTime;

	public ForceWaitData()
	{
		_id = (int)Category.FORCEWAIT;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		// float.Parse throws FormatException on text that is not a number, such as an empty field.
		// It also reads with the current culture, so whether "1,5" or "1.5" parses depends on the
		// device locale.
		_waitTime = float.Parse(go.GetComponent<ForceWaitConfig>()._waitTime.text);
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_FORCE_WAIT_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		// The number is shown as plain text: a wait of 1.5 reads "1.5".
		panel._description.text = _waitTime.ToString();
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_FORCE_WAIT;
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.CHANGE_FORCE_WAIT_PREFAB)) as GameObject;
		ForceWaitConfig config = go.GetComponent<ForceWaitConfig>();
		config._nowEditData = this;
		config._waitTime.text = _waitTime.ToString();
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		// The copy takes the base header fields and the wait time; it is inserted at copy_index,
		// and then ResetList is called.
		ForceWaitData data = new ForceWaitData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_waitTime = _waitTime
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		base.LoadFile(binarydata, ref binarydataIndex);
		// The float is read right after the base header, the same order WriteFile writes it, so
		// binarydataIndex lands on the next command.
		_waitTime = ReadFloat(binarydata, ref binarydataIndex);
	}

	//列: 4 待ち時間
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		// The CSV value is parsed with the same culture rule as the config text; a cell that is
		// not a number makes this throw.
		_waitTime = float.Parse(csv_data[4]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteFloat(ms, _waitTime);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptForceWait>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		return new ForceWaitData();
	}
}
