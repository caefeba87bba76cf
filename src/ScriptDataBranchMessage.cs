/*
 * Holds one conversation-choice command of a story script: a list of choices, each with message
 * text and an optional label change that either adds to or overwrites a label value.
 * BranchMessageData fills that list from the editor's config panels, from a CSV row, or from a
 * binary buffer, and writes it back to a MemoryStream in the same field order LoadFile reads. Its
 * other overrides draw the summary panel, open the edit prefab, duplicate the entry into
 * ScriptPanelManager's list, and hand the data to a runtime ScriptBranchMessage. Label fields use
 * 0 and 1 as flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 会話選択肢の保存スクリプト
/// シナリオのメッセージ分割数分随時増えていき、ウインドウに反映される
/// </summary>
public class BranchMessagePanelData
{
	/// <summary>
	/// メッセージ文
	/// </summary>
	public string _message;

	/// <summary>
	/// 選択した際にラベルを変更するか
	/// </summary>
	public int _isSetLabel;

	/// <summary>
	/// ラベル名
	/// </summary>
	public string _labelName;

	/// <summary>
	/// ラベル値
	/// </summary>
	public int _labelValue;

	/// <summary>
	/// ラベルを足す
	/// </summary>
	public int _addOrSet;
}

/// <summary>
/// 会話選択肢の保存スクリプト
/// </summary>
public class BranchMessageData : ScriptBaseData
{
	/// <summary>
	/// 分岐リスト
	/// </summary>
	public List<BranchMessagePanelData> _branchList = new List<BranchMessagePanelData>();

	/// <summary>
	/// 設定UIの入力内容をデータに反映する
	/// </summary>
	public override void ConfigDataToObjectData(GameObject go)
	{
		// Every load path sets the command ID to 0x10, the same value WriteFile emits, so a
		// rebuilt entry always carries this command's ID.
		_id = 0x10;
		// The list is rebuilt from scratch, so panels removed in the config UI leave no stale
		// choices behind.
		_branchList.Clear();

		// Choices are stored in the order of the config's _nowEjectList, and that order is what
		// gets saved and shown.
		List<GameObject> configEjectList = go.GetComponent<BranchMessageConfig>()._nowEjectList;

		foreach (GameObject panelObject in configEjectList)
		{
			BranchMessagePanelData temp = new BranchMessagePanelData();
			temp._message = panelObject.GetComponent<BranchMessageConfigPanel>()._messageInput.text;

			if (panelObject.GetComponent<BranchMessageConfigPanel>()._isSetLabelChange.isOn)
			{
				temp._isSetLabel = 1;
				temp._labelName = panelObject.GetComponent<BranchMessageConfigPanel>()._labelNameInput.text;
				// An empty value box counts as 0, but any other text goes to int.Parse and throws
				// if it is not an integer.
				if (!string.IsNullOrEmpty(panelObject.GetComponent<BranchMessageConfigPanel>()._labelValueInput.text))
				{
					temp._labelValue = int.Parse(panelObject.GetComponent<BranchMessageConfigPanel>()._labelValueInput.text);
				}
				else
				{
					temp._labelValue = 0;
				}
				if (panelObject.GetComponent<BranchMessageConfigPanel>()._isAddOrSet.isOn)
				{
					temp._addOrSet = 1;
				}
				else
				{
					temp._addOrSet = 0;
				}
			}
			else
			{
				temp._isSetLabel = 0;
				// With no label change the name is still set to a non-empty placeholder, so
				// WriteFile writes a non-zero-length name for these choices.
				temp._labelName = "dummy";
				temp._labelValue = 0;
				temp._addOrSet = 0;
			}

			// The GetComponent calls above are repeated per field but all read the same
			// BranchMessageConfigPanel on this panel object.
			_branchList.Add(temp);
		}	
	}

	/// <summary>
	/// 説明欄にデータを入れ講成する
	/// </summary>
	/// <param name="script_panel">データ格納場所</param>
	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		// If the hex string fails to parse, TryParseHtmlString sets color to its default instead
		// of keeping white.
		ColorUtility.TryParseHtmlString("#acd1b0ff", out color);
		script_panel.GetComponent<ScriptDataPanel>()._backgroundPanel.color = color;

		script_panel.GetComponent<ScriptDataPanel>()._description.text = string.Empty;
		// The summary is every choice's message followed by a space, for example "Yes No " for two
		// choices.
		foreach(BranchMessagePanelData branch in _branchList)
		{
			script_panel.GetComponent<ScriptDataPanel>()._description.text += (branch._message + " ");
		}
		script_panel.GetComponent<ScriptDataPanel>()._IDText.text = "会話選択";
		// This command has no auto-delete or click-wait options of its own, so both toggles are
		// hidden and pinned to fixed values (off and on).
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.gameObject.SetActive(false);
		script_panel.GetComponent<ScriptDataPanel>()._autoDelete.isOn = false;
		script_panel.GetComponent<ScriptDataPanel>()._clickwait.gameObject.SetActive(false);
		script_panel.GetComponent<ScriptDataPanel>()._clickwait.isOn = true;
	}

	/// <summary>
	/// 編集用UIを開く
	/// </summary>
	public override void Edit(int listindex)
	{
		GameObject ConfigObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/StoryEdit/BranchMessageConfigPanel"));
		// _nowEditData is assigned before Init and SetData run, so both already see which data
		// object the panel edits.
		ConfigObject.GetComponent<BranchMessageConfig>()._nowEditData = this;
		ConfigObject.GetComponent<BranchMessageConfig>().Init(listindex);
		ConfigObject.GetComponent<BranchMessageConfig>().SetData(this);
	}

	/// <summary>
	/// 複製する
	/// </summary>
	/// <param name="copy_index"></param>
	public override void Duplicate(int copy_index)
	{
		BranchMessageData scriptData = new BranchMessageData();

		scriptData._id = _id;
		scriptData._clickFlag = _clickFlag;
		scriptData._selfDelete = _selfDelete;
		// _namelength becomes the character count of _objectName, while LoadFile stores a byte
		// count; WriteFile recomputes the length itself.
		scriptData._namelength = _objectName.Length;
		scriptData._objectName = _objectName;
		scriptData._branchList = new List<BranchMessagePanelData>();

		// Each choice is copied into a new object, so editing the duplicate never changes the
		// original's choices.
		foreach (BranchMessagePanelData branch in _branchList)
		{
			BranchMessagePanelData tmp = new BranchMessagePanelData();
			tmp._message = branch._message;
			tmp._labelName = branch._labelName;
			tmp._labelValue = branch._labelValue;
			tmp._addOrSet = branch._addOrSet;
			tmp._isSetLabel = branch._isSetLabel;
			scriptData._branchList.Add(tmp);
		}

		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, scriptData);
		// The new entry goes in at copy_index first, and only then is the list redrawn.
		ScriptPanelManager.Instance.ResetList();
	}

	/// <summary>
	/// バイナリを読み込む
	/// </summary>
	/// <param name="binarydata">バイナリデータ</param>
	/// <param name="binarydataIndex">バイナリ読み込み位置</param>
	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		// Reading starts at the click flag; the leading ID that WriteFile writes is not consumed
		// here, and binarydataIndex is advanced past every field read.
		_id = 0x10;

		byte[] clickFlag = new byte[4];
		Array.Copy(binarydata, binarydataIndex, clickFlag, 0, 4);
		_clickFlag = BitConverter.ToInt32(clickFlag, 0);
		binarydataIndex += 4;

		byte[] autodelete = new byte[4];
		Array.Copy(binarydata, binarydataIndex, autodelete, 0, 4);
		_selfDelete = BitConverter.ToInt32(autodelete, 0);
		binarydataIndex += 4;

		byte[] name = new byte[4];
		Array.Copy(binarydata, binarydataIndex, name, 0, 4);
		_namelength = BitConverter.ToInt32(name, 0);
		binarydataIndex += 4;

		// The name length is in bytes of UTF-16 (Encoding.Unicode), for example 8 bytes for a
		// 4-character name.
		byte[] name_U8 = new byte[_namelength];
		Array.Copy(binarydata, binarydataIndex, name_U8, 0, _namelength);
		_objectName = System.Text.Encoding.Unicode.GetString(name_U8);
		binarydataIndex += _namelength;

		// 配列数
		byte[] dataCnt_U8 = new byte[4];
		Array.Copy(binarydata, binarydataIndex, dataCnt_U8, 0, 4);
		int dataCnt = BitConverter.ToInt32(dataCnt_U8, 0);
		binarydataIndex += 4;

		// 配列内データ
		_branchList.Clear();
		// Each choice is a length-prefixed message, the set-label flag, a length-prefixed label
		// name, the label value and the add/set flag, all 4-byte ints in BitConverter's byte
		// order.
		for (int i = 0; i < dataCnt; i++)
		{
			BranchMessagePanelData branchMessage = new BranchMessagePanelData();
			byte[] message1_U8 = new byte[4];
			Array.Copy(binarydata, binarydataIndex, message1_U8, 0, 4);
			int message_Cnt = BitConverter.ToInt32(message1_U8, 0);
			binarydataIndex += 4;

			byte[] message_U8 = new byte[message_Cnt];
			Array.Copy(binarydata, binarydataIndex, message_U8, 0, message_Cnt);
			branchMessage._message = System.Text.Encoding.Unicode.GetString(message_U8);
			binarydataIndex += message_Cnt;

			byte[] islabel_U8 = new byte[4];
			Array.Copy(binarydata, binarydataIndex, islabel_U8, 0, 4);
			branchMessage._isSetLabel = BitConverter.ToInt32(islabel_U8, 0);
			binarydataIndex += 4;

			byte[] labelname_U8 = new byte[4];
			Array.Copy(binarydata, binarydataIndex, labelname_U8, 0, 4);
			int labelname_Cnt = BitConverter.ToInt32(labelname_U8, 0);
			binarydataIndex += 4;

			byte[] labelname_U82 = new byte[labelname_Cnt];
			Array.Copy(binarydata, binarydataIndex, labelname_U82, 0, labelname_Cnt);
			branchMessage._labelName = System.Text.Encoding.Unicode.GetString(labelname_U82);
			binarydataIndex += labelname_Cnt;

			byte[] labelvalue_U8 = new byte[4];
			Array.Copy(binarydata, binarydataIndex, labelvalue_U8, 0, 4);
			branchMessage._labelValue = BitConverter.ToInt32(labelvalue_U8, 0);
			binarydataIndex += 4;

			byte[] addorset_U8 = new byte[4];
			Array.Copy(binarydata, binarydataIndex, addorset_U8, 0, 4);
			branchMessage._addOrSet = BitConverter.ToInt32(addorset_U8, 0);
			binarydataIndex += 4;

			_branchList.Add(branchMessage);
		}
	}
	
	/// <summary>
	/// CSVを読み込む
	/// </summary>
	/// <param name="csv_data">CSVのデータ</param>
	public override void LoadFileFromCSV(string[] csv_data)
	{
		_id = 0x10;
		// Columns 1 to 4 hold click flag, self-delete, object name and choice count, and int.Parse
		// throws on any non-integer.
		_clickFlag = int.Parse(csv_data[1]);
		_selfDelete = int.Parse(csv_data[2]);
		_objectName = csv_data[3];

		int dataCnt = int.Parse(csv_data[4]);

		// Each choice uses five columns starting at index 5, so the second choice (i = 1) reads
		// its message at 10, flag at 11, label name at 12, value at 13 and add/set at 14.
		const int MESSAGE_CSV_CNT = 5;
		for (int i = 0; i < dataCnt; ++i)
		{
			// 配列加算
			BranchMessagePanelData branchMessage = new BranchMessagePanelData();

			// メッセージ
			branchMessage._message = csv_data[(MESSAGE_CSV_CNT + 0) + (i * MESSAGE_CSV_CNT)];

			// 改行コード変換
			string message_conv = branchMessage._message.Replace("|", "\n");
			// A '|' in the CSV message stands for a line break, for example "A|B" becomes two
			// lines.
			branchMessage._message = message_conv;

			// ラベルを変更するか
			branchMessage._isSetLabel = int.Parse(csv_data[(MESSAGE_CSV_CNT + 1) + (i * MESSAGE_CSV_CNT)]);

			// ラベルを変更する場合
			if (branchMessage._isSetLabel == 1)
			{
				// ラベル名
				branchMessage._labelName = csv_data[(MESSAGE_CSV_CNT + 2) + (i * MESSAGE_CSV_CNT)];

				// ラベル値
				branchMessage._labelValue = int.Parse(csv_data[(MESSAGE_CSV_CNT + 3) + (i * MESSAGE_CSV_CNT)]);

				// 足すか、上書きするか
				branchMessage._addOrSet = int.Parse(csv_data[(MESSAGE_CSV_CNT + 4) + (i * MESSAGE_CSV_CNT)]);
			}
			// ラベルを変更しない場合
			else
			{
				// 空データ
				branchMessage._labelName = string.Empty;
				// Choices loaded from CSV without a label get an empty name, so WriteFile writes a
				// zero-length name for them.
				branchMessage._labelValue = 0;
				branchMessage._addOrSet = 0;
			}

			// 配列に格納
			_branchList.Add(branchMessage);
		}
	}

	/// <summary>
	/// ファイルを書き込む
	/// </summary>
	/// <param name="ms">ストリーム情報</param>
	public override void WriteFile(MemoryStream ms)
	{
		// ID
		int id = 0x10;
		// The ID leads the record here, ahead of the fields that LoadFile reads.
		ms.Write(BitConverter.GetBytes(id), 0, 4);

		// クリックフラグ
		int clickFlag = this._clickFlag;
		ms.Write(BitConverter.GetBytes(clickFlag), 0, 4);

		// 自動削除
		int autodelete = this._selfDelete;
		ms.Write(BitConverter.GetBytes(autodelete), 0, 4);

		// 名前長さ
		int namelength;
		// Length times 2 matches the UTF-16 byte count from Encoding.Unicode, so "はい" is written
		// as length 4 followed by 4 bytes.
		namelength = this._objectName.Length * 2;
		ms.Write(BitConverter.GetBytes(namelength), 0, 4);

		// 名前
		ms.Write(Encoding.Unicode.GetBytes(this._objectName), 0, namelength);

		// 配列数
		int dataCnt = this._branchList.Count;
		// The count is written before the choices so LoadFile knows how many records to read.
		ms.Write(BitConverter.GetBytes(dataCnt), 0, 4);

		// 配列内データ
		for (int i = 0; i < dataCnt; ++i)
		{
			// メッセージ文長さ
			int message_Length;
			// The message must not be null here, because .Length would throw.
			message_Length = this._branchList[i]._message.Length * 2;
			ms.Write(BitConverter.GetBytes(message_Length), 0, 4);

			// メッセージ文
			ms.Write(Encoding.Unicode.GetBytes(this._branchList[i]._message), 0, message_Length);

			// ラベルを変更するか
			int islabel = this._branchList[i]._isSetLabel;
			ms.Write(BitConverter.GetBytes(islabel), 0, 4);

			// ラベル名長さ
			int labelname_Length;
			labelname_Length = this._branchList[i]._labelName.Length * 2;
			ms.Write(BitConverter.GetBytes(labelname_Length), 0, 4);

			// ラベル名
			ms.Write(Encoding.Unicode.GetBytes(this._branchList[i]._labelName), 0, labelname_Length);

			// ラベル値
			int labelvalue = this._branchList[i]._labelValue;
			ms.Write(BitConverter.GetBytes(labelvalue), 0, 4);

			// 足すか上書きするか
			int addorset = 0;
			// Any _addOrSet value other than 1 is saved as 0.
			if (this._branchList[i]._addOrSet == 1)
			{
				addorset = 1;
			}
			else
			{
				addorset = 0;
			}
			ms.Write(BitConverter.GetBytes(addorset), 0, 4);
		}
	}

	/// <summary>
	/// メインの処理を行うスクリプトに対し、スクリプトを送る
	/// </summary>
	public override void MainControlScript()
	{
		// A new empty GameObject hosts the runtime ScriptBranchMessage, which receives this data
		// through Init.
		GameObject go = new GameObject();
		go.AddComponent<ScriptBranchMessage>().Init(this);
	}

	/// <summary>
	/// 実体を作る
	/// </summary>
	/// <returns></returns>
	public override ScriptBaseData Clone()
	{
		// Clone returns a fresh, empty instance with no choices; nothing is copied from this one.
		return new BranchMessageData();
	}
}
