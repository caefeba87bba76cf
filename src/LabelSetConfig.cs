/*
 * Panel for setting a label, where the toggle chooses between setting and adding the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LabelSetConfig : BaseConfig {
    public InputField _labelName = null;
    public InputField _labelValue = null;
    public Toggle _setOrAdd = null;

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.LABEL_SET;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }

    /// <summary>
    /// エディタ用の完了処理
    /// </summary>
    public override void EditOKButton() {
        // "Adult" is rejected with a warning and the panel stays open, because it is reserved for
        // comparison and end checks.
        if (_labelName.text == "Adult") { Debug.LogWarning("だからそのラベル名をセットにつかうなって　比較と終了判定だけ"); return; }
        base.EditOKButton();
    }
    public override void OKButton() {
        if (_labelName.text == "Adult") { Debug.LogWarning("だからそのラベル名をセットにつかうなって　比較と終了判定だけ"); return; }
        base.OKButton();
    }

}
