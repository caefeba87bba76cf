/*
 * Panel for changing a named text object's message, speed and font size, with an add-to-log
 * toggle. Init tags it TEXT_CHANGE.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextChangeConfig : BaseConfig {
    public InputField _objectNameInput = null;
    public InputField _messageInput = null;
    public InputField _speed = null;
    public InputField _fontSize = null;
    public Toggle _addLog = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.TEXT_CHANGE;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
