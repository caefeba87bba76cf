/*
 * Panel for switching the animation on a named Spine object. Init tags it SPINE_CHANGE_ANIMATION
 * and binds OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpineChangeAnimationConfig : BaseConfig {
    public InputField _changeObjectName = null;
    public InputField _changeAnimationName = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.SPINE_CHANGE_ANIMATION;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }
}
