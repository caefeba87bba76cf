/*
 * Holds an editor script step made of three strings (_changeSearchName, _changeSearchExceptName,
 * _changeColor) and moves it between four forms: a GroupChangeColorConfig panel, a row in the
 * script list, a binary record and a CSV row. ConfigDataToObjectData and Edit copy the strings out
 * of and into the panel. Duplicate inserts a copy into the ScriptPanelManager list.
 * MainControlScript hands the data to a new ScriptGroupChangeColor component. WriteFile and
 * LoadFile follow the same field order, but LoadFile does not read the leading type id 18 that
 * WriteFile emits.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class GroupChangeColorData : ScriptBaseData
{
	public string _changeSearchName;

	public string _changeSearchExceptName;

	public string _changeColor;

	public GroupChangeColorData()
	{
	}

	/// <summary>
	/// Takes the three panel inputs as typed, with no trimming or checks, and stamps the type id
	/// 18.
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		_id = 18;
		_changeSearchName = go.GetComponent<GroupChangeColorConfig>()._changeSearchName.text;
		_changeSearchExceptName = go.GetComponent<GroupChangeColorConfig>()._changeSearchExceptName.text;
		_changeColor = go.GetComponent<GroupChangeColorConfig>()._ChangeColor.text;
	}

	/// <summary>
	/// Fills one list row with a fixed background tint and a fixed type label. The description is
	/// the three strings joined by single spaces, so "A", "B" and "#fff" show as "A B #fff". The
	/// auto-delete toggle is both hidden and forced off.
	/// </summary>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color _convertedColor = Color.white;
		ColorUtility.TryParseHtmlString("#dd88ffff", out _convertedColor);
		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = _convertedColor;
		script_panel.GetComponent<ScriptDataPanel>()._description.text = _changeSearchName + " " + _changeSearchExceptName + " " + _changeColor;
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "グループ色変更";
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(value: false);
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
	}

	/// <summary>
	/// Instantiates the config prefab, links it to this instance through _nowEditData and preloads
	/// its three inputs. Init(listindex) runs last, once the inputs already hold the current
	/// values.
	/// </summary>
	public override void Edit(int listindex)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryEdit/GroupChangeColorConfigPanel")) as GameObject;
		gameObject.GetComponent<GroupChangeColorConfig>()._nowEditData = this;
		gameObject.GetComponent<GroupChangeColorConfig>()._changeSearchName.text = _changeSearchName;
		gameObject.GetComponent<GroupChangeColorConfig>()._changeSearchExceptName.text = _changeSearchExceptName;
		gameObject.GetComponent<GroupChangeColorConfig>()._ChangeColor.text = _changeColor;
		gameObject.GetComponent<GroupChangeColorConfig>().Init(listindex);
	}

	/// <summary>
	/// Copies every field into a new instance, inserts it into the manager's list at copy_index,
	/// then calls ResetList on the same manager. The strings are shared, but .NET strings are
	/// immutable, so neither copy can change the other's text.
	/// </summary>
	public override void Duplicate(int copy_index)
	{
		GroupChangeColorData data = new GroupChangeColorData
		{
			_id = _id,
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _objectName.Length,
			_objectName = _objectName,
			_changeSearchName = _changeSearchName,
			_changeSearchExceptName = _changeSearchExceptName,
			_changeColor = _changeColor
		};
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.InsertScriptDataList(copy_index, data);
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.ResetList();
	}

	/// <summary>
	/// Reads fields in the order WriteFile writes them, starting with the click flag, so
	/// binarydataIndex must already point past the type id. Each string is a 4-byte byte count
	/// followed by that many UTF-16 bytes; for example, "#fff" is stored as 8 and then 8 bytes. The
	/// index is advanced past every field so the caller can continue with the next record. Lengths
	/// are not checked, so one that runs past the end of binarydata makes Array.Copy throw.
	/// </summary>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		_id = 18;
		byte[] flagBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, flagBytes, 0, 4);
		_clickFlag = BitConverter.ToInt32(flagBytes, 0);
		binarydataIndex += 4;
		flagBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, flagBytes, 0, 4);
		_selfDelete = BitConverter.ToInt32(flagBytes, 0);
		binarydataIndex += 4;
		byte[] nameLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, nameLengthBytes, 0, 4);
		_namelength = BitConverter.ToInt32(nameLengthBytes, 0);
		binarydataIndex += 4;
		byte[] nameBytes = new byte[_namelength];
		Array.Copy(binarydata, binarydataIndex, nameBytes, 0, _namelength);
		// Encoding.Unicode is UTF-16, so _namelength here is a byte count, twice the character
		// count.
		_objectName = Encoding.Unicode.GetString(nameBytes);
		binarydataIndex += _namelength;
		byte[] searchNameLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, searchNameLengthBytes, 0, 4);
		int searchNameLength = BitConverter.ToInt32(searchNameLengthBytes, 0);
		binarydataIndex += 4;
		byte[] searchNameBytes = new byte[searchNameLength];
		Array.Copy(binarydata, binarydataIndex, searchNameBytes, 0, searchNameLength);
		_changeSearchName = Encoding.Unicode.GetString(searchNameBytes);
		binarydataIndex += searchNameLength;
		byte[] searchExceptNameLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, searchExceptNameLengthBytes, 0, 4);
		int searchExceptNameLength = BitConverter.ToInt32(searchExceptNameLengthBytes, 0);
		binarydataIndex += 4;
		byte[] searchExceptNameBytes = new byte[searchExceptNameLength];
		Array.Copy(binarydata, binarydataIndex, searchExceptNameBytes, 0, searchExceptNameLength);
		_changeSearchExceptName = Encoding.Unicode.GetString(searchExceptNameBytes);
		binarydataIndex += searchExceptNameLength;
		byte[] colorLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, colorLengthBytes, 0, 4);
		int colorLength = BitConverter.ToInt32(colorLengthBytes, 0);
		binarydataIndex += 4;
		byte[] colorBytes = new byte[colorLength];
		Array.Copy(binarydata, binarydataIndex, colorBytes, 0, colorLength);
		_changeColor = Encoding.Unicode.GetString(colorBytes);
		binarydataIndex += colorLength;
	}

	/// <summary>
	/// Column 0 is not read. Columns 1 and 2 must be integers or int.Parse throws, and columns 3 to
	/// 6 are copied verbatim, so a row needs at least seven cells.
	/// </summary>
	public override void LoadFileFromCSV(string[] csv_data)
	{
		_id = 18;
		_clickFlag = int.Parse(csv_data[1]);
		_selfDelete = int.Parse(csv_data[2]);
		_objectName = csv_data[3];
		_changeSearchName = csv_data[4];
		_changeSearchExceptName = csv_data[5];
		_changeColor = csv_data[6];
	}

	/// <summary>
	/// The object-name prefix is Length * 2, which equals its UTF-16 byte count ("abc" gives 6);
	/// the other three strings use GetByteCount. Any of the four strings being null makes this
	/// throw.
	/// </summary>
	public override void WriteFile(MemoryStream ms)
	{
		int value = 18;
		ms.Write(BitConverter.GetBytes(value), 0, 4);
		int value2 = _clickFlag;
		ms.Write(BitConverter.GetBytes(value2), 0, 4);
		int value3 = _selfDelete;
		ms.Write(BitConverter.GetBytes(value3), 0, 4);
		int value4 = _objectName.Length * 2;
		ms.Write(BitConverter.GetBytes(value4), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_objectName), 0, value4);
		int value5 = Encoding.Unicode.GetByteCount(_changeSearchName);
		ms.Write(BitConverter.GetBytes(value5), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_changeSearchName), 0, value5);
		int value6 = Encoding.Unicode.GetByteCount(_changeSearchExceptName);
		ms.Write(BitConverter.GetBytes(value6), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_changeSearchExceptName), 0, value6);
		int value7 = Encoding.Unicode.GetByteCount(_changeColor);
		ms.Write(BitConverter.GetBytes(value7), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_changeColor), 0, value7);
	}

	public override void MainControlScript()
	{
		// The new component receives this data object through Init.
		new GameObject().AddComponent<ScriptGroupChangeColor>().Init(this);
	}

	/// <summary>
	/// Returns an empty GroupChangeColorData with no fields copied; Duplicate is what copies
	/// values.
	/// </summary>
	public override ScriptBaseData Clone()
	{
		return new GroupChangeColorData();
	}
}
