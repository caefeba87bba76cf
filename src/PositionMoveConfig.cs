/*
 * Panel for moving a named object over a delay and duration, with an optional depth change. Init
 * tags it POSITION_MOVE.
 */
using UnityEngine;
using UnityEngine.UI;

public class PositionMoveConfig : BaseConfig {
    public InputField _changeObjectNameInput = null;
    public InputField _delayInput = null;
    public InputField _durationInput = null;
    public InputField _movexInput = null;
    public InputField _moveyInput = null;
	public InputField _depthInput = null;
	public Toggle _depthChange = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.POSITION_MOVE;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }

    /// <summary>
    /// The depth input is shown only while the depth-change toggle is on, and this is rechecked
    /// every frame.
    /// </summary>
    void Update() {
        if (_depthChange.isOn) {
            _depthInput.gameObject.SetActive(true);
        } else {
            _depthInput.gameObject.SetActive(false);
        }
    }
}
