/*
 * Panel for a scale-change entry with a target name, delay, duration, and x and y scale. Init tags
 * it CHANGE_SCALE and binds OK for add or edit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeScaleConfig : BaseConfig {
    public InputField _changeObjectNameInput = null;
    public InputField _delayInput = null;
    public InputField _durationInput = null;
    public InputField _scalexInput = null;
    public InputField _scaleyInput = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.CHANGE_SCALE;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
