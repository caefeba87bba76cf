/*
 * Holds one story-script command with ID 0, carrying a position, a box size, a font size, a speed,
 * RGBA color components, a depth, a message and a log flag. Edit fills a TextConfig panel, and
 * ConfigDataToObjectData reads it back. Duplicate inserts a copy into ScriptPanelManager's list.
 * WriteFile and LoadFile share one fixed field order with the message near the end, and LoadFile
 * starts after the ID. MainControlScript hands the data to a ScriptText component on a new
 * GameObject.
 */
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextData : ScriptBaseData
{
    public string _message;
    public int _x;
    public int _y;
    public int _sizex;
    public int _sizey;
    public int _fontsize;
    public int _speed;
    /// <summary>
    /// The four color components are floats, each serialized as 4 bytes in the binary format.
    /// </summary>
    public float _red;
    public float _green;
    public float _blue;
    public float _alpha;
    public int _depth;
    /// <summary>
    /// Stored as 1 or 0 by ConfigDataToObjectData. Edit treats any value other than 1 as off.
    /// </summary>
    public int _addLog;

    public TextData()
    {
    }

    /// <summary>
    /// Reads every input of the panel that Edit linked here. Any empty or malformed number makes
    /// int.Parse or float.Parse throw.
    /// </summary>
    public override void ConfigDataToObjectData(GameObject go)
    {
        _id = 0;
        _x = int.Parse(go.GetComponent<TextConfig>()._x.text);
        _y = int.Parse(go.GetComponent<TextConfig>()._y.text);
        _sizex = int.Parse(go.GetComponent<TextConfig>()._sizex.text);
        _sizey = int.Parse(go.GetComponent<TextConfig>()._sizey.text);
        _fontsize = int.Parse(go.GetComponent<TextConfig>()._fontsize.text);
        _speed = int.Parse(go.GetComponent<TextConfig>()._speed.text);
        // float.Parse and the ToString calls in Edit both use the current culture, so the decimal
        // separator follows that setting.
        _red = float.Parse(go.GetComponent<TextConfig>()._red.text);
        _green = float.Parse(go.GetComponent<TextConfig>()._green.text);
        _blue = float.Parse(go.GetComponent<TextConfig>()._blue.text);
        _alpha = float.Parse(go.GetComponent<TextConfig>()._alpha.text);
        _depth = int.Parse(go.GetComponent<TextConfig>()._depth.text);
        _message = go.GetComponent<TextConfig>()._message.text;
        if (go.GetComponent<TextConfig>()._addLog.isOn)
        {
            _addLog = 1;
        }
        else
        {
            _addLog = 0;
        }
    }

    /// <summary>
    /// Uses its own background color, unlike the change commands. The auto-delete toggle is shown,
    /// but its isOn state is left as it is.
    /// </summary>
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {
        var returnColor = Color.white;
        ColorUtility.TryParseHtmlString("#ddddffff", out returnColor);
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = returnColor;
        script_panel.GetComponent<ScriptDataPanel>()._description.text = _message;
        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "テキスト作成";
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(true);
    }

    /// <summary>
    /// Instantiates the TextConfig prefab from Resources and writes each field into its inputs.
    /// Init runs last, with the list index being edited.
    /// </summary>
    public override void Edit(int listindex)
    {
        var go = Instantiate(Resources.Load("Prefab/StoryEdit/TextConfigPanel")) as GameObject;
        go.GetComponent<TextConfig>()._nowEditData = this;
        go.GetComponent<TextConfig>()._x.text = _x.ToString();
        go.GetComponent<TextConfig>()._y.text = _y.ToString();
        go.GetComponent<TextConfig>()._sizex.text = _sizex.ToString();
        go.GetComponent<TextConfig>()._sizey.text = _sizey.ToString();
        go.GetComponent<TextConfig>()._fontsize.text = _fontsize.ToString();
        go.GetComponent<TextConfig>()._speed.text = _speed.ToString();
        go.GetComponent<TextConfig>()._red.text = _red.ToString();
        go.GetComponent<TextConfig>()._green.text = _green.ToString();
        go.GetComponent<TextConfig>()._blue.text = _blue.ToString();
        go.GetComponent<TextConfig>()._alpha.text = _alpha.ToString();
        go.GetComponent<TextConfig>()._depth.text = _depth.ToString();
        go.GetComponent<TextConfig>()._message.text = _message;
        if (_addLog == 1)
        {
            go.GetComponent<TextConfig>()._addLog.isOn = true;
        }
        else
        {
            go.GetComponent<TextConfig>()._addLog.isOn = false;
        }

        go.GetComponent<TextConfig>().Init(listindex);
    }

    /// <summary>
    /// Builds a new instance that takes each field, including the color components and the depth.
    /// It inserts the copy at copy_index and then calls ResetList to rebuild the list.
    /// </summary>
    public override void Duplicate(int copy_index)
    {
        var data = new TextData();
        data._id = _id;
        data._clickFlag = _clickFlag;
        data._selfDelete = _selfDelete;
        data._namelength = _objectName.Length;
        data._objectName = _objectName;
        data._message = _message;
        data._x = _x;
        data._y = _y;
        data._sizex = _sizex;
        data._sizey = _sizey;
        data._fontsize = _fontsize;
        data._speed = _speed;
        data._red = _red;
        data._green = _green;
        data._blue = _blue;
        data._alpha = _alpha;
        data._depth = _depth;
        data._addLog = _addLog;
        ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
        ScriptPanelManager.Instance.ResetList();
    }

    //シナリオファイルの作成と読み込みに使うもの
    public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
    {
        // Reads the fields in WriteFile's order, beginning after the 4-byte ID. The ref index
        // moves past every field, so the caller can go on to the next command.
        _id = 0;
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
        // The name is UTF-16, so the length counts bytes, two per char. For example, a prefix of
        // 10 gives 5 chars.
        Array.Copy(binarydata, binarydataIndex, strb, 0, _namelength);
        _objectName = System.Text.Encoding.Unicode.GetString(strb);
        binarydataIndex = binarydataIndex + _namelength;

        //Xの取得
        byte[] xb = new byte[4];
        // Six ints follow the name, in order: x, y, sizex, sizey, font size and speed.
        Array.Copy(binarydata, binarydataIndex, xb, 0, sizeof(int));
        _x = BitConverter.ToInt32(xb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Yの取得
        byte[] yb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, yb, 0, sizeof(int));
        _y = BitConverter.ToInt32(yb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Xサイズの取得
        byte[] sizexb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, sizexb, 0, sizeof(int));
        _sizex = BitConverter.ToInt32(sizexb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Yサイズの取得
        byte[] sizeyb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, sizeyb, 0, sizeof(int));
        _sizey = BitConverter.ToInt32(sizeyb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //文字サイズの取得
        byte[] fontSizeb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, fontSizeb, 0, sizeof(int));
        _fontsize = BitConverter.ToInt32(fontSizeb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //文字のスピードの取得
        byte[] speedb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, speedb, 0, sizeof(int));
        _speed = BitConverter.ToInt32(speedb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Rの取得
        byte[] rb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, rb, 0, sizeof(int));
        // ToSingle rebuilds the float from the 4 bytes that WriteFile emitted. Stepping by
        // sizeof(int) works because a float is also 4 bytes.
        _red = BitConverter.ToSingle(rb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Gの取得
        byte[] gb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, gb, 0, sizeof(int));
        _green = BitConverter.ToSingle(gb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //Bの取得
        byte[] bb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, bb, 0, sizeof(int));
        _blue = BitConverter.ToSingle(bb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //aの取得
        byte[] ab = new byte[4];
        Array.Copy(binarydata, binarydataIndex, ab, 0, sizeof(int));
        _alpha = BitConverter.ToSingle(ab, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //depthの取得
        byte[] depb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, depb, 0, sizeof(int));
        _depth = BitConverter.ToInt32(depb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);

        //文章の長さを取得
        byte[] txtlength = new byte[4];
        Array.Copy(binarydata, binarydataIndex, txtlength, 0, sizeof(int));
        int txtbyte = BitConverter.ToInt32(txtlength, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
        //文章の取得
        byte[] txtb = new byte[txtbyte];
        Array.Copy(binarydata, binarydataIndex, txtb, 0, txtbyte);
        // The message is UTF-8 and comes after depth. Its byte-count prefix can differ from its
        // char count, and a prefix of 0 gives an empty string.
        _message = System.Text.Encoding.GetEncoding("utf-8").GetString(txtb);
        binarydataIndex = binarydataIndex + txtbyte;

        //ログに残すかどうかの取得
        byte[] addLogb = new byte[4];
        Array.Copy(binarydata, binarydataIndex, addLogb, 0, sizeof(int));
        _addLog = BitConverter.ToInt32(addLogb, 0);
        binarydataIndex = binarydataIndex + sizeof(int);
    }

    //csvファイルからシナリオファイルの作成
    public override void LoadFileFromCSV(string[] csv_data)
    {
        // Column 0 is not read here. Columns 1 to 16 hold clickFlag, selfDelete, the name, x, y,
        // sizex, sizey, the font size, the speed, r, g, b, a, depth, the message and addLog. In
        // the message, each "|" becomes a newline.
        _id = 0;
        _clickFlag = int.Parse(csv_data[1]);
        _selfDelete = int.Parse(csv_data[2]);
        _objectName = csv_data[3];
        _x = int.Parse(csv_data[4]);
        _y = int.Parse(csv_data[5]);
        _sizex = int.Parse(csv_data[6]);
        _sizey = int.Parse(csv_data[7]);
        _fontsize = int.Parse(csv_data[8]);
        _speed = int.Parse(csv_data[9]);
        _red = float.Parse(csv_data[10]);
        _green = float.Parse(csv_data[11]);
        _blue = float.Parse(csv_data[12]);
        _alpha = float.Parse(csv_data[13]);
        _depth = int.Parse(csv_data[14]);
        _message = csv_data[15];
        //改行を|で表す
        var tempstr = _message.Replace("|", "\n");
        _message = tempstr;
        _addLog = int.Parse(csv_data[16]);
    }

    /// <summary>
    /// Writes the ID, then the fields in exactly the order LoadFile reads them. Moving any field
    /// breaks reading of existing files.
    /// </summary>
    public override void WriteFile(MemoryStream ms)
    {
        //IDの書き出し
        int Iddata = 0;
        ms.Write(BitConverter.GetBytes(Iddata), 0, sizeof(int));
        //クリックID
        int clickIDdata = _clickFlag;
        ms.Write(BitConverter.GetBytes(clickIDdata), 0, sizeof(int));
        //自動消去フラグ
        int selfDeldata = _selfDelete;
        ms.Write(BitConverter.GetBytes(selfDeldata), 0, sizeof(int));
        //オブジェクトの長さの書き出し
        int namedata = _objectName.Length * 2;
        // Length * 2 matches the UTF-16 bytes. For example, "Title" gives 10.
        ms.Write(BitConverter.GetBytes(namedata), 0, sizeof(int));
        //オブジェクトの名前の書き出し
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_objectName), 0, namedata);
        //Xを書き込む
        int xdata = _x;
        ms.Write(BitConverter.GetBytes(xdata), 0, sizeof(int));
        //Yを書き込む
        int ydata = _y;
        ms.Write(BitConverter.GetBytes(ydata), 0, sizeof(int));
        //Xサイズを書き込む
        int sxdata = _sizex;
        ms.Write(BitConverter.GetBytes(sxdata), 0, sizeof(int));
        //Yサイズを書き込む
        int sydata = _sizey;
        ms.Write(BitConverter.GetBytes(sydata), 0, sizeof(int));
        //文字サイズを書き込む
        int fontSizedata = _fontsize;
        ms.Write(BitConverter.GetBytes(fontSizedata), 0, sizeof(int));
        //スピードを書き込む
        int speeddata = _speed;
        ms.Write(BitConverter.GetBytes(speeddata), 0, sizeof(int));
        //Rを書き込む
        float rdata = _red;
        // GetBytes(float) yields 4 bytes, so writing sizeof(int) bytes covers the whole value.
        ms.Write(BitConverter.GetBytes(rdata), 0, sizeof(int));
        //Gを書き込む
        float gdata = _green;
        ms.Write(BitConverter.GetBytes(gdata), 0, sizeof(int));
        //Bを書き込む
        float bdata = _blue;
        ms.Write(BitConverter.GetBytes(bdata), 0, sizeof(int));
        //aを書き込む
        float adata = _alpha;
        ms.Write(BitConverter.GetBytes(adata), 0, sizeof(int));
        //depthを書き込む
        int dep = _depth;
        ms.Write(BitConverter.GetBytes(dep), 0, sizeof(int));
        //文章のバイト数を書き込む
        int byteCount = System.Text.Encoding.GetEncoding("utf-8").GetByteCount(_message);
        // The UTF-8 byte count is written first. For example, "あい" gives 6, and LoadFile uses that
        // count to slice the message.
        ms.Write(BitConverter.GetBytes(byteCount), 0, sizeof(int));
        //文章を書き込む
        ms.Write(System.Text.Encoding.GetEncoding("utf-8").GetBytes(_message), 0, byteCount);
        //ログに残すかどうかを書き込む
        ms.Write(BitConverter.GetBytes(_addLog), 0, sizeof(int));
    }

    //実際にやる処理
    public override void MainControlScript()
    {
        // Creates an empty GameObject that holds the ScriptText component, which receives this
        // data.
        var temp = new GameObject();
        temp.AddComponent<ScriptText>().Init(this);
    }

    public override ScriptBaseData Clone()
    {
        // Returns a new, empty TextData, and no field of this instance is copied to it.
        return new TextData();
    }
}
