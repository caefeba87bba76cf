/*
 * Holds one step that switches a named Spine object to another animation: the target object's name
 * and the animation name. Values come in from a SpineChangeAnimationConfig panel, a CSV row or the
 * byte stream. They go out through WriteFile, the list panel, and Edit, which reopens the config
 * panel pre-filled. The binary record is the shared header (click flag, self-delete flag, object
 * name) followed by the two names, each as a 4-byte byte count plus UTF-16 text. LoadFile must
 * read these back in exactly that order. MainControlScript passes the instance to a
 * ScriptSpineAnimationChange component.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

//Spineのアニメーションを変更するだけのスクリプト
public class SpineChangeAnimationData : ScriptBaseData
{
    public string _changeObjectName;    //変更したいオブジェクト名
    public string _changeAnimationName; //変更後のアニメーション名

    //コンストラクタ
    public SpineChangeAnimationData()
    {
    }

    //スクリプトのパラメーターをスクリプトパネルに保存
    public override void ConfigDataToObjectData(GameObject go)
    {
        // Id 10 matches what WriteFile emits first and what both loaders assign.
        _id = 10;
        _changeObjectName = go.GetComponent<SpineChangeAnimationConfig>()._changeObjectName.text;
        _changeAnimationName = go.GetComponent<SpineChangeAnimationConfig>()._changeAnimationName.text;
    }

    //スクリプトリストパネルの説明部分を設定
    public override void SetDescriptionScriptPanel(GameObject script_panel)
    {
        Color tmp_color = Color.white;
        ColorUtility.TryParseHtmlString("#55aaaaff", out tmp_color);
        script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = tmp_color;
        // The two names are concatenated with no separator, so "girl" and "idle" display as
        // "girlidle".
        script_panel.GetComponent<ScriptDataPanel>()._description.text = _changeObjectName + _changeAnimationName;

        script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "Spineアニメーション変更";

        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(false);
        // Besides being hidden, the toggle is unchecked, so its state reads false even though it
        // cannot be seen.
        script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
    }

    //編集ボタン押したとき呼ばれる
    public override void Edit(int listindex)
    {
        // Instantiates the config prefab and gives it a back-reference plus the two names as text.
        // This happens before Init(listindex) runs.
        GameObject gob = Resources.Load("Prefab/StoryEdit/SpineAnimationChangeConfigPanel") as GameObject;
        gob = GameObject.Instantiate(gob) as GameObject;
        gob.GetComponent<SpineChangeAnimationConfig>()._nowEditData = this;

        gob.GetComponent<SpineChangeAnimationConfig>()._changeObjectName.text = _changeObjectName;
        gob.GetComponent<SpineChangeAnimationConfig>()._changeAnimationName.text = _changeAnimationName;
        gob.GetComponent<SpineChangeAnimationConfig>().Init(listindex);
    }

    //スクリプトをコピー
    public override void Duplicate(int copy_index)
    {
        // Creates a new instance with this one's header fields and both names. It is inserted into
        // the manager's list at copy_index, and ResetList then redraws the list.
        SpineChangeAnimationData tmp_spinechengedata = new SpineChangeAnimationData();
        tmp_spinechengedata._id = _id;
        tmp_spinechengedata._clickFlag = _clickFlag;
        tmp_spinechengedata._selfDelete = _selfDelete;
        tmp_spinechengedata._namelength = _objectName.Length;
        tmp_spinechengedata._objectName = _objectName;
        tmp_spinechengedata._changeObjectName = _changeObjectName;
        tmp_spinechengedata._changeAnimationName = _changeAnimationName;

        ScriptPanelManager.Instance.InsertScriptDataList(copy_index, tmp_spinechengedata);
        ScriptPanelManager.Instance.ResetList();
    }

    //バイナリからロード(スクリプトで保存したやつ)
    public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
    {


        // Like the other loaders, reading begins at the click flag, so the caller must already
        // have consumed the 4-byte id. Each read moves binarydataIndex forward by what it took.
        _id = 10;//ID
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

        byte[] tmp_objectNamelength = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_objectNamelength, 0, 4);
        // Each name is a byte-count prefix followed by that many UTF-16 bytes; a 3-character name
        // is stored as 6 and then 6 bytes. A count reaching past the end of binarydata makes
        // Array.Copy throw.
        int changeNamelength = System.BitConverter.ToInt32(tmp_objectNamelength, 0);//変更したいオブジェクト名が入った配列の長さ
        binarydataIndex += 4;
        byte[] changeObjectname = new byte[changeNamelength];
        System.Array.Copy(binarydata, binarydataIndex, changeObjectname, 0, changeNamelength);
        _changeObjectName = System.Text.Encoding.Unicode.GetString(changeObjectname);//変更したいオブジェクト名
        binarydataIndex += changeNamelength;

        byte[] tmp_animationNamelength = new byte[4];
        System.Array.Copy(binarydata, binarydataIndex, tmp_animationNamelength, 0, 4);
        int changeAnimationNamelength = System.BitConverter.ToInt32(tmp_animationNamelength, 0);//アニメーション名が入った配列の長さ
        binarydataIndex += 4;
        byte[] changeAnimationname = new byte[changeAnimationNamelength];
        System.Array.Copy(binarydata, binarydataIndex, changeAnimationname, 0, changeAnimationNamelength);
        _changeAnimationName = System.Text.Encoding.Unicode.GetString(changeAnimationname);//アニメーション名
        // The index now sits just past the animation name, at the first byte after this record.
        binarydataIndex += changeAnimationNamelength;

    }

    //CSVデータからロード
    public override void LoadFileFromCSV(string[] csv_data)
    {


        _id = 10;//ID
        // csv_data[0] is skipped. Columns 1 to 5 follow the binary order: click flag, self-delete,
        // object name, target name, animation name.
        _clickFlag = int.Parse(csv_data[1]); //クリック不可能（実行中フラグ）
        _selfDelete = int.Parse(csv_data[2]); //セルフデリートフラグ
        _objectName = csv_data[3]; //オブジェクト名

        _changeObjectName = csv_data[4]; //変更したいオブジェクト名
        // Column 5 supplies the animation name to switch to.
        _changeAnimationName = csv_data[5];

    }

    //バイナリ保存
    public override void WriteFile(MemoryStream ms)
    {

        // The id is written first so a reader can choose the record type before calling LoadFile,
        // which starts after it.
        int tmp_id = 10;//ID
        ms.Write(System.BitConverter.GetBytes(tmp_id), 0, 4);

        int tmp_clickFlag = _clickFlag;//クリック不可能（実行中フラグ）
        ms.Write(System.BitConverter.GetBytes(tmp_clickFlag), 0, 4);

        int tmp_selfDelete = _selfDelete;//セルフデリートフラグ
        ms.Write(System.BitConverter.GetBytes(tmp_selfDelete), 0, 4);

        int tmp_objectname_length = _objectName.Length * 2;//オブジェクト名の長さ
        ms.Write(System.BitConverter.GetBytes(tmp_objectname_length), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_objectName), 0, tmp_objectname_length);//オブジェクト名

        //変更したいオブジェクトの名前
        int objectname_length = _changeObjectName.Length * 2;
        // Length * 2 is the UTF-16 byte count, which LoadFile reads back as changeNamelength.
        ms.Write(System.BitConverter.GetBytes(objectname_length), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_changeObjectName), 0, objectname_length);


        // The animation name uses the same count-then-bytes form; "walk" becomes the int 8
        // followed by 8 bytes.
        int animationname_length = _changeAnimationName.Length * 2;
        ms.Write(System.BitConverter.GetBytes(animationname_length), 0, 4);
        ms.Write(System.Text.Encoding.Unicode.GetBytes(_changeAnimationName), 0, animationname_length);
    }

    //スクリプト動作のために設置されるオブジェクトとコンポーネント
    public override void MainControlScript()
    {
        // Creates an empty GameObject and passes this data to a new ScriptSpineAnimationChange
        // component through Init.
        GameObject connectPanel = new GameObject();
        connectPanel.AddComponent<ScriptSpineAnimationChange>().Init(this);
    }

    //データクローン
    public override ScriptBaseData Clone()
    {
        // Returns a new SpineChangeAnimationData with default values; this instance's names are
        // not copied.
        return new SpineChangeAnimationData();
    }
}
