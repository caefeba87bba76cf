/*
 * Panel for a label-end entry with one label-name input. Init tags it LABEL_END.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelEndConfig : BaseConfig {
    public InputField _labelName = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.LABEL_END;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
