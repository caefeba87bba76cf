/*
 * Holds the settings of one USM movie step in a script list and converts them between the editor
 * config panel, a binary stream, CSV columns and a runtime component. Edit fills a new config
 * panel from these fields, and ConfigDataToObjectData reads the panel back, turning its toggles
 * into 0 or 1 flags. WriteFile and LoadFile share one fixed field order with no optional parts, so
 * both must change together. MainControlScript hands the data to a new runtime object, and
 * Duplicate inserts a copy into the script panel list.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class USMData : ScriptBaseData
{
	/// <summary>
	/// Position fields are floats but are handled as whole numbers: the panel text goes through
	/// int.Parse, and the binary form holds a 4-byte integer.
	/// </summary>
	public float _x;				//!< x座標		
	public float _y;				//!< y座標
	public float _sizex;			//!< x方向拡大率
	public float _sizey;			//!< y方向拡大率
	public float _speed;			//!< 再生速度 
	/// <summary>
	/// These three flags are kept as 0 or 1; the panel reader, the file readers and Duplicate each
	/// map any value other than 1 to 0.
	/// </summary>
	public int _additivemode;		//!< 加算合成フラグ
	public int _loop;				//!< ループ再生するか
	public int _movieFinishDestroy;	//!< ムービー完了すると動的コンボ中も破棄するか
	public int _depth;				//!< 深度
	/// <summary>
	/// Byte count of the UTF-8 file name as last read by LoadFile.
	/// </summary>
	public int _filePathLength;
	public string _fileName;		//!< ファイル名(usmファイル)
	/// <summary>
	/// Kept as text, but WriteFile parses it with int.Parse and stores a 4-byte integer, so it must
	/// always hold integer text.
	/// </summary>
	public string _fileTypeID;
	public string _subFolder;
	public string _fileOption;

	
	public USMData()
	{
	}
	
	/// <summary>
	/// Reads the USM config panel on go back into this object; x, y and depth must be integer text
	/// and both sizes float text, or the parse throws with the earlier fields already changed.
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		this._id = (int)Category.USM;	//!< 固定情報
		this._x = int.Parse(go.GetComponent<USMConfig>()._x.text);	//!< x座標
		this._y = int.Parse(go.GetComponent<USMConfig>()._y.text);	//!< y座標
		this._sizex = float.Parse(go.GetComponent<USMConfig>()._sizex.text);	//!< 横方向の拡大率
		this._sizey = float.Parse(go.GetComponent<USMConfig>()._sizey.text);;	//!< 縦方向の拡大率
		this._depth	 = int.Parse(go.GetComponent<USMConfig>()._depth.text);	//!< 深度
		this._fileName = go.GetComponent<USMConfig>()._filename.text;
		this._fileTypeID = go.GetComponent<USMConfig>()._fileTypeID.text;
		this._subFolder = go.GetComponent<USMConfig>()._subFolder.text;
		this._fileOption = go.GetComponent<USMConfig>()._fileOption.text;
		
		//加算合成フラグ
		if(go.GetComponent<USMConfig>()._additivemode.isOn)
		{
			this._additivemode = 1;
		}
		else
		{
			this._additivemode = 0;
		}

		//ループするかどうか
		if(go.GetComponent<USMConfig>()._loop.isOn)
		{
			this._loop = 1;
		}
		else
		{
			this._loop = 0;
		}

		if(go.GetComponent<USMConfig>()._movieFinishDestroy.isOn)
		{
			this._movieFinishDestroy = 1;
		}
		else
		{
			this._movieFinishDestroy = 0;
		}
	}

	/// <summary>
	/// Styles this step's row in the script list: a background colour from the hex string, the file
	/// name as the description, a fixed label, and the auto-delete control made visible.
	/// </summary>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color col = Color.white;
		ColorUtility.TryParseHtmlString( "#CFAA1AFF", out col );

		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = col;
		script_panel.GetComponent<ScriptDataPanel>()._description.text = this._fileName;
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "USM作成";
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Opens a new config panel from the prefab, copies these fields into its text fields and sets
	/// each toggle on only when its flag is exactly 1; listindex is passed to the panel's Init.
	/// </summary>
	public override void Edit(int listindex)
	{
		GameObject config_panel_ins = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryEdit/USMConfigPanel")) as GameObject;

		// The panel keeps a reference to this object as the data being edited.
		config_panel_ins.GetComponent<USMConfig>()._nowEditData = this;

		config_panel_ins.GetComponent<USMConfig>()._x.text = this._x.ToString();
		config_panel_ins.GetComponent<USMConfig>()._y.text = this._y.ToString();
		config_panel_ins.GetComponent<USMConfig>()._sizex.text = this._sizex.ToString();
		config_panel_ins.GetComponent<USMConfig>()._sizey.text = this._sizey.ToString();
		config_panel_ins.GetComponent<USMConfig>()._depth.text = this._depth.ToString();

		config_panel_ins.GetComponent<USMConfig>()._filename.text = this._fileName;
		config_panel_ins.GetComponent<USMConfig>()._fileTypeID.text = this._fileTypeID;
		config_panel_ins.GetComponent<USMConfig>()._subFolder.text = this._subFolder;
		config_panel_ins.GetComponent<USMConfig>()._fileOption.text = this._fileOption;
		
		//加算合成フラグ
		if(this._additivemode == 1)
		{
			config_panel_ins.GetComponent<USMConfig>()._additivemode.isOn = true;
		}
		else
		{
			config_panel_ins.GetComponent<USMConfig>()._additivemode.isOn = false;
		}
		
		if(this._loop == 1)
		{
			config_panel_ins.GetComponent<USMConfig>()._loop.isOn = true;
		}
		else
		{
			config_panel_ins.GetComponent<USMConfig>()._loop.isOn = false;
		}

		if( this._movieFinishDestroy == 1 )
		{
			config_panel_ins.GetComponent<USMConfig>()._movieFinishDestroy.isOn = true;
		}
		else
		{
			config_panel_ins.GetComponent<USMConfig>()._movieFinishDestroy.isOn = false;
		}

		config_panel_ins.GetComponent<USMConfig>().Init( listindex );
	}

	/// <summary>
	/// Copies the listed fields into a new USMData, inserts it into the script list at copy_index,
	/// then has the manager rebuild its list display.
	/// </summary>
	public override void Duplicate(int copy_index)
	{
		USMData data = new USMData();
		data._id = this._id;
		data._clickFlag = this._clickFlag;
		data._selfDelete = this._selfDelete;
		data._namelength = this._objectName.Length;
		data._objectName = this._objectName;
		// The copy's position is truncated toward zero, the same as WriteFile stores it: 12.7
		// becomes 12 and -3.5 becomes -3.
		data._x = (int)this._x;
		data._y = (int)this._y;
		data._sizex = this._sizex;
		data._sizey = this._sizey;
		data._depth = this._depth;
		data._filePathLength = this._filePathLength;
		data._fileName = this._fileName;
		data._fileTypeID = this._fileTypeID;
		data._subFolder = this._subFolder;
		data._fileOption = this._fileOption;
		
		if(this._additivemode == 1)
		{
			data._additivemode = 1;
		}
		else
		{
			data._additivemode = 0;
		}
		
		if(this._loop == 1)
		{
			data._loop = 1;
		}
		else
		{
			data._loop = 0;
		}

		if( this._movieFinishDestroy == 1 )
		{
			data._movieFinishDestroy = 1;
		}
		else
		{
			data._movieFinishDestroy = 0;
		}

		ScriptPanelManager.Instance.InsertScriptDataList( copy_index, data );
		ScriptPanelManager.Instance.ResetList();
	}
	
	/// <summary>
	/// Reads fields in the order WriteFile writes them, starting at the click flag, so
	/// binarydataIndex must already sit past the category id that WriteFile puts first; on return
	/// it points just past the last flag.
	/// </summary>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		this._id = (int)Category.USM;
		
		byte[] clickflagByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, clickflagByte, 0, 4);
		this._clickFlag = BitConverter.ToInt32(clickflagByte,0);
		binarydataIndex += 4;

		byte[] selfdeleteByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, selfdeleteByte, 0, 4);
		this._selfDelete = BitConverter.ToInt32(selfdeleteByte,0);
		binarydataIndex += 4;
		
		byte[] namelengthByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, namelengthByte, 0, 4);
		this._namelength = BitConverter.ToInt32(namelengthByte,0);
		binarydataIndex += 4;
		
		// The name length is a byte count of UTF-16 text at two bytes per character: a stored
		// length of 8 yields a 4-character name.
		byte[] nameByte = new byte[this._namelength];
		Array.Copy(binarydata, binarydataIndex, nameByte, 0, this._namelength);
		this._objectName= Encoding.Unicode.GetString(nameByte);
		binarydataIndex += this._namelength;
		
		byte[] xByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, xByte, 0, 4);
		this._x = BitConverter.ToInt32(xByte,0);
		binarydataIndex += 4;
		byte[] yByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, yByte, 0, 4);
		this._y = BitConverter.ToInt32(yByte,0);
		binarydataIndex += 4;
		byte[] sizexByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, sizexByte, 0, 4);
		this._sizex = BitConverter.ToSingle(sizexByte,0);
		binarydataIndex += 4;
		byte[] sizeyByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, sizeyByte, 0, 4);
		this._sizey = BitConverter.ToSingle(sizeyByte,0);
		binarydataIndex += 4;

		byte[] depthByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, depthByte, 0, 4);
		this._depth = BitConverter.ToInt32(depthByte,0);
		binarydataIndex += 4;
		
		byte[] filepathLengthByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, filepathLengthByte, 0, 4);
		this._filePathLength = BitConverter.ToInt32(filepathLengthByte,0);
		binarydataIndex += 4;
		
		// The file name, type id, subfolder and option are always present in this layout; a zero
		// length simply gives an empty file name.
		byte[] filepathByte = new byte[this._filePathLength];
		
		Array.Copy(binarydata, binarydataIndex, filepathByte, 0, this._filePathLength);
		this._fileName = Encoding.GetEncoding("utf-8").GetString(filepathByte);
		binarydataIndex += this._filePathLength;


		byte[] fileidByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileidByte, 0, 4);
		this._fileTypeID = BitConverter.ToInt32(fileidByte,0).ToString();
		binarydataIndex += 4;

		byte[] subFolderLengthByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, subFolderLengthByte, 0, 4);
		int subfolderlength = BitConverter.ToInt32(subFolderLengthByte,0);
		binarydataIndex += 4;
		
		byte[] subFolderByte = new byte[subfolderlength];
		Array.Copy(binarydata, binarydataIndex, subFolderByte, 0, subfolderlength);
		this._subFolder = Encoding.GetEncoding("utf-8").GetString(subFolderByte);
		binarydataIndex += subfolderlength;

		byte[] fileOptionLengthByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, fileOptionLengthByte, 0, 4);
		int fileoptionLength = BitConverter.ToInt32(fileOptionLengthByte,0);
		binarydataIndex += 4;
		
		byte[] fileOptionByte = new byte[fileoptionLength];
		Array.Copy(binarydata, binarydataIndex, fileOptionByte, 0, fileoptionLength );
		this._fileOption = Encoding.GetEncoding("utf-8").GetString(fileOptionByte);
		binarydataIndex += fileoptionLength;


		byte[] additiveByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, additiveByte, 0, 4);
		// Any stored value other than 1, such as 2 or -1, is read as 0; the loop and movie-finish
		// flags below follow the same rule.
		int additive = BitConverter.ToInt32(additiveByte,0);
		if(additive == 1)
		{
			this._additivemode = 1;
		}
		else
		{
			this._additivemode = 0;
		}
		binarydataIndex += 4;
		
		byte[] loopByte = new byte[4];
		Array.Copy(binarydata, binarydataIndex, loopByte, 0, 4);
		int loop = BitConverter.ToInt32(loopByte,0);
		if(loop == 1)
		{
			this._loop = 1;
		}
		else
		{
			this._loop = 0;
		}
		binarydataIndex += 4;

		byte[] movieFinishDestroy = new byte[4];
		Array.Copy( binarydata, binarydataIndex, movieFinishDestroy, 0, 4 );
		int destroyMovieValue = BitConverter.ToInt32( movieFinishDestroy, 0 );
		if( destroyMovieValue == 1 )
		{
			this._movieFinishDestroy = 1;
		}
		else
		{
			this._movieFinishDestroy = 0;
		}
		binarydataIndex += 4;
	}
	
	/// <summary>
	/// Fills fields from one split CSV row. Column 0 is not read, and columns 1 to 15 hold the
	/// click flag, self-delete, name, x, y, size x, size y, depth, file name, type id, subfolder,
	/// option and the three flags; the numeric columns throw on text that does not parse.
	/// </summary>
	public override void LoadFileFromCSV( string[] csv_data )
	{
		this._id = (int)Category.USM;
		this._clickFlag = int.Parse(csv_data[1]);
		this._selfDelete = int.Parse(csv_data[2]);
		this._objectName = csv_data[3];
		this._x = int.Parse(csv_data[4]);
		this._y = int.Parse(csv_data[5]);
		this._sizex = float.Parse(csv_data[6]);
		this._sizey = float.Parse(csv_data[7]);
		this._depth = int.Parse(csv_data[8]);
		// File columns are taken as they stand; the text NULL is not turned into an empty string
		// on this path.
		this._fileName = csv_data[9];
		this._fileTypeID = csv_data[10];
		this._subFolder = csv_data[11];
		this._fileOption = csv_data[12];
		int additive = int.Parse(csv_data[13]);
		if(additive == 1)
		{
			this._additivemode = 1;
		}
		else
		{
			this._additivemode = 0;
		}
		int loop = int.Parse(csv_data[14]);
		if(loop == 1)
		{
			this._loop = 1;
		}
		else
		{
			this._loop = 0;
		}

		int movieFinishDestroy = int.Parse(csv_data[15]);
		if(movieFinishDestroy == 1)
		{
			this._movieFinishDestroy = 1;
		}
		else
		{
			this._movieFinishDestroy = 0;
		}
	}
	
	/// <summary>
	/// Writes the category id first, then every field in the order LoadFile reads them, with each
	/// number taking 4 bytes from BitConverter.
	/// </summary>
	public override void WriteFile(MemoryStream ms)
	{
		int id = (int)Category.USM;
		ms.Write( BitConverter.GetBytes(id), 0, 4);
		
		int clickflag = this._clickFlag;
		ms.Write( BitConverter.GetBytes(clickflag), 0, 4);
		
		int selfdelete = this._selfDelete;
		ms.Write( BitConverter.GetBytes(selfdelete), 0, 4);
		
		// Encoding.Unicode uses two bytes per UTF-16 code unit, so a 5-character name gives a
		// length of 10 followed by exactly 10 name bytes.
		int namelength = this._objectName.Length*2;
		ms.Write( BitConverter.GetBytes(namelength), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(this._objectName), 0, namelength);
		
		// The (int) cast truncates toward zero, so a position of 12.7 is stored as 12.
		int x = (int)this._x;
		ms.Write( BitConverter.GetBytes(x), 0, 4);
		
		int y = (int)this._y;
		ms.Write( BitConverter.GetBytes(y), 0, 4);
		
		float sizex = this._sizex;
		ms.Write( BitConverter.GetBytes(sizex), 0, 4);
		
		float sizey = this._sizey;
		ms.Write( BitConverter.GetBytes(sizey), 0, 4);
		
		int depth = this._depth;
		ms.Write( BitConverter.GetBytes(depth), 0, 4);

		string filepath = this._fileName;
		// GetByteCount gives the UTF-8 byte length, which can exceed the character count for
		// non-ASCII names, and LoadFile reads back exactly that many bytes.
		int filepathLength = Encoding.GetEncoding("utf-8").GetByteCount(filepath);
		ms.Write( BitConverter.GetBytes( filepathLength ), 0, 4);
		ms.Write( Encoding.GetEncoding("utf-8").GetBytes( filepath ), 0, filepathLength );

		// int.Parse throws a FormatException if _fileTypeID is not integer text, which leaves the
		// stream partly written.
		int idLength = int.Parse(this._fileTypeID);
		ms.Write( BitConverter.GetBytes( idLength ), 0, 4);

		string folderValue = this._subFolder;
		int folderlength = Encoding.GetEncoding("utf-8").GetByteCount(folderValue);
		ms.Write( BitConverter.GetBytes( folderlength  ), 0, 4);
		ms.Write( Encoding.GetEncoding("utf-8").GetBytes(folderValue), 0, folderlength );

		string optionValue = this._fileOption;
		int optionValueLength = Encoding.GetEncoding("utf-8").GetByteCount(optionValue);
		ms.Write( BitConverter.GetBytes( optionValueLength  ), 0, 4);
		ms.Write( Encoding.GetEncoding("utf-8").GetBytes( optionValue  ), 0, optionValueLength );

		// Flags are written as they are held; the readers in this class keep them at 0 or 1.
		int additive = this._additivemode;
		ms.Write(BitConverter.GetBytes(additive), 0, 4);

		int loop = this._loop;
		ms.Write(BitConverter.GetBytes(loop), 0, 4);

		int movieFinishDestroy = this._movieFinishDestroy;
		ms.Write( BitConverter.GetBytes( movieFinishDestroy ), 0, 4);
	}
	
	/// <summary>
	/// Creates a new GameObject, adds the runtime USM component and passes this data to its Init.
	/// </summary>
	public override void MainControlScript()
	{
		GameObject target = new GameObject();
		ScriptUSM usm = target.AddComponent<ScriptUSM>();
		usm.Init( this ); 
	}
	
	/// <summary>
	/// Returns a new default instance; no fields are copied, unlike Duplicate.
	/// </summary>
	public override ScriptBaseData Clone()
	{
		return new USMData();
	}
}
