using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of every story script command (the *Data classes). A story file is a run of records:
/// the command id (4-byte int), the common header (click flag, self-delete flag, byte length of
/// the object name, the name in UTF-16), then the command's own fields. LoadFile starts after
/// the id; WriteFile writes the id too.
/// </summary>
public abstract class ScriptBaseData : ScriptableObject
{
	/// <summary>
	/// コマンドの種類（ファイルに書かれるID、DataPrefabConstantsの並び順）
	/// </summary>
	public enum Category
	{
		TEXT = 0,
		TEXTCHANGE = 1,
		IMAGE = 2,
		IMAGECHANGE = 3,
		POSITIONMOVE = 4,
		CHANGESCALE = 5,
		CHANGECOLOR = 6,
		DELETEORDER = 7,
		FORCEWAIT = 8,
		SPINE = 9,
		SPINECHANGEANIMATION = 10,
		USM = 11,
		SOUNDPLAY = 12,
		LABELSET = 13,
		LABELEND = 14,
		LABELCOMPARISON = 15,
		BRANCHMESSAGE = 16,
		TEXTANDCOLORCHANGE = 17,
		GROUPCHANGECOLOR = 18,
		UGUIVERTEXANIMATIONIMAGE = 19,
	}

	public int _id;
	//1ならクリック待ちをする
	public int _clickFlag;
	//1なら次のステップで消える
	public int _selfDelete;
	//オブジェクト名のバイト数（UTF-16）
	public int _namelength;
	public string _objectName = string.Empty;

	//設定パネルの入力内容をデータにする
	public abstract void ConfigDataToObjectData(GameObject go);
	//エディタのスクリプトパネルに表示する
	public abstract void SetDescriptionScriptPanel(GameObject script_panel);
	//設定パネルを開いて編集する
	public abstract void Edit(int listindex);
	//複製してリストに挿入する
	public abstract void Duplicate(int copy_index);
	//実際にやる処理
	public abstract void MainControlScript();
	//同じ種類の新しいデータ
	public abstract ScriptBaseData Clone();

	/// <summary>
	/// Reads the common header; binarydataIndex must be past the id and ends past the name.
	/// </summary>
	public virtual void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		_clickFlag = ReadInt(binarydata, ref binarydataIndex);
		_selfDelete = ReadInt(binarydata, ref binarydataIndex);
		_namelength = ReadInt(binarydata, ref binarydataIndex);
		_objectName = Encoding.Unicode.GetString(binarydata, binarydataIndex, _namelength);
		binarydataIndex += _namelength;
	}

	/// <summary>
	/// Reads the common columns of a CSV row: 1 click flag, 2 self delete, 3 object name.
	/// </summary>
	public virtual void LoadFileFromCSV(string[] csv_data)
	{
		_clickFlag = int.Parse(csv_data[1]);
		_selfDelete = int.Parse(csv_data[2]);
		_objectName = csv_data[3];
	}

	/// <summary>
	/// Writes the id and the common header.
	/// </summary>
	public virtual void WriteFile(MemoryStream ms)
	{
		WriteInt(ms, _id);
		WriteInt(ms, _clickFlag);
		WriteInt(ms, _selfDelete);
		WriteString(ms, _objectName);
	}

	protected static int ReadInt(byte[] binarydata, ref int binarydataIndex)
	{
		int value = BitConverter.ToInt32(binarydata, binarydataIndex);
		binarydataIndex += sizeof(int);
		return value;
	}

	protected static float ReadFloat(byte[] binarydata, ref int binarydataIndex)
	{
		float value = BitConverter.ToSingle(binarydata, binarydataIndex);
		binarydataIndex += sizeof(float);
		return value;
	}

	//UTF-16の文字列（バイト数、文字列）
	protected static string ReadString(byte[] binarydata, ref int binarydataIndex)
	{
		int length = ReadInt(binarydata, ref binarydataIndex);
		string value = Encoding.Unicode.GetString(binarydata, binarydataIndex, length);
		binarydataIndex += length;
		return value;
	}

	protected static void WriteInt(MemoryStream ms, int value)
	{
		ms.Write(BitConverter.GetBytes(value), 0, sizeof(int));
	}

	protected static void WriteFloat(MemoryStream ms, float value)
	{
		ms.Write(BitConverter.GetBytes(value), 0, sizeof(float));
	}

	protected static void WriteString(MemoryStream ms, string value)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(value);
		WriteInt(ms, bytes.Length);
		ms.Write(bytes, 0, bytes.Length);
	}
}
