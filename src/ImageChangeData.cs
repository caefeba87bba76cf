/*
 * Holds an image-change script step: a target object name plus a file described by name, type id,
 * subfolder and option strings. It converts the step between an ImageChangeConfig panel, a list
 * row, a binary record and a CSV row. The file block is optional: with an empty file name,
 * WriteFile stores only a zero length and LoadFile stops at that zero, so the type id, subfolder
 * and option are neither written nor read. Object names are UTF-16 in the binary record, while the
 * file fields are UTF-8. MainControlScript passes the data to a new ScriptImageChange component.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ImageChangeData : ScriptBaseData
{
	public string _changeObjectName;

	public string _filename;

	/// <summary>
	/// Kept as text, but WriteFile stores it as a 32-bit integer, so it must parse as an int
	/// whenever _filename is not empty.
	/// </summary>
	public string _filetypeID;

	public string _subFolder;

	public string _fileOption;

	public ImageChangeData()
	{
	}

	/// <summary>
	/// Copies the five panel inputs as typed and stamps the type id 3; nothing is validated until
	/// WriteFile parses _filetypeID.
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		_id = 3;
		_changeObjectName = go.GetComponent<ImageChangeConfig>()._changeObjectNameInput.text;
		_filename = go.GetComponent<ImageChangeConfig>()._filenameInput.text;
		_filetypeID = go.GetComponent<ImageChangeConfig>()._fileTypeIDInput.text;
		_subFolder = go.GetComponent<ImageChangeConfig>()._subFolderInput.text;
		_fileOption = go.GetComponent<ImageChangeConfig>()._fileOptionInput.text;
	}

	/// <summary>
	/// The list row shows only the file name under a fixed tint and label. The auto-delete toggle
	/// is hidden and forced off.
	/// </summary>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color _convertedColor = Color.white;
		ColorUtility.TryParseHtmlString("#ddffddff", out _convertedColor);
		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = _convertedColor;
		script_panel.GetComponent<ScriptDataPanel>()._description.text = _filename;
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "画像変更";
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(value: false);
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
	}

	/// <summary>
	/// Preloads all five inputs and links the panel to this instance before Init(listindex) runs.
	/// </summary>
	public override void Edit(int listindex)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryEdit/ImageChangeConfigPanel")) as GameObject;
		gameObject.GetComponent<ImageChangeConfig>()._nowEditData = this;
		gameObject.GetComponent<ImageChangeConfig>()._changeObjectNameInput.text = _changeObjectName;
		gameObject.GetComponent<ImageChangeConfig>()._filenameInput.text = _filename;
		gameObject.GetComponent<ImageChangeConfig>()._fileTypeIDInput.text = _filetypeID;
		gameObject.GetComponent<ImageChangeConfig>()._subFolderInput.text = _subFolder;
		gameObject.GetComponent<ImageChangeConfig>()._fileOptionInput.text = _fileOption;
		gameObject.GetComponent<ImageChangeConfig>().Init(listindex);
	}

	/// <summary>
	/// Inserts a field-by-field copy at copy_index, then calls ResetList on the same manager.
	/// </summary>
	public override void Duplicate(int copy_index)
	{
		ImageChangeData data = new ImageChangeData
		{
			_id = _id,
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _objectName.Length,
			_objectName = _objectName,
			_changeObjectName = _changeObjectName,
			_filename = _filename,
			_filetypeID = _filetypeID,
			_subFolder = _subFolder,
			_fileOption = _fileOption
		};
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.InsertScriptDataList(copy_index, data);
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.ResetList();
	}

	/// <summary>
	/// Expects binarydataIndex just past the type id. It reads the two flags and two UTF-16 strings
	/// (object name, then target name), then the UTF-8 file-name length.
	/// </summary>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		_id = 3;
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
		_objectName = Encoding.Unicode.GetString(nameBytes);
		binarydataIndex += _namelength;
		byte[] changeNameLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, changeNameLengthBytes, 0, 4);
		int changeNameLength = BitConverter.ToInt32(changeNameLengthBytes, 0);
		binarydataIndex += 4;
		byte[] changeNameBytes = new byte[changeNameLength];
		Array.Copy(binarydata, binarydataIndex, changeNameBytes, 0, changeNameLength);
		_changeObjectName = Encoding.Unicode.GetString(changeNameBytes);
		binarydataIndex += changeNameLength;
		byte[] fileNameLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileNameLengthBytes, 0, 4);
		int fileNameLength = BitConverter.ToInt32(fileNameLengthBytes, 0);
		binarydataIndex += 4;
		// A zero file-name length ends the record, matching WriteFile's empty-name branch. The
		// index has already moved past the length field, and _filename, _filetypeID, _subFolder
		// and _fileOption keep whatever they held, which is null on a new instance.
		if (fileNameLength == 0)
		{
			return;
		}
		byte[] fileNameBytes = new byte[fileNameLength];
		Array.Copy(binarydata, binarydataIndex, fileNameBytes, 0, fileNameLength);
		// UTF-8 here, so fileNameLength counts UTF-8 bytes, not UTF-16 ones.
		_filename = Encoding.GetEncoding("utf-8").GetString(fileNameBytes);
		binarydataIndex += fileNameLength;
		byte[] fileTypeBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileTypeBytes, 0, 4);
		// The type id is stored as a raw int and turned back into text, so 5 becomes "5".
		_filetypeID = BitConverter.ToInt32(fileTypeBytes, 0).ToString();
		binarydataIndex += 4;
		byte[] subFolderLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, subFolderLengthBytes, 0, 4);
		int subFolderLength = BitConverter.ToInt32(subFolderLengthBytes, 0);
		binarydataIndex += 4;
		byte[] subFolderBytes = new byte[subFolderLength];
		Array.Copy(binarydata, binarydataIndex, subFolderBytes, 0, subFolderLength);
		_subFolder = Encoding.GetEncoding("utf-8").GetString(subFolderBytes);
		binarydataIndex += subFolderLength;
		byte[] fileOptionLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileOptionLengthBytes, 0, 4);
		int fileOptionLength = BitConverter.ToInt32(fileOptionLengthBytes, 0);
		binarydataIndex += 4;
		byte[] fileOptionBytes = new byte[fileOptionLength];
		Array.Copy(binarydata, binarydataIndex, fileOptionBytes, 0, fileOptionLength);
		_fileOption = Encoding.GetEncoding("utf-8").GetString(fileOptionBytes);
		binarydataIndex += fileOptionLength;
	}

	/// <summary>
	/// Column 0 is not read. A cell equal to exactly "NULL" in columns 5 to 8 is replaced by an
	/// empty string in the caller's own array. Columns 6 to 8 go to type id, subfolder and option
	/// whether or not the file name is empty.
	/// </summary>
	public override void LoadFileFromCSV(string[] csv_data)
	{
		_id = 3;
		_clickFlag = int.Parse(csv_data[1]);
		_selfDelete = int.Parse(csv_data[2]);
		_objectName = csv_data[3];
		_changeObjectName = csv_data[4];
		if (csv_data[5] == "NULL")
		{
			csv_data[5] = string.Empty;
		}
		if (csv_data[6] == "NULL")
		{
			csv_data[6] = string.Empty;
		}
		if (csv_data[7] == "NULL")
		{
			csv_data[7] = string.Empty;
		}
		if (csv_data[8] == "NULL")
		{
			csv_data[8] = string.Empty;
		}
		_filename = csv_data[5];
		if (!string.IsNullOrEmpty(_filename))
		{
			_filetypeID = csv_data[6];
			_subFolder = csv_data[7];
			_fileOption = csv_data[8];
		}
		else
		{
			_filetypeID = csv_data[6];
			_subFolder = csv_data[7];
			_fileOption = csv_data[8];
		}
	}

	/// <summary>
	/// Writes the id 3, the two flags, then both object names as a Length * 2 prefix plus UTF-16
	/// bytes; for example, "bg" becomes 4 followed by 4 bytes.
	/// </summary>
	public override void WriteFile(MemoryStream ms)
	{
		int value = 3;
		ms.Write(BitConverter.GetBytes(value), 0, 4);
		int value2 = _clickFlag;
		ms.Write(BitConverter.GetBytes(value2), 0, 4);
		int value3 = _selfDelete;
		ms.Write(BitConverter.GetBytes(value3), 0, 4);
		int value4 = _objectName.Length * 2;
		ms.Write(BitConverter.GetBytes(value4), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_objectName), 0, value4);
		int value5 = _changeObjectName.Length * 2;
		ms.Write(BitConverter.GetBytes(value5), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_changeObjectName), 0, value5);
		int value6 = 0;
		// An empty or null file name writes only the zero length. Otherwise int.Parse(_filetypeID)
		// throws on a non-numeric id, after the file name has already gone into ms.
		if (!string.IsNullOrEmpty(_filename))
		{
			value6 = Encoding.GetEncoding("utf-8").GetByteCount(_filename);
			ms.Write(BitConverter.GetBytes(value6), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(_filename), 0, value6);
			int value7 = int.Parse(_filetypeID);
			ms.Write(BitConverter.GetBytes(value7), 0, 4);
			string text = _subFolder;
			int value8 = Encoding.GetEncoding("utf-8").GetByteCount(text);
			ms.Write(BitConverter.GetBytes(value8), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(text), 0, value8);
			string text2 = _fileOption;
			int value9 = Encoding.GetEncoding("utf-8").GetByteCount(text2);
			ms.Write(BitConverter.GetBytes(value9), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(text2), 0, value9);
		}
		else
		{
			ms.Write(BitConverter.GetBytes(value6), 0, 4);
		}
	}

	public override void MainControlScript()
	{
		// The new component receives this data object through Init.
		new GameObject().AddComponent<ScriptImageChange>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Returns an empty ImageChangeData with no fields copied.
		return new ImageChangeData();
	}
}
