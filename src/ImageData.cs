/*
 * Holds an image-creation script step with an integer position, float size, integer depth and an
 * optional file described by name, type id, subfolder and option. It converts the step between an
 * ImageConfig panel, a list row, a binary record and a CSV row. When the file name is empty, the
 * binary record ends with a zero length and none of the later file fields. The object name is
 * UTF-16, while the file fields are UTF-8. MainControlScript passes the data to a new ScriptImage
 * component.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ImageData : ScriptBaseData
{
	public int _x;

	public int _y;

	/// <summary>
	/// Stored in the binary record as a 4-byte IEEE single-precision float.
	/// </summary>
	public float _size;

	public int _depth;

	/// <summary>
	/// The UTF-8 byte length of _fileName as last read by LoadFile. Duplicate copies it, but
	/// WriteFile recomputes the length instead of using it.
	/// </summary>
	public int _filePathLength;

	public string _fileName;

	/// <summary>
	/// Kept as text but written as an int, so it must parse as one whenever _fileName is not empty.
	/// </summary>
	public string _fileTypeID;

	public string _subFolder;

	public string _fileOption;

	public ImageData()
	{
	}

	/// <summary>
	/// int.Parse and float.Parse throw on empty or non-numeric input, leaving any fields assigned
	/// before the failing one already changed. float.Parse follows the current culture, so whether
	/// "1.5" or "1,5" is accepted depends on it.
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		_id = 2;
		_x = int.Parse(go.GetComponent<ImageConfig>()._x.text);
		_y = int.Parse(go.GetComponent<ImageConfig>()._y.text);
		_size = float.Parse(go.GetComponent<ImageConfig>()._size.text);
		_depth = int.Parse(go.GetComponent<ImageConfig>()._depth.text);
		_fileName = go.GetComponent<ImageConfig>()._filename.text;
		_fileTypeID = go.GetComponent<ImageConfig>()._fileTypeID.text;
		_subFolder = go.GetComponent<ImageConfig>()._subFolder.text;
		_fileOption = go.GetComponent<ImageConfig>()._fileOption.text;
	}

	/// <summary>
	/// Unlike the other fields here, the auto-delete toggle is shown, and its isOn state is left as
	/// it was.
	/// </summary>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color _convertedColor = Color.white;
		ColorUtility.TryParseHtmlString("#ddffddff", out _convertedColor);
		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = _convertedColor;
		script_panel.GetComponent<ScriptDataPanel>()._description.text = _fileName;
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "画像作成";
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// _lastx and _lasty receive the starting position as floats through a string round trip, so
	/// 120 becomes "120" and then 120f.
	/// </summary>
	public override void Edit(int listindex)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryEdit/ImageConfigPanel")) as GameObject;
		gameObject.GetComponent<ImageConfig>()._nowEditData = this;
		gameObject.GetComponent<ImageConfig>()._x.text = _x.ToString();
		gameObject.GetComponent<ImageConfig>()._y.text = _y.ToString();
		gameObject.GetComponent<ImageConfig>()._lastx = float.Parse(_x.ToString());
		gameObject.GetComponent<ImageConfig>()._lasty = float.Parse(_y.ToString());
		gameObject.GetComponent<ImageConfig>()._size.text = _size.ToString();
		gameObject.GetComponent<ImageConfig>()._depth.text = _depth.ToString();
		gameObject.GetComponent<ImageConfig>()._filename.text = _fileName;
		gameObject.GetComponent<ImageConfig>()._fileTypeID.text = _fileTypeID;
		gameObject.GetComponent<ImageConfig>()._subFolder.text = _subFolder;
		gameObject.GetComponent<ImageConfig>()._fileOption.text = _fileOption;
		gameObject.GetComponent<ImageConfig>().Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		ImageData data = new ImageData
		{
			_id = _id,
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _objectName.Length,
			_objectName = _objectName,
			_x = _x,
			_y = _y,
			_size = _size,
			_depth = _depth,
			_filePathLength = _filePathLength,
			_fileName = _fileName,
			_fileTypeID = _fileTypeID,
			_subFolder = _subFolder,
			_fileOption = _fileOption
		};
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.InsertScriptDataList(copy_index, data);
		SingletonMonoBehaviourFast<ScriptPanelManager>.Instance.ResetList();
	}

	/// <summary>
	/// Expects binarydataIndex just past the type id. After the name come four 4-byte fields: x, y,
	/// size and depth. For an object name "ab" (4 UTF-16 bytes), the index moves 4 + 4 + 4 + 4 + 16
	/// + 4 = 36 before the file-name bytes begin.
	/// </summary>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		_id = 2;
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
		byte[] xBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, xBytes, 0, 4);
		_x = BitConverter.ToInt32(xBytes, 0);
		binarydataIndex += 4;
		byte[] yBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, yBytes, 0, 4);
		_y = BitConverter.ToInt32(yBytes, 0);
		binarydataIndex += 4;
		byte[] sizeBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, sizeBytes, 0, 4);
		_size = BitConverter.ToSingle(sizeBytes, 0);
		binarydataIndex += 4;
		byte[] depthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, depthBytes, 0, 4);
		_depth = BitConverter.ToInt32(depthBytes, 0);
		binarydataIndex += 4;
		byte[] filePathLengthBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, filePathLengthBytes, 0, 4);
		_filePathLength = BitConverter.ToInt32(filePathLengthBytes, 0);
		binarydataIndex += 4;
		// A zero length ends the record, matching WriteFile's empty-name branch. The four file
		// fields keep their previous values, which are null on a new instance.
		if (_filePathLength == 0)
		{
			return;
		}
		byte[] fileNameBytes = new byte[_filePathLength];
		Array.Copy(binarydata, binarydataIndex, fileNameBytes, 0, _filePathLength);
		_fileName = Encoding.GetEncoding("utf-8").GetString(fileNameBytes);
		binarydataIndex += _filePathLength;
		byte[] fileTypeBytes = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileTypeBytes, 0, 4);
		// The type id comes back as the decimal text of the stored int.
		_fileTypeID = BitConverter.ToInt32(fileTypeBytes, 0).ToString();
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
	/// Column layout: 1 click flag, 2 self-delete, 3 object name, 4 x, 5 y, 6 size, 7 depth, 8 to
	/// 11 file name, type id, subfolder and option. A row needs twelve cells, and the numeric ones
	/// throw if unparsable.
	/// </summary>
	public override void LoadFileFromCSV(string[] csv_data)
	{
		_id = 2;
		_clickFlag = int.Parse(csv_data[1]);
		_selfDelete = int.Parse(csv_data[2]);
		_objectName = csv_data[3];
		_x = int.Parse(csv_data[4]);
		_y = int.Parse(csv_data[5]);
		_size = float.Parse(csv_data[6]);
		_depth = int.Parse(csv_data[7]);
		// Any cell equal to exactly "NULL" becomes empty, which also rewrites the caller's array
		// in place.
		if (csv_data[8] == "NULL")
		{
			csv_data[8] = string.Empty;
		}
		if (csv_data[9] == "NULL")
		{
			csv_data[9] = string.Empty;
		}
		if (csv_data[10] == "NULL")
		{
			csv_data[10] = string.Empty;
		}
		if (csv_data[11] == "NULL")
		{
			csv_data[11] = string.Empty;
		}
		_fileName = csv_data[8];
		if (!string.IsNullOrEmpty(_fileName))
		{
			_fileTypeID = csv_data[9];
			_subFolder = csv_data[10];
			_fileOption = csv_data[11];
		}
		else
		{
			_fileTypeID = csv_data[9];
			_subFolder = csv_data[10];
			_fileOption = csv_data[11];
		}
	}

	/// <summary>
	/// Writes the fields in the order LoadFile reads them. The size goes through the float overload
	/// of GetBytes, so it occupies 4 bytes like the ints.
	/// </summary>
	public override void WriteFile(MemoryStream ms)
	{
		int value = 2;
		ms.Write(BitConverter.GetBytes(value), 0, 4);
		int value2 = _clickFlag;
		ms.Write(BitConverter.GetBytes(value2), 0, 4);
		int value3 = _selfDelete;
		ms.Write(BitConverter.GetBytes(value3), 0, 4);
		int value4 = _objectName.Length * 2;
		ms.Write(BitConverter.GetBytes(value4), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(_objectName), 0, value4);
		int value5 = _x;
		ms.Write(BitConverter.GetBytes(value5), 0, 4);
		int value6 = _y;
		ms.Write(BitConverter.GetBytes(value6), 0, 4);
		float value7 = _size;
		ms.Write(BitConverter.GetBytes(value7), 0, 4);
		int value8 = _depth;
		ms.Write(BitConverter.GetBytes(value8), 0, 4);
		string text = _fileName;
		int value9 = 0;
		// With a file name, the record gets the UTF-8 name, the int type id (int.Parse throws if
		// it is non-numeric), then the length-prefixed UTF-8 subfolder and option. Without one, it
		// gets only the zero length.
		if (!string.IsNullOrEmpty(_fileName))
		{
			value9 = Encoding.GetEncoding("utf-8").GetByteCount(text);
			ms.Write(BitConverter.GetBytes(value9), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(text), 0, value9);
			int value10 = int.Parse(_fileTypeID);
			ms.Write(BitConverter.GetBytes(value10), 0, 4);
			string text2 = _subFolder;
			int value11 = Encoding.GetEncoding("utf-8").GetByteCount(text2);
			ms.Write(BitConverter.GetBytes(value11), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(text2), 0, value11);
			string text3 = _fileOption;
			int value12 = Encoding.GetEncoding("utf-8").GetByteCount(text3);
			ms.Write(BitConverter.GetBytes(value12), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(text3), 0, value12);
		}
		else
		{
			ms.Write(BitConverter.GetBytes(value9), 0, 4);
		}
	}

	public override void MainControlScript()
	{
		// The new component receives this data object through Init.
		new GameObject().AddComponent<ScriptImage>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		// Returns an empty ImageData with no fields copied; Duplicate is what copies values.
		return new ImageData();
	}
}
