/*
 * Panel for swapping the image on a named object, collecting the file name, file type ID,
 * subfolder and option. Init tags it IMAGE_CHANGE and binds OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageChangeConfig : BaseConfig {
    public InputField _changeObjectNameInput = null;
    public InputField _filenameInput = null;
    public InputField _fileTypeIDInput = null;
    public InputField _subFolderInput = null;
	public InputField _fileOptionInput = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.IMAGE_CHANGE;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
