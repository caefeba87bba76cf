using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for the text command: position, size, font size, speed, RGBA colour, depth, message and log flag.
/// </summary>
public class TextConfig : BaseConfig {
    public InputField _x = null;
    public InputField _y = null;
    public InputField _sizex = null;
    public InputField _sizey = null;
    public InputField _fontsize = null;
    public InputField _speed = null;
    public InputField _red = null;
    public InputField _green = null;
    public InputField _blue = null;
    public InputField _alpha = null;
    public InputField _depth = null;
    public InputField _message = null;
    public Toggle _addLog = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.TEXT_NORMAL;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
