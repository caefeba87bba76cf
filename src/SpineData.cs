/*
 * Holds one step that places a Spine image on screen, with position, scale, depth, file type,
 * subfolder, image name and starting animation. Values come in from a SpineConfig panel, a CSV row
 * or the byte stream. They go out through WriteFile, the list panel, and Edit, which reopens a
 * pre-filled SpineConfig. The binary record is the shared header, then the file type as an int,
 * then subfolder, image and animation as length-prefixed UTF-16, then x, y, size and depth.
 * LoadFile and WriteFile must keep this order identical. MainControlScript hands the instance to a
 * ScriptSpine component.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

//画面中央にSpine画像を表示するだけのスクリプト
public class SpineData : ScriptBaseData
{
    /// <summary>
    /// _x and _y are stored as raw 4-byte ints after all the strings in the binary record.
    /// </summary>
    public int _x;		//GUI横座標
    public int _y;		//GUI縦座標
    /// <summary>
    /// Saved with BitConverter as a 4-byte float and read back with ToSingle.
    /// </summary>
    public float _size; //大きさの倍率(178x178だったらsize2で356x356)
    public int _depth;  //画像の深度
    /// <summary>
    /// Kept as text but must hold an integer, because WriteFile int.Parses it into 4 bytes. "03" is
    /// therefore saved as 3 and loads back as "3".
    /// </summary>
    public string _fileTypeID; //ファイルタイプ（varなど）
    public string _subfolderID;   //サブフォルダ
    public string _imageID;   //画像

    public string _animationName; //再生したいアニメーションの名前

    //コンストラクタ
    public SpineData()
    {
    }

    //スクリプトのパラメーターをスクリプトパネルに保存
    public override void ConfigDataToObjectData(GameObject go)
    {
        // Id 9 matches what WriteFile emits first and what both loaders assign.
        _id = 9;
        // int.Parse and float.Parse throw on empty or non-numeric text, and float.Parse follows
        // the current culture's decimal separator. A throw partway through leaves earlier fields
        // already overwritten.
        _x = int.Parse(go.GetComponent<SpineConfig>()._x.text);
        _y = int.Parse(go.GetComponent<SpineConfig>()._y.text);
        _size = float.Parse(go.GetComponent<SpineConfig>()._size.text);
        _depth = int.Parse(go.GetComponent<SpineConfig>()._depth.text);
        _fileTypeID = go.GetComponent<SpineConfig>()._fileTypeID.text;
        _subfolderID = go.GetComponent<SpineConfig>()._subFolder.text;
        _imageID = go.GetComponent<SpineConfig>()._imageID.text;        
        _animationName = go.GetComponent<SpineConfig>()._animationName.text;

    }

    //スクリプトリストパネルの説明部分を設定
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {

        Color tmp_color = Color.white;
        ColorUtility.TryParseHtmlString("#bbaaaaff", out tmp_color);    //スマホ用カラー
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = tmp_color;
        // Shows the subfolder and image name separated by three spaces, e.g. "chara   01".
        script_panel.GetComponent<ScriptDataPanel>()._description.text = _subfolderID + "   " + _imageID;

        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "Spine画像";

        // The auto-delete toggle is made visible for this step type.
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(true);
    }

    //編集ボタン押したとき呼ばれる
    public override void Edit(int listindex)
    {
        GameObject gob = Resources.Load("Prefab/StoryEdit/SpineConfigPanel") as GameObject;
        gob = GameObject.Instantiate(gob) as GameObject;
        gob.GetComponent<SpineConfig>()._nowEditData = this;
        gob.GetComponent<SpineConfig>()._x.text = _x.ToString();
        gob.GetComponent<SpineConfig>()._y.text = _y.ToString();
        // _lastx and _lasty receive the same coordinates as floats via a string round trip; 120
        // becomes 120f.
        gob.GetComponent<SpineConfig>()._lastx = float.Parse(_x.ToString());
        gob.GetComponent<SpineConfig>()._lasty = float.Parse(_y.ToString());
        // _size.ToString uses the current culture, which is the same one float.Parse applies when
        // the panel's text is read back.
        gob.GetComponent<SpineConfig>()._size.text = _size.ToString();
        gob.GetComponent<SpineConfig>()._depth.text = _depth.ToString();
        gob.GetComponent<SpineConfig>()._fileTypeID.text = _fileTypeID;
        gob.GetComponent<SpineConfig>()._subFolder.text = _subfolderID;
        gob.GetComponent<SpineConfig>()._imageID.text = _imageID;
        gob.GetComponent<SpineConfig>()._animationName.text = _animationName; //再生したいアニメーションの名前
     
        // Every field is populated before Init(listindex) runs.
        gob.GetComponent<SpineConfig>().Init(listindex);
    }

    //スクリプトをコピー
    public override void Duplicate(int copy_index)
    {
        // Copies the header and all eight Spine fields into a new instance. The copy is inserted
        // at copy_index, and ResetList redraws the list.
        SpineData tmp_spine = new SpineData();
        tmp_spine._id = _id;
        tmp_spine._clickFlag = _clickFlag;
        tmp_spine._selfDelete = _selfDelete;
        tmp_spine._namelength = _objectName.Length;
        tmp_spine._objectName = _objectName;
        tmp_spine._x = _x;
        tmp_spine._y = _y;
        tmp_spine._size = _size;
        tmp_spine._depth = _depth;
        tmp_spine._fileTypeID = _fileTypeID;
        tmp_spine._subfolderID = _subfolderID;
        tmp_spine._imageID = _imageID;
        tmp_spine._animationName = _animationName;

        ScriptPanelManager.Instance.InsertScriptDataList(copy_index, tmp_spine);
        ScriptPanelManager.Instance.ResetList();
    }

    //バイナリからロード(上記スクリプトで保存したやつ)
    public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
    {
        // Reading starts at the click flag; the caller must already have moved binarydataIndex
        // past the 4-byte id written first by WriteFile.
        _id = 9;//ID
        byte[] tmp_system_flag = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_system_flag, 0, 4);
        _clickFlag = System.BitConverter.ToInt32(tmp_system_flag, 0);//クリック不可能（実行中フラグ）
        binarydataIndex += 4;
        tmp_system_flag = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_system_flag, 0, 4);
        _selfDelete = System.BitConverter.ToInt32(tmp_system_flag, 0);//セルフデリートフラグ
        binarydataIndex += 4;
        byte[] tmp_namelength = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_namelength, 0, 4);
        _namelength = System.BitConverter.ToInt32(tmp_namelength, 0);//オブジェクト名が入った配列の長さ
        binarydataIndex += 4;
        byte[] tmp_objectname = new byte[_namelength];
        System.Array.Copy(binarydata, binarydataIndex, tmp_objectname, 0, _namelength);
        _objectName = System.Text.Encoding.Unicode.GetString(tmp_objectname);//オブジェクト名
        binarydataIndex += _namelength;

        byte[] file_type = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, file_type, 0, 4);
        // The file type is read as an int and turned back into text, so only its numeric value
        // survives a save and load.
        _fileTypeID = System.BitConverter.ToInt32(file_type, 0).ToString();//ファイルタイプ
        binarydataIndex += 4;

        byte[] subfolder = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, subfolder, 0, 4);
        int tmpSubFolder = System.BitConverter.ToInt32(subfolder, 0);
        binarydataIndex += 4;
        // The subfolder prefix counts bytes, not characters; "body" arrives as 8 followed by 8
        // bytes of UTF-16.
        byte[] subfolderbyte = new byte[tmpSubFolder];
        System.Array.Copy(binarydata, binarydataIndex, subfolderbyte, 0, tmpSubFolder);
        _subfolderID = System.Text.Encoding.Unicode.GetString(subfolderbyte);
        binarydataIndex += tmpSubFolder;


        byte[] image = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, image, 0, 4);
        int tmpimageidlength = System.BitConverter.ToInt32(image, 0);
        binarydataIndex += 4;
        byte[] imagebyte = new byte[tmpimageidlength];
        System.Array.Copy(binarydata, binarydataIndex, imagebyte, 0, tmpimageidlength);
        _imageID = System.Text.Encoding.Unicode.GetString(imagebyte);
        binarydataIndex += tmpimageidlength;

        //再生したいアニメーションの名前
        byte[] animation = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, animation, 0, 4);
        int animationLength = System.BitConverter.ToInt32(animation, 0);
        binarydataIndex += 4;
        byte[] animationName = new byte[animationLength];
        System.Array.Copy(binarydata, binarydataIndex, animationName, 0, animationLength);
        _animationName = System.Text.Encoding.Unicode.GetString(animationName);
        binarydataIndex += animationLength;



        // The numeric fields come after all four strings, in the order x, y, size, depth, which
        // WriteFile emits in the same order.
        byte[] tmp_x = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_x, 0, 4);
        _x = System.BitConverter.ToInt32(tmp_x, 0);
        binarydataIndex += 4;
        byte[] tmp_y = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_y, 0, 4);
        _y = System.BitConverter.ToInt32(tmp_y, 0);
        binarydataIndex += 4;
        byte[] tmp_size = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_size, 0, 4);
        _size = System.BitConverter.ToSingle(tmp_size, 0);
        binarydataIndex += 4;
        byte[] tmp_depth = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_depth, 0, 4);
        _depth = System.BitConverter.ToInt32(tmp_depth, 0);
        // binarydataIndex now points just past the depth, at the next record.
        binarydataIndex += 4;

    }

    //CSVデータからロード
    public override void LoadFileFromCSV(string[] csv_data)
    {
        // csv_data[0] is skipped. Columns 4 to 11 follow the binary order: file type, subfolder,
        // image, animation, x, y, size, depth.
        _id = 9;//ID
        _clickFlag = int.Parse(csv_data[1]); //クリック不可能（実行中フラグ）
        _selfDelete = int.Parse(csv_data[2]); //セルフデリートフラグ
        _objectName = csv_data[3]; //オブジェクト名

        _fileTypeID = csv_data[4]; //ファイルタイプ
        _subfolderID = csv_data[5]; //サブフォルダ名
        _imageID = csv_data[6]; //画像

        _animationName = csv_data[7]; //AnimationName

        _x = int.Parse(csv_data[8]); //GUIの横座標
        _y = int.Parse(csv_data[9]); //GUIの縦座標
        // float.Parse uses the current culture, so the CSV's decimal separator must match it.
        _size = float.Parse(csv_data[10]); //GUIの大きさ
        _depth = int.Parse(csv_data[11]); //GUIの深度

    }

    //バイナリ保存
    public override void WriteFile(MemoryStream ms)
    {
        int tmp_id = 9;//ID
        ms.Write(System.BitConverter.GetBytes(tmp_id), 0, 4);

        int tmp_clickFlag = _clickFlag;//クリック不可能（実行中フラグ）
        ms.Write(System.BitConverter.GetBytes(tmp_clickFlag), 0, 4);

        int tmp_selfDelete = _selfDelete;//セルフデリートフラグ
        ms.Write(System.BitConverter.GetBytes(tmp_selfDelete), 0, 4);

        int tmp_objectname_length = _objectName.Length * 2;//オブジェクト名の長さ
        ms.Write(System.BitConverter.GetBytes(tmp_objectname_length), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_objectName), 0, tmp_objectname_length);//オブジェクト名

        // int.Parse throws if _fileTypeID is empty or non-numeric. By that point the id, flags and
        // object name are already in ms.
        int tmp_fileType = int.Parse(_fileTypeID);
        ms.Write(System.BitConverter.GetBytes(tmp_fileType), 0, 4);

        // Length * 2 gives the UTF-16 byte count; a 4-character subfolder writes 8 and then 8
        // bytes.
        int tmp_subfolderlength = _subfolderID.Length * 2;
        ms.Write(System.BitConverter.GetBytes(tmp_subfolderlength), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_subfolderID), 0, tmp_subfolderlength);

        int tmp_imageidlength = _imageID.Length * 2;
        ms.Write(System.BitConverter.GetBytes(tmp_imageidlength), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_imageID), 0, tmp_imageidlength);

        // An empty animation name writes a 0 prefix and no bytes, which LoadFile reads back as "".
        int tmp_animationlength = _animationName.Length * 2;
        ms.Write(System.BitConverter.GetBytes(tmp_animationlength), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_animationName), 0, tmp_animationlength);

        int tmp_x = _x;
        ms.Write(System.BitConverter.GetBytes(tmp_x), 0, 4);
        int tmp_y = _y;
        ms.Write(System.BitConverter.GetBytes(tmp_y), 0, 4);
        float tmp_size = _size;
        // GetBytes on a float yields 4 bytes, matching the 4-byte ToSingle read in LoadFile.
        ms.Write(System.BitConverter.GetBytes(tmp_size), 0, 4);
        int tmp_depth = _depth;
        ms.Write(System.BitConverter.GetBytes(tmp_depth), 0, 4);

    }

    //スクリプト動作のために設置されるオブジェクトとコンポーネント
    public override void MainControlScript()
    {
        // Creates an empty GameObject and passes this data to a new ScriptSpine component through
        // Init.
        GameObject spinePanel = new GameObject();
        spinePanel.AddComponent<ScriptSpine>().Init(this);
    }

    //データクローン
    public override ScriptBaseData Clone()
    {
        // Returns a new SpineData with default values; none of this instance's fields are copied.
        return new SpineData();
    }
}
