/*
 * Holds one scale tween command of the story script and carries it between the config panel (Edit
 * fills it, ConfigDataToObjectData reads it back), the binary script file, a CSV row and the
 * running scene, where MainControlScript hands it to a new ScriptChangeScale. LoadFile and
 * WriteFile take the fields in one order after the base header.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 5: tweens the scale of the named story object to (_scalex, _scaley).
/// Fields after the header: object name (UTF-16), scale x, scale y, duration, delay (floats).
/// </summary>
public class ChangeScaleData : ScriptBaseData
{
	public string _changeObjectName = string.Empty;
	public float _scalex;
	public float _scaley;
	public float _duration;
	public float _delay;

	public ChangeScaleData()
	{
		_id = (int)Category.CHANGESCALE;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		ChangeScaleConfig config = go.GetComponent<ChangeScaleConfig>();
		_changeObjectName = config._changeObjectNameInput.text;
		// float.Parse throws on text that is not a number; the name read just before stays
		// changed.
		_scalex = float.Parse(config._scalexInput.text);
		_scaley = float.Parse(config._scaleyInput.text);
		_duration = float.Parse(config._durationInput.text);
		_delay = float.Parse(config._delayInput.text);
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_PANEL_CHANGE_SCALE, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		panel._description.text = _changeObjectName;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_CHANGE_SCALE;
		// The auto-delete toggle is hidden and cleared for this command kind.
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.CHANGE_SCALE_CONFIG_PREFAB)) as GameObject;
		ChangeScaleConfig config = go.GetComponent<ChangeScaleConfig>();
		// The config keeps a reference to this very object, so an edit writes back into it.
		config._nowEditData = this;
		config._changeObjectNameInput.text = _changeObjectName;
		config._scalexInput.text = _scalex.ToString();
		config._scaleyInput.text = _scaley.ToString();
		config._durationInput.text = _duration.ToString();
		config._delayInput.text = _delay.ToString();
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		// The copy takes the base fields as well as the name, both scales, duration and delay.
		ChangeScaleData data = new ChangeScaleData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_changeObjectName = _changeObjectName,
			_scalex = _scalex,
			_scaley = _scaley,
			_duration = _duration,
			_delay = _delay
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		// Each read moves binarydataIndex on past the base header and then each field, so the
		// order must match WriteFile.
		base.LoadFile(binarydata, ref binarydataIndex);
		_changeObjectName = ReadString(binarydata, ref binarydataIndex);
		_scalex = ReadFloat(binarydata, ref binarydataIndex);
		_scaley = ReadFloat(binarydata, ref binarydataIndex);
		_duration = ReadFloat(binarydata, ref binarydataIndex);
		_delay = ReadFloat(binarydata, ref binarydataIndex);
	}

	//列: 4 オブジェクト名, 5 X倍率, 6 Y倍率, 7 時間, 8 遅延
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_changeObjectName = csv_data[4];
		_scalex = float.Parse(csv_data[5]);
		_scaley = float.Parse(csv_data[6]);
		_duration = float.Parse(csv_data[7]);
		_delay = float.Parse(csv_data[8]);
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _changeObjectName);
		WriteFloat(ms, _scalex);
		WriteFloat(ms, _scaley);
		WriteFloat(ms, _duration);
		WriteFloat(ms, _delay);
	}

	public override void MainControlScript()
	{
		// A new empty GameObject carries the ScriptChangeScale that plays the tween.
		new GameObject().AddComponent<ScriptChangeScale>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Returns a fresh command with default fields, not a copy; Duplicate is the path that
		// copies.
		return new ChangeScaleData();
	}
}
