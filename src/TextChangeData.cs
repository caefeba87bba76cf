/*
 * Holds one story-script command with ID 1, carrying two object names, a message, a text speed, a
 * font size and a log flag, without the color string. Edit fills a TextChangeConfig panel, and
 * ConfigDataToObjectData reads the panel back. Duplicate inserts a copy into ScriptPanelManager's
 * list. WriteFile and LoadFile share one field order, and LoadFile begins just after the ID. At
 * run time, MainControlScript passes this data to a ScriptChangeText component on a new
 * GameObject.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

//テキストの変更
public class TextChangeData : ScriptBaseData
{
    /// <summary>
    /// Taken from the panel's object-name input. It is serialized right after the base _objectName.
    /// </summary>
    public string _changeObjectName;
    public string _message;
    public int _speed;
    public int _fontSize;
    /// <summary>
    /// Stored as 1 or 0 by ConfigDataToObjectData. Edit treats any value other than 1 as off.
    /// </summary>
    public int _addLog;

    public TextChangeData()
    {
    }

    /// <summary>
    /// Reads the inputs of the panel that Edit linked to this instance.
    /// </summary>
    public override void ConfigDataToObjectData(GameObject go)
    {
        _id = 1;
        _changeObjectName = go.GetComponent<TextChangeConfig>()._objectNameInput.text;
        _message = go.GetComponent<TextChangeConfig>()._messageInput.text;
        // int.Parse throws on empty or non-numeric text, so these inputs must hold whole numbers.
        _speed = int.Parse(go.GetComponent<TextChangeConfig>()._speed.text);
        _fontSize = int.Parse(go.GetComponent<TextChangeConfig>()._fontSize.text);
        if (go.GetComponent<TextChangeConfig>()._addLog.isOn)
        {
            _addLog = 1;
        }
        else
        {
            _addLog = 0;
        }
    }

    /// <summary>
    /// Shows the message as the row text. The auto-delete toggle is hidden and set off for this
    /// command.
    /// </summary>
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {
        var returnColor = Color.white;
        ColorUtility.TryParseHtmlString("#ddbbffff", out returnColor);
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = returnColor;
        script_panel.GetComponent<ScriptDataPanel>()._description.text = _message;
        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "テキスト変更";
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(false);
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
    }


    /// <summary>
    /// Loads the panel prefab from Resources and copies each field into its input. Init runs last,
    /// with the list index being edited.
    /// </summary>
    public override void Edit(int listindex)
    {
        var go = Instantiate(Resources.Load("Prefab/StoryEdit/TextChangeConfigPanel")) as GameObject;
        go.GetComponent<TextChangeConfig>()._nowEditData = this;
        go.GetComponent<TextChangeConfig>()._objectNameInput.text = _changeObjectName;
        go.GetComponent<TextChangeConfig>()._messageInput.text = _message;
        go.GetComponent<TextChangeConfig>()._speed.text = _speed.ToString();
        go.GetComponent<TextChangeConfig>()._fontSize.text = _fontSize.ToString();
        if (_addLog == 1)
        {
            go.GetComponent<TextChangeConfig>()._addLog.isOn = true;
        }
        else
        {
            go.GetComponent<TextChangeConfig>()._addLog.isOn = false;
        }

        go.GetComponent<TextChangeConfig>().Init(listindex);
    }

    /// <summary>
    /// Builds a new instance field by field, inserts it at copy_index, and then calls ResetList to
    /// rebuild the script list.
    /// </summary>
    public override void Duplicate(int copy_index)
    {
        var data = new TextChangeData();
        data._id = _id;
        data._clickFlag = _clickFlag;
        data._selfDelete = _selfDelete;
        data._namelength = _objectName.Length;
        data._objectName = _objectName;
        data._message = _message;
        data._changeObjectName = _changeObjectName;
        data._message = _message;
        data._speed = _speed;
        data._fontSize = _fontSize;
        data._addLog = _addLog;
        ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
        ScriptPanelManager.Instance.ResetList();
    }

    //シナリオファイルの作成と読み込みに使うもの
    public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
    {
        // Reads the fields in WriteFile's order, starting after the 4-byte ID. Lengths are 4-byte
        // ints in machine byte order, and the ref index moves past each field so the caller can
        // read the next command.
        _id = 1;
        //ClickFlagを取得
        byte[] int1b = new byte[4];
        Array.Copy(binarydata, binarydataIndex, int1b, 0, sizeof(int));
        _clickFlag = BitConverter.ToInt32(int1b, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //あとで消えるかどうかを取得
        int1b = new byte[4];

        Array.Copy(binarydata, binarydataIndex, int1b, 0, sizeof(int));
        _selfDelete = BitConverter.ToInt32(int1b, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //オブジェクトの名前の長さを取得
        byte[] int2b = new byte[4];

        Array.Copy(binarydata, binarydataIndex, int2b, 0, sizeof(int));
        _namelength = BitConverter.ToInt32(int2b, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //オブジェクトの名前を取得
        byte[] strb = new byte[_namelength];
        // The names are UTF-16, so the length is a byte count at two per char. For example, a
        // prefix of 8 gives 4 chars.
        Array.Copy(binarydata, binarydataIndex, strb, 0, _namelength);
        _objectName = System.Text.Encoding.Unicode.GetString(strb);
        binarydataIndex = binarydataIndex + _namelength;

        //オブジェクトの名前の長さを取得
        byte[] int3b = new byte[4];

        Array.Copy(binarydata, binarydataIndex, int3b, 0, sizeof(int));
        int changenamelength = BitConverter.ToInt32(int3b, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //オブジェクトの名前を取得

        byte[] strtb = new byte[changenamelength];
        Array.Copy(binarydata, binarydataIndex, strtb, 0, changenamelength);
        _changeObjectName = System.Text.Encoding.Unicode.GetString(strtb);
        binarydataIndex = binarydataIndex + changenamelength;


        //文章の長さを取得
        byte[] txtlength = new byte[4];
        Array.Copy(binarydata, binarydataIndex, txtlength, 0, sizeof(int));
        int txtbyte = BitConverter.ToInt32(txtlength, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //文章の取得
        byte[] txtb = new byte[txtbyte];
        Array.Copy(binarydata, binarydataIndex, txtb, 0, txtbyte);
        // The message uses UTF-8, so its prefix is a plain byte count. A prefix of 0 yields an
        // empty message.
        _message = System.Text.Encoding.GetEncoding("utf-8").GetString(txtb);
        binarydataIndex = binarydataIndex + txtbyte;

        //文字のスピードの取得
        byte[] speedb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, speedb, 0, sizeof(int));
        _speed = BitConverter.ToInt32(speedb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //文字の大きさの取得
        byte[] fontSizeb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, fontSizeb, 0, sizeof(int));
        _fontSize = BitConverter.ToInt32(fontSizeb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //ログに残すかどうかの取得
        byte[] addLogb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, addLogb, 0, sizeof(int));
        _addLog = BitConverter.ToInt32(addLogb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
    }

    //csvファイルからシナリオファイルの作成
    public override void LoadFileFromCSV(string[] csv_data)
    {
        // Column 0 is not read here. Columns 1 to 8 hold clickFlag, selfDelete, the object name,
        // the change name, the message, the speed, the font size and addLog. In the message, each
        // "|" becomes a newline.
        _id = 1;
        _clickFlag = int.Parse(csv_data[1]);
        _selfDelete = int.Parse(csv_data[2]);
        _objectName = csv_data[3];
        _changeObjectName = csv_data[4];
        _message = csv_data[5];
        //改行を|で表す
        var tempstr = _message.Replace("|", "\n");
        _message = tempstr;
        _speed = int.Parse(csv_data[6]);
        _fontSize = int.Parse(csv_data[7]);
        _addLog = int.Parse(csv_data[8]);
    }

    /// <summary>
    /// Writes the ID, then the same sequence that LoadFile reads: three ints, two length-prefixed
    /// UTF-16 names, a length-prefixed UTF-8 message and three ints.
    /// </summary>
    public override void WriteFile(MemoryStream ms)
    {
        //IDの書き出し
        int Iddata = 1;
        ms.Write(BitConverter.GetBytes(Iddata), 0, sizeof(int));
        //クリックID
        int clickIDdata = _clickFlag;
        ms.Write(BitConverter.GetBytes(clickIDdata), 0, sizeof(int));
        //自動消去フラグ
        int selfDeldata = _selfDelete;
        ms.Write(BitConverter.GetBytes(selfDeldata), 0, sizeof(int));
        //オブジェクトの長さの書き出し
        int namedata = _objectName.Length * 2;
        // Length * 2 is the UTF-16 byte count. For example, "Box" is written with a prefix of 6.
        ms.Write(BitConverter.GetBytes(namedata), 0, sizeof(int));
        //オブジェクトの名前の書き出し
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_objectName), 0, namedata);
        //変更オブジェクトの長さの書き出し
        int changenamedata = _changeObjectName.Length * 2;
        ms.Write(BitConverter.GetBytes(changenamedata), 0, sizeof(int));
        //変更オブジェクトの名前の書き出し
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_changeObjectName), 0, changenamedata);
        //文章のバイト数を書き込む
        int byteCount = System.Text.Encoding.GetEncoding("utf-8").GetByteCount(_message);
        // GetByteCount gives the UTF-8 size. For example, "あい" gets a prefix of 6.
        ms.Write(BitConverter.GetBytes(byteCount), 0, sizeof(int));
        //文章を書き込む
        ms.Write(System.Text.Encoding.GetEncoding("utf-8").GetBytes(_message), 0, byteCount);
        //スピードを書き込む
        ms.Write(BitConverter.GetBytes(_speed), 0, sizeof(int));
        //文字の大きさを書き込む
        ms.Write(BitConverter.GetBytes(_fontSize), 0, sizeof(int));
        //ログに残すかどうかを書き込む
        ms.Write(BitConverter.GetBytes(_addLog), 0, sizeof(int));
    }

    //実際にやる処理
    public override void MainControlScript()
    {
        // Creates an empty GameObject that holds the ScriptChangeText component, which receives
        // this data.
        var temp = new GameObject();
        temp.AddComponent<ScriptChangeText>().Init(this);
    }
    public override ScriptBaseData Clone()
    {
        // Returns a new, empty instance of this type, and no field is copied to it.
        return new TextChangeData();
    }
}
