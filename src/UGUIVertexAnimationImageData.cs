/*
 * Holds the settings of one vertex-animation image step in a script list and moves them between
 * the editor config panel, a binary stream, CSV columns and a runtime component. Edit fills a new
 * config panel from these fields. ConfigDataToObjectData reads the panel's text fields back,
 * parsing the numbers and collecting vertex weights from the panel's control object. WriteFile and
 * LoadFile share one field order, including an optional file block, so a change to either must be
 * made to both in step. MainControlScript hands the data to a new runtime object, and Duplicate
 * inserts a copy into the script panel list.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UGUIVertexAnimationImageData : ScriptBaseData
{
	public int _x;						//!< x座標		
	public int _y;						//!< y座標
	/// <summary>
	/// Scale value, stored as a 4-byte float in the binary form.
	/// </summary>
	public float _size;
	public int _depth;					//!< 深度
	/// <summary>
	/// Byte count of the UTF-8 file name as last read by LoadFile; zero there means the file fields
	/// after it were absent from the stream.
	/// </summary>
	public int _filePathLength;
	public string _fileName;
	/// <summary>
	/// Kept as text, but WriteFile parses it with int.Parse and writes it as a 4-byte integer, so
	/// it must hold integer text whenever _fileName is not empty.
	/// </summary>
	public string _fileTypeID;
	public string _subFolder;
	public string _fileOption;

	/// <summary>
	/// Quake value and time are plain floats carried unchanged through the panel, the binary stream
	/// and the CSV row.
	/// </summary>
	public float _quakeValue;
	public float _quakeTime;

	/// <summary>
	/// Sparse list of vertex weights: only vertices with a weight above zero are stored, each with
	/// its position in the control object's weight array.
	/// </summary>
	public List<VertexWeightData> _vertexWeightList = new List<VertexWeightData>();

	/// <summary>
	/// One stored vertex weight; _index is the slot in the control object's _vertexWeight array and
	/// _weight is the value found there.
	/// </summary>
	public class VertexWeightData
	{
		public float _weight;
		public int _index;
	}

	public UGUIVertexAnimationImageData()
	{
	}

	/// <summary>
	/// Reads the config panel on go back into this object; each int.Parse or float.Parse throws if
	/// its field text is not a valid number, which stops the read part way with the earlier fields
	/// already overwritten.
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		_id = (int)Category.UGUIVERTEXANIMATIONIMAGE;
		_x = int.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._x.text );
		_y = int.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._y.text );
		_size = float.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._size.text );
		_depth	 = int.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._depth.text );
		_fileName = go.GetComponent<UGUIVertexAnimationImageConfig>()._filename.text;
		_fileTypeID = go.GetComponent<UGUIVertexAnimationImageConfig>()._fileTypeID.text;
		_subFolder = go.GetComponent<UGUIVertexAnimationImageConfig>()._subfolder.text;
		_fileOption = go.GetComponent<UGUIVertexAnimationImageConfig>()._fileoption.text;

		_quakeValue = float.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._quakeValue.text );
		_quakeTime = float.Parse( go.GetComponent<UGUIVertexAnimationImageConfig>()._quakeTime.text );

		// The list is replaced, not appended to, so weights from an earlier read do not linger.
		// Only weights above zero are kept: weights [0, 0.5, 0, 1] give the entries (index 1, 0.5)
		// and (index 3, 1).
		_vertexWeightList = new List<VertexWeightData>();
		for( int i = 0; i < go.GetComponent<UGUIVertexAnimationImageConfig>()._ControlObject.GetComponent<UGUIVertexAnimationImage>()._vertexWeight.Length; i++ )
		{
			if( go.GetComponent<UGUIVertexAnimationImageConfig>()._ControlObject.GetComponent<UGUIVertexAnimationImage>()._vertexWeight[ i ] > 0.0f )
			{
				VertexWeightData vertex = new VertexWeightData();
				vertex._index = i;
				vertex._weight = go.GetComponent<UGUIVertexAnimationImageConfig>()._ControlObject.GetComponent<UGUIVertexAnimationImage>()._vertexWeight[ i ];
				_vertexWeightList.Add( vertex );
			}
		}
	}

	/// <summary>
	/// Styles this step's row in the script list: a background colour from the hex string, the file
	/// name as the description, a fixed label, and the auto-delete control made visible.
	/// </summary>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color col = Color.white;
		ColorUtility.TryParseHtmlString( "#DD3388FF", out col );

		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = col;
		script_panel.GetComponent<ScriptDataPanel>()._description.text = _fileName;
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "頂点アニメーション";
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// Opens a new config panel from the prefab and copies these fields into its text fields for
	/// editing; listindex is passed on to the panel's Init.
	/// </summary>
	public override void Edit( int listindex )
	{
		GameObject config_panel_ins = UnityEngine.Object.Instantiate(Resources.Load("Prefab/StoryEdit/UGUIVertexAnimationConfigPanel")) as GameObject;

		// The panel keeps a reference to this object as the data being edited.
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._nowEditData = this;

		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._x.text = this._x.ToString();
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._y.text = this._y.ToString();

		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._size.text = this._size.ToString();
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._depth.text = this._depth.ToString();

		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._filename.text = this._fileName;
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._fileTypeID.text = this._fileTypeID;
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._subfolder.text = this._subFolder;
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._fileoption.text = this._fileOption;
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._quakeValue.text = this._quakeValue.ToString();
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._quakeTime.text = this._quakeTime.ToString();

		// The panel receives the same list object, not a copy, so changes the panel makes to it
		// also appear in this data.
		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>()._vertexWeightList = this._vertexWeightList;

		config_panel_ins.GetComponent<UGUIVertexAnimationImageConfig>().Init(listindex);
	}

	/// <summary>
	/// Builds a field-by-field copy, inserts it into the script list at copy_index, then has the
	/// manager rebuild its list display.
	/// </summary>
	public override void Duplicate(int copy_index)
	{
		UGUIVertexAnimationImageData data = new UGUIVertexAnimationImageData();
		data._id = this._id;
		data._clickFlag = this._clickFlag;
		data._selfDelete = this._selfDelete;
		data._namelength = this._objectName.Length;
		data._objectName = this._objectName;
		data._x = this._x;
		data._y = this._y;
		data._size = this._size;
		data._depth = this._depth;
		data._filePathLength = this._filePathLength;
		data._fileName = this._fileName;
		data._fileTypeID = this._fileTypeID;
		data._subFolder = this._subFolder;
		data._fileOption = this._fileOption;
		data._quakeValue = this._quakeValue;
		data._quakeTime = this._quakeTime;
		// Weights are copied into new VertexWeightData objects, so later edits to the duplicate's
		// entries leave the original untouched; entries with a weight of zero or below are
		// dropped.
		List<VertexWeightData> vertexData = new List<VertexWeightData>();
		for( int i = 0; i < this._vertexWeightList.Count; i++ )
		{
			if( this._vertexWeightList[ i ]._weight > 0.0f )
			{
				VertexWeightData addData = new VertexWeightData();
				addData._index = this._vertexWeightList[ i ]._index;
				addData._weight = this._vertexWeightList[ i ]._weight;
				vertexData.Add( addData );
			}
		}
		data._vertexWeightList = vertexData;
		ScriptPanelManager.Instance.InsertScriptDataList( copy_index, data );
		ScriptPanelManager.Instance.ResetList();
	}

	/// <summary>
	/// Reads fields in the order WriteFile writes them, starting at the click flag, so
	/// binarydataIndex must already sit past the category id that WriteFile puts first; on return
	/// it points just past the last vertex weight. Each integer or float takes 4 bytes in
	/// BitConverter's machine byte order.
	/// </summary>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		this._id = (int)Category.UGUIVERTEXANIMATIONIMAGE;
		
		byte[] clickflagByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, clickflagByte, 0, 4 );
		this._clickFlag = BitConverter.ToInt32( clickflagByte, 0 );
		binarydataIndex += 4;

		byte[] selfdeleteByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, selfdeleteByte, 0, 4 );
		this._selfDelete = BitConverter.ToInt32( selfdeleteByte, 0 );
		binarydataIndex += 4;
		
		byte[] namelengthByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, namelengthByte, 0, 4 );
		this._namelength = BitConverter.ToInt32( namelengthByte, 0 );
		binarydataIndex += 4;
		
		// The name length is a byte count of UTF-16 text at two bytes per character: a stored
		// length of 8 yields a 4-character name.
		byte[] nameByte = new byte[this._namelength];
		Array.Copy( binarydata, binarydataIndex, nameByte, 0, this._namelength );
		this._objectName = Encoding.Unicode.GetString( nameByte );
		binarydataIndex += this._namelength;

		byte[] xByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, xByte, 0, 4 );
		this._x = BitConverter.ToInt32( xByte, 0 );
		binarydataIndex += 4;
		byte[] yByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, yByte, 0, 4 );
		this._y = BitConverter.ToInt32( yByte, 0 );
		binarydataIndex += 4;
		byte[] sizeByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, sizeByte, 0, 4 );
		this._size = BitConverter.ToSingle( sizeByte, 0 );
		binarydataIndex += 4;

		byte[] depthByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, depthByte, 0, 4 );
		this._depth = BitConverter.ToInt32( depthByte, 0 );
		binarydataIndex += 4;

		byte[] filepathLengthByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, filepathLengthByte, 0, 4 );
		this._filePathLength = BitConverter.ToInt32( filepathLengthByte, 0 );
		binarydataIndex += 4;

		// A zero file-path length means WriteFile stored an empty file name and wrote none of the
		// type id, subfolder or option; those fields then keep whatever values this object already
		// held.
		if( this._filePathLength != 0 )
		{
			byte[] filepathByte = new byte[this._filePathLength];
			Array.Copy( binarydata, binarydataIndex, filepathByte, 0, this._filePathLength );
			this._fileName = Encoding.GetEncoding("utf-8").GetString( filepathByte );
			binarydataIndex += this._filePathLength;
			
			byte[] fileidByte = new byte[4];
			Array.Copy(binarydata, binarydataIndex, fileidByte, 0, 4 );
			// The file type id is stored as an integer and turned back into text here.
			this._fileTypeID = BitConverter.ToInt32( fileidByte, 0 ).ToString();
			binarydataIndex += 4;
			
			byte[] subFolderLengthByte = new byte[4];
			Array.Copy(binarydata, binarydataIndex, subFolderLengthByte, 0, 4 );
			int subfolderlength = BitConverter.ToInt32( subFolderLengthByte, 0 );
			binarydataIndex += 4;
			
			byte[] subFolderByte = new byte[subfolderlength];
			Array.Copy(binarydata, binarydataIndex, subFolderByte, 0, subfolderlength );
			this._subFolder = Encoding.GetEncoding("utf-8").GetString(subFolderByte);
			binarydataIndex += subfolderlength;
			
			byte[] fileOptionLengthByte = new byte[4];
			Array.Copy(binarydata, binarydataIndex, fileOptionLengthByte, 0, 4 );
			int fileoptionLength = BitConverter.ToInt32( fileOptionLengthByte, 0 );
			binarydataIndex += 4;
			
			byte[] fileOptionByte = new byte[fileoptionLength];
			Array.Copy(binarydata, binarydataIndex, fileOptionByte, 0, fileoptionLength );
			this._fileOption = Encoding.GetEncoding("utf-8").GetString(fileOptionByte);
			binarydataIndex += fileoptionLength;
		}

		byte[] quakeValueByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, quakeValueByte, 0, 4 );
		this._quakeValue = BitConverter.ToSingle( quakeValueByte, 0 );
		binarydataIndex += 4;
		byte[] quakeTimeByte = new byte[4];
		Array.Copy( binarydata, binarydataIndex, quakeTimeByte, 0, 4 );
		this._quakeTime = BitConverter.ToSingle( quakeTimeByte, 0 );
		binarydataIndex += 4;

		// A count precedes the weight pairs; each pair is a 4-byte index followed by a 4-byte
		// float, so a count of 3 advances the index by 4 + 3 × 8 = 28 bytes.
		byte[] vertexWeightCount = new byte[4];
		Array.Copy( binarydata, binarydataIndex, vertexWeightCount, 0, 4 );
		int weightCount = BitConverter.ToInt32( vertexWeightCount, 0 );
		binarydataIndex += 4;

		List<VertexWeightData> vertex = new List<VertexWeightData>();
		for( int i = 0; i < weightCount; i++ )
		{
			byte[] indexByte = new byte[4];
			Array.Copy( binarydata, binarydataIndex, indexByte, 0, 4 );
			int index = BitConverter.ToInt32( indexByte, 0 );
			binarydataIndex += 4;
			byte[] weightByte = new byte[4];
			Array.Copy( binarydata, binarydataIndex, weightByte, 0, 4 );
			float weight = BitConverter.ToSingle( weightByte, 0 );
			binarydataIndex += 4;

			VertexWeightData vertexData = new VertexWeightData();
			vertexData._index = index;
			vertexData._weight = weight;
			vertex.Add( vertexData );
		}
		this._vertexWeightList = vertex;
	}
		
	/// <summary>
	/// Fills fields from one split CSV row. Column 0 is not read, and columns 1 to 13 hold the
	/// click flag, self-delete, name, x, y, size, depth, file name, type id, subfolder, option,
	/// quake value and quake time; the numeric columns throw on text that does not parse.
	/// </summary>
	public override void LoadFileFromCSV(string[] csv_data)
	{
		this._id = (int)Category.UGUIVERTEXANIMATIONIMAGE;
		this._clickFlag = int.Parse( csv_data[ 1 ]);
		this._selfDelete = int.Parse( csv_data[ 2 ]);
		this._objectName = csv_data[ 3 ];
		this._x = int.Parse( csv_data[ 4 ]);
		this._y = int.Parse( csv_data[ 5] );
		this._size = float.Parse( csv_data[ 6 ]);
		this._depth = int.Parse( csv_data[ 7 ]);

		// The literal text NULL in any of the four file columns stands for an empty value.
		if( csv_data[ 8 ] == "NULL" )
		{
			csv_data[ 8 ] = string.Empty;
		}
		if( csv_data[ 9 ] == "NULL" )
		{
			csv_data[ 9 ] = string.Empty;
		}
		if( csv_data[ 10] == "NULL" )
		{
			csv_data[ 10 ] = string.Empty;
		}
		if( csv_data[ 11 ] == "NULL" )
		{
			csv_data[ 11 ] = string.Empty;
		}

		this._fileName = csv_data[ 8 ];
		if( !string.IsNullOrEmpty( this._fileName ))
		{
			this._fileTypeID = csv_data[ 9 ];
			this._subFolder = csv_data[ 10 ];
			this._fileOption = ( csv_data[ 11 ] );
		}
		else
		{
			this._fileTypeID = csv_data[ 9 ];
			this._subFolder  = csv_data[ 10 ];
			this._fileOption = csv_data[ 11 ];
		}

		this._quakeValue = float.Parse( csv_data[ 12 ]);
		this._quakeTime = float.Parse( csv_data[ 13 ]);
	}
	
	/// <summary>
	/// Writes the category id first, then every field in the order LoadFile reads them, with each
	/// number taking 4 bytes from BitConverter.
	/// </summary>
	public override void WriteFile(MemoryStream ms)
	{
		int id = (int)Category.UGUIVERTEXANIMATIONIMAGE;
		ms.Write( BitConverter.GetBytes(id), 0, 4);
		int clickflag = this._clickFlag;
		ms.Write(BitConverter.GetBytes(clickflag), 0, 4);
		int selfdelete = this._selfDelete;
		ms.Write(BitConverter.GetBytes(selfdelete), 0, 4);
		// Encoding.Unicode uses two bytes per UTF-16 code unit, so a 5-character name gives a
		// length of 10 followed by exactly 10 name bytes.
		int namelength = this._objectName.Length*2;
		ms.Write(BitConverter.GetBytes(namelength), 0, 4);
		ms.Write(Encoding.Unicode.GetBytes(this._objectName), 0, namelength);

		int x = this._x;
		ms.Write(BitConverter.GetBytes(x), 0, 4);
		int y = this._y;
		ms.Write(BitConverter.GetBytes(y), 0, 4);
		float size = this._size;
		ms.Write(BitConverter.GetBytes(size), 0, 4);
		int depth = this._depth;
		ms.Write(BitConverter.GetBytes(depth), 0, 4);

		string filepath = this._fileName;
		int filepathLength = 0;

		// With an empty or null file name only a zero length is written and the type id, subfolder
		// and option are skipped; LoadFile reads that zero and skips the same fields.
		if( !string.IsNullOrEmpty( this._fileName ))
		{
			filepathLength = Encoding.GetEncoding("utf-8").GetByteCount( filepath );
			ms.Write(BitConverter.GetBytes( filepathLength ), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes( filepath ), 0, filepathLength );

			// int.Parse throws a FormatException if _fileTypeID is not integer text, which leaves
			// the stream partly written.
			int idLength = int.Parse(this._fileTypeID);
			ms.Write(BitConverter.GetBytes( idLength ), 0, 4);

			string folderValue = this._subFolder;
			int folderlength = Encoding.GetEncoding("utf-8").GetByteCount(folderValue);
			ms.Write(BitConverter.GetBytes( folderlength  ), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes(folderValue), 0, folderlength );

			string optionValue = this._fileOption;
			int optionValueLength = Encoding.GetEncoding("utf-8").GetByteCount(optionValue);
			ms.Write(BitConverter.GetBytes( optionValueLength  ), 0, 4);
			ms.Write(Encoding.GetEncoding("utf-8").GetBytes( optionValue  ), 0, optionValueLength );
		}
		else
		{
			ms.Write(BitConverter.GetBytes(filepathLength), 0, 4 );
		}

		float quakeValue = this._quakeValue;
		ms.Write( BitConverter.GetBytes(quakeValue), 0, 4 );
		float quakeTime = this._quakeTime;
		ms.Write( BitConverter.GetBytes(quakeTime), 0, 4 );

		// Writes the count, then an index and a weight for each entry, in the layout LoadFile
		// expects.
		int weightCount = this._vertexWeightList.Count;
		ms.Write( BitConverter.GetBytes(weightCount), 0, 4 );
		for( int i = 0; i < this._vertexWeightList.Count; i++ )
		{
			int index = this._vertexWeightList[ i ]._index;
			ms.Write( BitConverter.GetBytes(index), 0, 4 );
			float vertexWeight = this._vertexWeightList[ i ]._weight;
			ms.Write( BitConverter.GetBytes(vertexWeight), 0, 4 );
		}
	}
	
	/// <summary>
	/// Creates a new GameObject, adds the runtime vertex-animation component and passes this data
	/// to its Init.
	/// </summary>
	public override void MainControlScript()
	{
		GameObject target = new GameObject();
		ScriptUGUIVertexAnimationImage componetn = target.AddComponent<ScriptUGUIVertexAnimationImage>();
		componetn.Init( this );
	}
	
	/// <summary>
	/// Returns a new default instance; no fields are copied, unlike Duplicate.
	/// </summary>
	public override ScriptBaseData Clone()
	{
		return new UGUIVertexAnimationImageData();
	}
}
