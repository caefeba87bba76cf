using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for the USM movie command: position, scale, depth, the movie file and the additive, loop
/// and destroy-at-end flags.
/// </summary>
public class USMConfig : BaseConfig {
    public InputField _x = null;
    public InputField _y = null;
    public InputField _sizex = null;
    public InputField _sizey = null;
    public InputField _depth = null;
    public InputField _filename = null;
    public InputField _fileTypeID = null;
    public InputField _subFolder = null;
    public InputField _fileOption = null;
    public Toggle _additivemode = null;
    public Toggle _loop = null;
    public Toggle _movieFinishDestroy = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.USM;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
