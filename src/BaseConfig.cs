/*
 * Base class for the editor's script configuration panels. Start hides the editor's edit objects
 * and places the panel under the EditorToolsManager. A subclass Init then sets _ID and _editIndex
 * and calls EditOrAddButtonChange. On OK, the panel either clones a new entry for _ID and appends
 * it, or writes back into _nowEditData at _editIndex. OK and Close both re-show the edit objects
 * and destroy the panel and its _ControlObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseConfig : MonoBehaviour {
    [SerializeField]
    protected Button _OKButton = null;
    public GameObject _ControlObject = null;
    public ScriptDataManager.SCRIPT_ID _ID;
    public ScriptBaseData _nowEditData = null;
    /// <summary>
    /// -1 means a new entry is being added; any other value is the index being edited. It must be
    /// set before EditOrAddButtonChange runs.
    /// </summary>
    protected int _editIndex = -1;

    void OnDestroy() {
        EditorToolsManager.Instance.EditObjectSetActive(true);
    }

    virtual protected void Start() {
        EditorToolsManager.Instance.EditObjectSetActive(false);
        transform.parent = EditorToolsManager.Instance.transform;
        transform.localScale = new Vector3(1, 1, 1);
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0.5f);
        transform.GetComponent<RectTransform>().pivot = new Vector2(0f, 0.5f);
        transform.localPosition = new Vector3(-950f, 0f, 0f);
    }

    virtual protected void EditOrAddButtonChange() {
        // 追加ボタンかエディタボタンかで押したらの服がわりーんぐがかわるぞ
        if (_editIndex == -1) {
            // Clearing first keeps a repeated call from binding both handlers at once.
            _OKButton.onClick.RemoveAllListeners();
            _OKButton.onClick.AddListener(OKButton);
        } else {
            _OKButton.onClick.RemoveAllListeners();
            _OKButton.onClick.AddListener(EditOKButton);
        }
    }
    // 追加ボタンのをやったとき 推奨:とにかくインプット部分のデータをscriptbasedataにしてscriptpaneに渡す
    virtual public void OKButton() {
        EditorToolsManager.Instance.EditObjectSetActive(true);
        ScriptBaseData _data = ScriptDataManager.GetClone((int)_ID);
        _data.ConfigDataToObjectData(gameObject);
        ScriptPanelManager.Instance.AddScriptDataList(_data, true);
        Destroy(_ControlObject);
        Destroy(gameObject);
    }
    //　エディタボタンのをやったとき 推奨:とにかくインプット部分のデータをscriptbasedataにしてscriptpaneに渡す
    virtual public void EditOKButton() {
        EditorToolsManager.Instance.EditObjectSetActive(true);
        // In edit mode, _nowEditData must already be assigned before this runs.
        _nowEditData.ConfigDataToObjectData(gameObject);
        ScriptPanelManager.Instance.SetScriptDataListIndex(_editIndex, _nowEditData);
        Destroy(_ControlObject);
        Destroy(gameObject);
    }

    public void Close() {
        EditorToolsManager.Instance.EditObjectSetActive(true);
        Destroy(_ControlObject);
        Destroy(gameObject);
    }
}
