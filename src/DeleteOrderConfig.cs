/*
 * Panel for a delete-order entry holding only the name of the object to delete. Init tags it
 * DELETE_ORDER.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteOrderConfig : BaseConfig {
    public InputField _deleteObjectName = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.DELETE_ORDER;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
