/*
 * Panel for comparing a label against a value through a comparison input. Init tags it
 * LABEL_COMPARISON and binds OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelComparisonConfig : BaseConfig {
    public InputField _labelName = null;
    public InputField _labelComparison = null;
	public InputField _labelValue = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.LABEL_COMPARISON;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
