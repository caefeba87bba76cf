/*
 * Holds one delete command of the story script and carries it between the editor's config panel,
 * the script list panel, the binary and CSV script files, and playback. The editor fills it from a
 * DeleteOrderConfig, shows it on a ScriptDataPanel, and opens the config prefab again to edit it.
 * Loading and saving handle the base class header first and then the one name field. At playback
 * the record is handed to a new ScriptDeleteOrder component.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Command 7: deletes the story object of the given name.
/// Field after the header: object name to delete (UTF-16).
/// </summary>
public class DeleteOrderData : ScriptBaseData
{
	public string _deleteObjectName = string.Empty;

	public DeleteOrderData()
	{
		// The command id is fixed here, so every instance, copies included, is tagged as a delete
		// command.
		_id = (int)Category.DELETEORDER;
	}

	public override void ConfigDataToObjectData(GameObject go)
	{
		_deleteObjectName = go.GetComponent<DeleteOrderConfig>()._deleteObjectName.text;
	}

	public override void SetDescriptionScriptPanel(GameObject script_panel)
	{
		Color color = Color.white;
		ColorUtility.TryParseHtmlString(DataPrefabConstants.SCRIPT_DELETE_ORDER_COLOR, out color);
		ScriptDataPanel panel = script_panel.GetComponent<ScriptDataPanel>();
		panel._backgroundPanel.color = color;
		panel._description.text = _deleteObjectName;
		panel._IDText.text = DataPrefabConstants.SCRIPT_ID_DELETE_ORDER;
		// This command's panel hides the auto-delete toggle and leaves it unchecked.
		panel._autoDelete.gameObject.SetActive(false);
		panel._autoDelete.isOn = false;
	}

	public override void Edit(int listindex)
	{
		GameObject go = Instantiate(Resources.Load(DataPrefabConstants.CHANGE_DELETE_ORDER_PREFAB)) as GameObject;
		DeleteOrderConfig config = go.GetComponent<DeleteOrderConfig>();
		config._nowEditData = this;
		config._deleteObjectName.text = _deleteObjectName;
		config.Init(listindex);
	}

	public override void Duplicate(int copy_index)
	{
		// The copy takes the base header fields and the name; it is inserted at copy_index, and
		// then ResetList is called on the same manager.
		DeleteOrderData data = new DeleteOrderData
		{
			_clickFlag = _clickFlag,
			_selfDelete = _selfDelete,
			_namelength = _namelength,
			_objectName = _objectName,
			_deleteObjectName = _deleteObjectName
		};
		ScriptPanelManager.Instance.InsertScriptDataList(copy_index, data);
		ScriptPanelManager.Instance.ResetList();
	}

	public override void LoadFile(byte[] binarydata, ref int binarydataIndex)
	{
		base.LoadFile(binarydata, ref binarydataIndex);
		// The name is read right after the base header, the same order WriteFile writes it;
		// changing one side alone leaves binarydataIndex in the wrong place for the next command.
		_deleteObjectName = ReadString(binarydata, ref binarydataIndex);
	}

	//列: 4 削除するオブジェクト名
	public override void LoadFileFromCSV(string[] csv_data)
	{
		base.LoadFileFromCSV(csv_data);
		_deleteObjectName = csv_data[4];
	}

	public override void WriteFile(MemoryStream ms)
	{
		base.WriteFile(ms);
		WriteString(ms, _deleteObjectName);
	}

	public override void MainControlScript()
	{
		new GameObject().AddComponent<ScriptDeleteOrder>().Init(this);
	}

	public override ScriptBaseData Clone()
	{
		return new DeleteOrderData();
	}
}
