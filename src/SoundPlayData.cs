/*
 * Holds one sound-playback step of a script list: a type number, a cue sheet name and a cue ID.
 * Values come in from a SoundPlayConfig panel through ConfigDataToObjectData, from a CSV row
 * through LoadFileFromCSV, or from a byte stream through LoadFile. They go out through WriteFile,
 * the list-panel text, and Edit, which pushes them back into a newly instantiated config panel.
 * WriteFile and LoadFile share one field order: click flag, self-delete flag, object name, type,
 * cue sheet, cue ID. MainControlScript hands the instance to a ScriptSoundPlay component on a new
 * GameObject.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

//サウンドを再生・停止するだけのスクリプト
public class SoundPlayData : ScriptBaseData
{
    /// <summary>
    /// Saved and loaded as a raw 4-byte int; the loader's note names the non-SE case as VOICE.
    /// </summary>
    public int _TypeID;                 //SE:0
    public string _cueSheetName;        //ファイル名
    public int _cueID;

    //コンストラクタ
    public SoundPlayData()
    {
    }

    //スクリプトのパラメーターをスクリプトパネルに保存
    public override void ConfigDataToObjectData(GameObject go)
    {
        // Id 12 is the value WriteFile emits first and the value both loaders assign, so every way
        // of filling this object agrees on it.
        _id = 12;
        _TypeID = int.Parse(go.GetComponent<SoundPlayConfig>()._type.text);
        _cueSheetName = go.GetComponent<SoundPlayConfig>()._cueSheet.text;
        // int.Parse throws FormatException on empty or non-numeric text. If this line throws,
        // _TypeID and _cueSheetName have already been overwritten.
        _cueID = int.Parse(go.GetComponent<SoundPlayConfig>()._cueID.text);
    }

    //スクリプトリストパネルの説明部分を設定
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {

        Color tmp_color = Color.white;
        ColorUtility.TryParseHtmlString("#5cac1aff", out tmp_color);    //スマホ用カラー
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = tmp_color;
        // The description joins the three values with single spaces. For example, type 0, sheet
        // "bgm" and cue 3 show as "0 bgm 3".
        script_panel.GetComponent<ScriptDataPanel>()._description.text =
            _TypeID.ToString() + " " +
            _cueSheetName + " " +
            _cueID.ToString();

        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "サウンド再生";

        // This step type offers no auto-delete option, so the panel's toggle is hidden.
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(false);
    }

    //編集ボタン押したとき呼ばれる
    public override void Edit(int listindex)
    {
        // Loads the config prefab and instantiates a copy. The copy gets a back-reference in
        // _nowEditData and the current values as text, all before Init(listindex) runs.
        GameObject gob = Resources.Load("Prefab/StoryEdit/SoundPlayConfigPanel") as GameObject;
        gob = GameObject.Instantiate(gob) as GameObject;
        gob.GetComponent<SoundPlayConfig>()._nowEditData = this;
        gob.GetComponent<SoundPlayConfig>()._type.text = _TypeID.ToString();
        gob.GetComponent<SoundPlayConfig>()._cueSheet.text = _cueSheetName;
        gob.GetComponent<SoundPlayConfig>()._cueID.text = _cueID.ToString();
        gob.GetComponent<SoundPlayConfig>().Init(listindex);
    }

    //スクリプトをコピー
    public override void Duplicate(int copy_index)
    {
        // Builds a new instance carrying this one's header and sound fields. It is inserted at
        // copy_index, and ResetList then rebuilds the displayed list.
        SoundPlayData tmp_sound = new SoundPlayData();
        tmp_sound._id = _id;
        tmp_sound._clickFlag = _clickFlag;
        tmp_sound._selfDelete = _selfDelete;
        tmp_sound._namelength = _objectName.Length;
        tmp_sound._objectName = _objectName;
        tmp_sound._TypeID = _TypeID;
        tmp_sound._cueSheetName = _cueSheetName;
        tmp_sound._cueID = _cueID;

        ScriptPanelManager.Instance.InsertScriptDataList(copy_index, tmp_sound);
        ScriptPanelManager.Instance.ResetList();
    }

    //バイナリからロード(上記スクリプトで保存したやつ)
    public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
    {
        // Reading starts at the click flag, so binarydataIndex must already point past the 4-byte
        // id that WriteFile writes first. Each field advances the index by exactly the bytes it
        // consumed, so on return the index sits at the next record.
        _id = 12;//ID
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
        // The prefix is a byte count of UTF-16 text, e.g. 8 for a 4-character name. A count of 0
        // yields an empty name.
        byte[] tmp_objectname = new byte[_namelength];
        System.Array.Copy(binarydata, binarydataIndex, tmp_objectname, 0, _namelength);
        _objectName = System.Text.Encoding.Unicode.GetString(tmp_objectname);//オブジェクト名
        binarydataIndex += _namelength;




        byte[] tmp_type = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_type, 0, 4);
        _TypeID = System.BitConverter.ToInt32(tmp_type, 0);//SEかVOICE
        binarydataIndex += 4;

        byte[] tmp_cuelength = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_cuelength, 0, 4);
        int tmp_length = System.BitConverter.ToInt32(tmp_cuelength, 0);
        binarydataIndex += 4;
        byte[] tmp_cueSheet = new byte[tmp_length];
        System.Array.Copy(binarydata, binarydataIndex, tmp_cueSheet, 0, tmp_length);
        // The cue sheet is decoded as UTF-8, while the object name is UTF-16. Both choices must
        // stay paired with the encodings WriteFile uses.
        _cueSheetName = System.Text.Encoding.GetEncoding("utf-8").GetString(tmp_cueSheet);
        binarydataIndex += tmp_length;

        byte[] tmp_cueID = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_cueID, 0, 4);
        _cueID = System.BitConverter.ToInt32(tmp_cueID, 0);
        binarydataIndex += 4;
    }

    //CSVデータからロード
    public override void LoadFileFromCSV(string[] csv_data)
    {
        _id = 12;//ID
        // csv_data[0] is not read. Columns 1 to 6 fill the same fields in the same order as the
        // binary layout.
        _clickFlag = int.Parse(csv_data[1]); //クリック不可能（実行中フラグ）
        _selfDelete = int.Parse(csv_data[2]); //セルフデリートフラグ
        _objectName = csv_data[3]; //オブジェクト名

        _TypeID = int.Parse(csv_data[4]);//SEかVOICE
        _cueSheetName = csv_data[5];//ファイル名
        _cueID = int.Parse(csv_data[6]);//ファイルID
    }

    //バイナリ保存
    public override void WriteFile(MemoryStream ms)
    {
        int tmp_id = 12;//ID
        ms.Write(System.BitConverter.GetBytes(tmp_id), 0, 4);

        int tmp_clickFlag = _clickFlag;//クリック不可能（実行中フラグ）
        ms.Write(System.BitConverter.GetBytes(tmp_clickFlag), 0, 4);

        int tmp_selfDelete = _selfDelete;//セルフデリートフラグ
        ms.Write(System.BitConverter.GetBytes(tmp_selfDelete), 0, 4);

        // UTF-16 uses two bytes per char here, so Length * 2 equals the encoded size; "Obj1" gives
        // 8.
        int tmp_objectname_length = _objectName.Length * 2;//オブジェクト名の長さ
        ms.Write(System.BitConverter.GetBytes(tmp_objectname_length), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_objectName), 0, tmp_objectname_length);//オブジェクト名



        int tmp_TypeID = _TypeID;//SEかVOICE
        ms.Write(System.BitConverter.GetBytes(tmp_TypeID), 0, 4);
        string tmp_cueSheet = _cueSheetName;//ファイル名
        // UTF-8 size varies per character, so the prefix comes from GetByteCount rather than
        // Length. "se01" is 4 bytes, while each kana takes 3.
        int tmp_cuesheet_length = System.Text.Encoding.GetEncoding("utf-8").GetByteCount(tmp_cueSheet);
        ms.Write(System.BitConverter.GetBytes(tmp_cuesheet_length), 0, 4);
        ms.Write(System.Text.Encoding.GetEncoding("utf-8").GetBytes(tmp_cueSheet), 0, tmp_cuesheet_length);

        int tmp_cueID = _cueID;//ファイルID
        ms.Write(System.BitConverter.GetBytes(tmp_cueID), 0, 4);
    }

    //スクリプト動作のために設置されるオブジェクトとコンポーネント
    public override void MainControlScript()
    {
        // Creates an empty GameObject and passes this data to a new ScriptSoundPlay component
        // through Init.
        GameObject soundpanel = new GameObject();
        soundpanel.AddComponent<ScriptSoundPlay>().Init(this);
    }

    //データクローン
    public override ScriptBaseData Clone()
    {
        // Returns a fresh SoundPlayData with default field values; none of this instance's values
        // are carried over.
        return new SoundPlayData();
    }
}
