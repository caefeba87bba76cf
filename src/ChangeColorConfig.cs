/*
 * Panel for a color-change entry with a target name, delay, duration, a start color and a target
 * color. Init tags it CHANGE_COLOR and binds OK.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColorConfig : BaseConfig {
    public InputField _changeObjectNameInput = null;
    public InputField _delayInput = null;
    public InputField _durationInput = null;
    public InputField _redInput = null;
    public InputField _greenInput = null;
    public InputField _blueInput = null;
    public InputField _alphaInput = null;
    public InputField _redInputTo = null;
    public InputField _greenInputTo = null;
    public InputField _blueInputTo = null;
    public InputField _alphaInputTo = null;
    public Toggle _nowOrFrom = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.CHANGE_COLOR;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }

    /// <summary>
    /// Each frame, the four start-color inputs follow the now-or-from toggle: they are shown when
    /// it is on and hidden when it is off. This tracks the toggle even when it changes without an
    /// event.
    /// </summary>
    void Update() {
        // 現在色か開始色かでインプットのオンオフを管理
        if (_nowOrFrom.isOn) {
            _redInput.gameObject.SetActive(true);
            _greenInput.gameObject.SetActive(true);
            _blueInput.gameObject.SetActive(true);
            _alphaInput.gameObject.SetActive(true);
        }
        else {
            _redInput.gameObject.SetActive(false);
            _greenInput.gameObject.SetActive(false);
            _blueInput.gameObject.SetActive(false);
            _alphaInput.gameObject.SetActive(false);
        }
    }
}
