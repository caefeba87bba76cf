/*
 * Holds one move command and carries it between the editor's config panel, the script list row,
 * the binary story file, CSV rows and playback. Edit fills a config panel from the fields, and
 * ConfigDataToObjectData reads a panel's inputs back into them. LoadFile and WriteFile must keep
 * the same field order after the shared header. MainControlScript hands the data to a new
 * ScriptPositionMove component.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 4: tweens the named story object to (_movex, _movey) (both 9999: stay where it is),
/// and with _depthChange moves it to sibling index _depth. Fields after the header: object name
/// (UTF-16), x, y (floats), depth-change flag (int 1/0), depth (int), duration, delay (floats).
/// </summary>
public class PositionMoveData : ScriptBaseData
{
	public string _changeObjectName = string.Empty;
	public float _movex;
	public float _movey;
	public bool _depthChange;
	public int _depth;
	public float _duration;
	public float _delay;

	public PositionMoveData()
	{
		_id = (int)Category.POSITIONMOVE;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		PositionMoveConfig config = go.GetComponent<PositionMoveConfig>();
		_changeObjectName = config._changeObjectNameInput.text;
		// float.Parse uses the current culture and throws on text it cannot read, so bad input
		// stops here with the earlier fields already changed.
		_movex = float.Parse(config._movexInput.text);
		_movey = float.Parse(config._moveyInput.text);
		_depthChange = config._depthChange.isOn;
		// 深度は変更する時だけ読む
		_depth = _depthChange ? int.Parse(config._depthInput.text) : 0;
		_duration = float.Parse(config._durationInput.text);
		_delay = float.Parse(config._delayInput.text);
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_POSITION_MOVE, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		panel._description.text = _changeObjectName;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_POSITION_MOVE;
		// Hiding the auto-delete toggle and forcing it off makes ScriptDataPanel.SetData write
		// _selfDelete back as 0, so a move command shown in the list never deletes itself.
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.POSITION_MOVE_CONFIG_PREFAB)) as GameObject;
		PositionMoveConfig config = go.GetComponent<PositionMoveConfig>();
		config._nowEditData = this;
		config._changeObjectNameInput.text = _changeObjectName;
		config._movexInput.text = _movex.ToString();
		config._moveyInput.text = _movey.ToString();
		config._depthChange.isOn = _depthChange;
		// The depth text is filled even when the flag is off; ConfigDataToObjectData reads it back
		// only when the toggle is on and stores 0 otherwise.
		config._depthInput.text = _depth.ToString();
		config._durationInput.text = _duration.ToString();
		config._delayInput.text = _delay.ToString();
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		// _id is set by the constructor, so only the header and this command's own fields need
		// copying.
		PositionMoveData data = new PositionMoveData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_changeObjectName = _changeObjectName,
			_movex = _movex,
			_movey = _movey,
			_depthChange = _depthChange,
			_depth = _depth,
			_duration = _duration,
			_delay = _delay
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		base.LoadFile(binarydata, ref binarydataIndex);
		_changeObjectName = ReadString(binarydata, ref binarydataIndex);
		_movex = ReadFloat(binarydata, ref binarydataIndex);
		_movey = ReadFloat(binarydata, ref binarydataIndex);
		// Any value other than 1 reads as no depth change; WriteFile writes only 1 or 0.
		_depthChange = ReadInt(binarydata, ref binarydataIndex) == 1;
		_depth = ReadInt(binarydata, ref binarydataIndex);
		_duration = ReadFloat(binarydata, ref binarydataIndex);
		_delay = ReadFloat(binarydata, ref binarydataIndex);
	}

	//列: 4 オブジェクト名, 5 X, 6 Y, 7 深度変更(1/0), 8 深度, 9 時間, 10 遅延
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_changeObjectName = csv_data[4];
		_movex = float.Parse(csv_data[5]);
		_movey = float.Parse(csv_data[6]);
		_depthChange = int.Parse(csv_data[7]) == 1;
		_depth = int.Parse(csv_data[8]);
		_duration = float.Parse(csv_data[9]);
		_delay = float.Parse(csv_data[10]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		// Example: the name "AB" writes a length of 4 and then four bytes, so this command's part
		// after the header is 32 bytes.
		WriteString(ms, _changeObjectName);
		WriteFloat(ms, _movex);
		WriteFloat(ms, _movey);
		WriteInt(ms, _depthChange ? 1 : 0);
		WriteInt(ms, _depth);
		WriteFloat(ms, _duration);
		WriteFloat(ms, _delay);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptPositionMove>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// This returns a blank instance of the same kind, not a copy; ScriptDataManager.GetClone
		// returns it for id 4.
		return new PositionMoveData();
	}
}
