/*
 * Holds one story-script command with ID 17, carrying two object names, a message, a color string,
 * a text speed, a font size and a log flag. It moves these values between the editor's
 * TextAndColorChangeConfig panel, ScriptPanelManager's script list, a binary scenario stream and
 * CSV rows. Edit fills the panel from the fields, and ConfigDataToObjectData reads them back.
 * WriteFile and LoadFile must keep the same field order, and LoadFile starts just after the ID
 * that WriteFile emits. MainControlScript hands this data to a ScriptChangeTextAndColor component
 * at run time.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

//テキストと色の変更
public class TextAndColorChangeData : ScriptBaseData
{
    /// <summary>
    /// Taken from the panel's object-name input. It is kept apart from the base _objectName and is
    /// serialized right after it.
    /// </summary>
    public string _changeObjectName;
    /// <summary>
    /// Kept as raw text from the color input. It is stored as UTF-8 and appended to the message in
    /// the list description.
    /// </summary>
    public string _colorChange;
    public string _message;
    public int _speed;
    public int _fontSize;
    /// <summary>
    /// Stored as an int flag. ConfigDataToObjectData writes only 1 or 0, and Edit treats any value
    /// other than 1 as off.
    /// </summary>
    public int _addLog;

    public TextAndColorChangeData()
    {
    }

    /// <summary>
    /// Copies the panel's inputs into this command. The panel is the one that Edit set up with
    /// _nowEditData pointing here.
    /// </summary>
    public override void ConfigDataToObjectData(GameObject go)
    {
        _id = 17;
        _changeObjectName = go.GetComponent<TextAndColorChangeConfig>()._objectNameInput.text;
        _colorChange = go.GetComponent<TextAndColorChangeConfig>()._colorChangeInput.text;
        _message = go.GetComponent<TextAndColorChangeConfig>()._messageInput.text;
        // int.Parse throws on empty or non-numeric text, so the speed and font-size inputs must
        // hold whole numbers.
        _speed = int.Parse(go.GetComponent<TextAndColorChangeConfig>()._speed.text);
        _fontSize = int.Parse(go.GetComponent<TextAndColorChangeConfig>()._fontSize.text);
        if (go.GetComponent<TextAndColorChangeConfig>()._addLog.isOn)
        {
            _addLog = 1;
        }
        else
        {
            _addLog = 0;
        }
    }

    /// <summary>
    /// Fills one row of the script list. Change commands use a shared background color and hide the
    /// auto-delete toggle.
    /// </summary>
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {
        var returnColor = Color.white;
        ColorUtility.TryParseHtmlString("#ddbbffff", out returnColor);
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = returnColor;
        // With the message "Hello" and the color "red", the row reads "Hello red".
        script_panel.GetComponent<ScriptDataPanel>()._description.text = _message + " " + _colorChange;
        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "テキストと色変更";
        // The toggle is also forced off, so a hidden toggle never reports an old state for this
        // row.
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(false);
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
    }

    /// <summary>
    /// Instantiates the config panel prefab from Resources and loads every field into its inputs.
    /// Init comes last so that it sees the filled values and the list index being edited.
    /// </summary>
    public override void Edit(int listindex)
    {
        var go = Instantiate(Resources.Load("Prefab/StoryEdit/TextAndColorChangeConfigPanel")) as GameObject;
        // Links the panel back to this instance so that its values can be written here later.
        go.GetComponent<TextAndColorChangeConfig>()._nowEditData = this;
        go.GetComponent<TextAndColorChangeConfig>()._objectNameInput.text = _changeObjectName;
        go.GetComponent<TextAndColorChangeConfig>()._colorChangeInput.text = _colorChange;
        go.GetComponent<TextAndColorChangeConfig>()._messageInput.text = _message;
        go.GetComponent<TextAndColorChangeConfig>()._speed.text = _speed.ToString();
        go.GetComponent<TextAndColorChangeConfig>()._fontSize.text = _fontSize.ToString();
        if (_addLog == 1)
        {
            go.GetComponent<TextAndColorChangeConfig>()._addLog.isOn = true;
        }
        else
        {
            go.GetComponent<TextAndColorChangeConfig>()._addLog.isOn = false;
        }

        go.GetComponent<TextAndColorChangeConfig>().Init(listindex);
    }

    /// <summary>
    /// Builds a new instance field by field, inserts it at copy_index, and then calls ResetList so
    /// that the script list is rebuilt with the copy in place.
    /// </summary>
    public override void Duplicate(int copy_index)
    {
        var data = new TextAndColorChangeData();
        data._id = _id;
        data._clickFlag = _clickFlag;
        data._selfDelete = _selfDelete;
        data._namelength = _objectName.Length;
        data._objectName = _objectName;
        data._message = _message;
        data._colorChange = _colorChange;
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
        // Reads the fields in the same order that WriteFile writes them, starting just after the
        // 4-byte ID. Each length is a 4-byte int in machine byte order, followed by that many
        // bytes. The ref index moves past every byte read, so the caller can continue with the
        // next command.
        _id = 17;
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
        // The names were written as UTF-16 (Encoding.Unicode), so the length counts bytes, two per
        // char. For example, a prefix of 6 gives a 3-char name, and a prefix of 0 gives an empty
        // string.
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
        // The message and the color use UTF-8, unlike the two names, so their length prefix is a
        // byte count and not a multiple of two.
        _message = System.Text.Encoding.GetEncoding("utf-8").GetString(txtb);
        binarydataIndex = binarydataIndex + txtbyte;

        //カラーのバイト数を取得
        byte[] colorlength = new byte[4];
        Array.Copy(binarydata, binarydataIndex, colorlength, 0, sizeof(int));
        int color = BitConverter.ToInt32(colorlength, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //カラーの取得
        byte[] colorb = new byte[color];
        Array.Copy(binarydata, binarydataIndex, colorb, 0, color);
        _colorChange = System.Text.Encoding.GetEncoding("utf-8").GetString(colorb);
        binarydataIndex = binarydataIndex + color;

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
        // Column 0 is not read here. Columns 1 to 9 hold, in order, clickFlag, selfDelete, the
        // object name, the change name, the message, the color, the speed, the font size and
        // addLog. In the message, each "|" becomes a newline.
        _id = 17;
        _clickFlag = int.Parse(csv_data[1]);
        _selfDelete = int.Parse(csv_data[2]);
        _objectName = csv_data[3];
        _changeObjectName = csv_data[4];
        _message = csv_data[5];
        //改行を|で表す
        var tempstr = _message.Replace("|", "\n");
        _message = tempstr;
        _colorChange = csv_data[6];
        _speed = int.Parse(csv_data[7]);
        _fontSize = int.Parse(csv_data[8]);
        _addLog = int.Parse(csv_data[9]);
    }

    /// <summary>
    /// Emits the ID first, then the same sequence that LoadFile reads.
    /// </summary>
    public override void WriteFile(MemoryStream ms)
    {
        //IDの書き出し
        int Iddata = 17;
        ms.Write(BitConverter.GetBytes(Iddata), 0, sizeof(int));
        //クリックID
        int clickIDdata = _clickFlag;
        ms.Write(BitConverter.GetBytes(clickIDdata), 0, sizeof(int));
        //自動消去フラグ
        int selfDeldata = _selfDelete;
        ms.Write(BitConverter.GetBytes(selfDeldata), 0, sizeof(int));
        //オブジェクトの長さの書き出し
        int namedata = _objectName.Length * 2;
        // Length * 2 equals the UTF-16 byte count because every char is two bytes. For example,
        // "Box" gives 6.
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
        // GetByteCount gives the real UTF-8 size. For example, "あい" takes 6 bytes, so the prefix
        // matches the bytes that follow.
        ms.Write(BitConverter.GetBytes(byteCount), 0, sizeof(int));
        //文章を書き込む
        ms.Write(System.Text.Encoding.GetEncoding("utf-8").GetBytes(_message), 0, byteCount);

        //カラーのバイト数を書き込む
        int colorbytecount = System.Text.Encoding.GetEncoding("utf-8").GetByteCount(_colorChange);
        ms.Write(BitConverter.GetBytes(colorbytecount), 0, sizeof(int));
        //カラーを書き込む
        ms.Write(System.Text.Encoding.GetEncoding("utf-8").GetBytes(_colorChange), 0, colorbytecount);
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
        // Creates a new empty GameObject, which holds the ScriptChangeTextAndColor component that
        // receives this data.
        var temp = new GameObject();
        temp.AddComponent<ScriptChangeTextAndColor>().Init(this);
    }

    public override ScriptBaseData Clone()
    {
        // Returns a new, empty instance of this type, and none of the fields here are copied to
        // it.
        return new TextAndColorChangeData();
    }
}
