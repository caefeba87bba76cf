/*
 * Panel for a forced-wait entry with a single wait-time input. Init tags it FORCE_WAIT.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForceWaitConfig : BaseConfig {
	public InputField _waitTime = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.FORCE_WAIT;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
