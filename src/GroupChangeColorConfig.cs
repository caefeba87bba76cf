/*
 * Panel for a group color change with a search name, an exclusion name and a color input. Init
 * tags it GROUP_CHANGE_COLOR and binds OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupChangeColorConfig : BaseConfig {
    public InputField _changeSearchName = null;
    public InputField _changeSearchExceptName = null;
    public InputField _ChangeColor = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.GROUP_CHANGE_COLOR;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
