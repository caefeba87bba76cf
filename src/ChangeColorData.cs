/*
 * Holds one colour tween command of the story script and carries it between four forms: the
 * editor's config panel (Edit fills it, ConfigDataToObjectData reads it back), the binary script
 * file (LoadFile and WriteFile), a CSV row (LoadFileFromCSV) and the running scene, where
 * MainControlScript hands the data to a new ScriptChangeColor. The binary reader and writer take
 * the fields in the same order after the base header, so a field added to one must be added to the
 * other at the same place. Duplicate inserts a field-by-field copy into the ScriptPanelManager
 * list and redraws it.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 6: tweens the colour of the named story object to the _To colour, from the given
/// colour (_nowOrFrom) or from its current one. Fields after the header: object name (UTF-16),
/// from-given flag (int 1/0), RGBA, RGBA to, duration, delay (floats).
/// </summary>
public class ChangeColorData : ScriptBaseData
{
	/// <summary>
	/// Starts empty, not null, so a new command shows empty panel text.
	/// </summary>
	public string _changeObjectName = string.Empty;
	/// <summary>
	/// When false the tween starts from the object's current colour and the four from-values are
	/// not used.
	/// </summary>
	public bool _nowOrFrom;
	public float _red;
	public float _green;
	public float _blue;
	public float _alpha;
	public float _redTo;
	public float _greenTo;
	public float _blueTo;
	public float _alphaTo;
	public float _duration;
	public float _delay;

	public ChangeColorData()
	{
		_id = (int)Category.CHANGECOLOR;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		ChangeColorConfig config = go.GetComponent<ChangeColorConfig>();
		_changeObjectName = config._changeObjectNameInput.text;
		_nowOrFrom = config._nowOrFrom.isOn;
		// 開始色は指定した時だけ読む
		if (_nowOrFrom)
		{
			// With the flag off, _red to _alpha keep their earlier values, and WriteFile still
			// writes them.
			_red = float.Parse(config._redInput.text);
			_green = float.Parse(config._greenInput.text);
			_blue = float.Parse(config._blueInput.text);
			_alpha = float.Parse(config._alphaInput.text);
		}
		// float.Parse throws on text that is not a number, and the fields set before the failing
		// input stay changed.
		_redTo = float.Parse(config._redInputTo.text);
		_greenTo = float.Parse(config._greenInputTo.text);
		_blueTo = float.Parse(config._blueInputTo.text);
		_alphaTo = float.Parse(config._alphaInputTo.text);
		_duration = float.Parse(config._durationInput.text);
		_delay = float.Parse(config._delayInput.text);
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_CHANGE_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		panel._description.text = _changeObjectName;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_CHANGE_COLOR;
		// The auto-delete toggle is hidden and cleared for this command kind.
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.CHANGE_COLOR_CONFIG_PREFAB)) as GameObject;
		ChangeColorConfig config = go.GetComponent<ChangeColorConfig>();
		// The config keeps a reference to this very object, so an edit writes back into it.
		config._nowEditData = this;
		config._changeObjectNameInput.text = _changeObjectName;
		config._nowOrFrom.isOn = _nowOrFrom;
		// The from-values are shown even when the flag is off.
		config._redInput.text = _red.ToString();
		config._greenInput.text = _green.ToString();
		config._blueInput.text = _blue.ToString();
		config._alphaInput.text = _alpha.ToString();
		config._redInputTo.text = _redTo.ToString();
		config._greenInputTo.text = _greenTo.ToString();
		config._blueInputTo.text = _blueTo.ToString();
		config._alphaInputTo.text = _alphaTo.ToString();
		config._durationInput.text = _duration.ToString();
		config._delayInput.text = _delay.ToString();
		// Init runs last, once every input holds this command's values.
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		// The copy takes the base fields (_clickFlag, _selfDelete, _namelength, _objectName) as
		// well as every colour field.
		ChangeColorData data = new ChangeColorData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_changeObjectName = _changeObjectName,
			_nowOrFrom = _nowOrFrom,
			_red = _red,
			_green = _green,
			_blue = _blue,
			_alpha = _alpha,
			_redTo = _redTo,
			_greenTo = _greenTo,
			_blueTo = _blueTo,
			_alphaTo = _alphaTo,
			_duration = _duration,
			_delay = _delay
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		// The base header is read first and moves binarydataIndex past it; each read below moves
		// it on again, so the order must match WriteFile.
		base.LoadFile(binarydata, ref binarydataIndex);
		_changeObjectName = ReadString(binarydata, ref binarydataIndex);
		// Any int other than 1 reads as false.
		_nowOrFrom = ReadInt(binarydata, ref binarydataIndex) == 1;
		_red = ReadFloat(binarydata, ref binarydataIndex);
		_green = ReadFloat(binarydata, ref binarydataIndex);
		_blue = ReadFloat(binarydata, ref binarydataIndex);
		_alpha = ReadFloat(binarydata, ref binarydataIndex);
		_redTo = ReadFloat(binarydata, ref binarydataIndex);
		_greenTo = ReadFloat(binarydata, ref binarydataIndex);
		_blueTo = ReadFloat(binarydata, ref binarydataIndex);
		_alphaTo = ReadFloat(binarydata, ref binarydataIndex);
		_duration = ReadFloat(binarydata, ref binarydataIndex);
		_delay = ReadFloat(binarydata, ref binarydataIndex);
	}

	//列: 4 オブジェクト名, 5 開始色指定(1/0), 6-9 RGBA, 10-13 変更後RGBA, 14 時間, 15 遅延
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_changeObjectName = csv_data[4];
		// "0", "2" or any other number but 1 gives false; text that is not a number throws.
		_nowOrFrom = int.Parse(csv_data[5]) == 1;
		_red = float.Parse(csv_data[6]);
		_green = float.Parse(csv_data[7]);
		_blue = float.Parse(csv_data[8]);
		_alpha = float.Parse(csv_data[9]);
		_redTo = float.Parse(csv_data[10]);
		_greenTo = float.Parse(csv_data[11]);
		_blueTo = float.Parse(csv_data[12]);
		_alphaTo = float.Parse(csv_data[13]);
		_duration = float.Parse(csv_data[14]);
		_delay = float.Parse(csv_data[15]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _changeObjectName);
		// Written as 1 or 0 to match the == 1 test in LoadFile.
		WriteInt(ms, _nowOrFrom ? 1 : 0);
		WriteFloat(ms, _red);
		WriteFloat(ms, _green);
		WriteFloat(ms, _blue);
		WriteFloat(ms, _alpha);
		WriteFloat(ms, _redTo);
		WriteFloat(ms, _greenTo);
		WriteFloat(ms, _blueTo);
		WriteFloat(ms, _alphaTo);
		WriteFloat(ms, _duration);
		WriteFloat(ms, _delay);
	}

	public override void MainControlScript()
	{
		// A new empty GameObject carries the ScriptChangeColor that plays the tween from this
		// data.
		new GameObject().AddComponent<ScriptChangeColor>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Returns a fresh command with default fields, not a copy of this one; Duplicate is the
		// path that copies.
		return new ChangeColorData();
	}
}
