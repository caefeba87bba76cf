/*
 * Configures a branch-message entry. The user types a branch count, and ResetList builds that many
 * BranchMessageConfigPanel rows under the list container. When editing, SetData rebuilds the rows
 * from existing BranchMessageData. Both OK handlers refuse to continue while no rows exist, then
 * defer to the base class, which reads the values through ConfigDataToObjectData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BranchMessageConfig : BaseConfig {
    public InputField _messageNumberInput = null;
    public GameObject _branchMessageInputPanelPrefab = null;
    public GameObject _branchMessageListContents = null;
    /// <summary>
    /// Holds the rows currently on screen. ResetList and SetData rebuild it from scratch, and its
    /// count is the only check the OK handlers make.
    /// </summary>
    public List<GameObject> _nowEjectList = new List<GameObject>();

    public void Init(int editIndex = -1) {
        _ID = ScriptDataManager.SCRIPT_ID.BRANCH_MESSAGE;
        _editIndex = editIndex;
        EditOrAddButtonChange();
    }

    /// <summary>
    /// エディタ用の完了処理
    /// </summary>
    public override void EditOKButton() {
        // No rows means the count was never applied, so this logs and leaves the panel open.
        if (_nowEjectList.Count <= 0) {
            Debug.Log("入力不備");
            return;
        }

        base.EditOKButton();
    }

    public override void OKButton() {
        if (_nowEjectList.Count <= 0) {
            Debug.Log("入力不備");
            return;
        }

        base.OKButton();
    }

    /// <summary>
    /// 数に合わせて管理リストリセット&インスタンス
    /// </summary>
    public void ResetList() {
        // 元の入ったきてるやつを消す
        foreach (GameObject set in _nowEjectList) {
            Destroy(set);
        }
        _nowEjectList.Clear();
        // 新しいのを作る
        if (!string.IsNullOrEmpty(_messageNumberInput.text)) {
            // int.Parse throws on text such as "-", and a zero or negative count creates no rows.
            // The count is parsed again on every loop test.
            for (int i = 0; i < int.Parse(_messageNumberInput.text); i++) {
                var _setInputPanel = Instantiate(_branchMessageInputPanelPrefab);
                _setInputPanel.SetActive(true);
                // Passing false keeps local layout, so the row fits the container instead of
                // keeping a world position.
                _setInputPanel.transform.SetParent(_branchMessageListContents.transform, false);
                _setInputPanel.transform.localScale = new Vector3(1, 1, 1);
                _nowEjectList.Add(_setInputPanel);
            }
        }
    }

    public void SetData(BranchMessageData data) {

        // Writing the count into the input first lets the loop reuse ResetList's parse. For
        // example, three branches give "3" and three rows filled from _branchList[0] to [2].
        _messageNumberInput.text = data._branchList.Count.ToString();
        // 元の入ったきてるやつを消す
        foreach (GameObject set in _nowEjectList) {
            Destroy(set);
        }
        _nowEjectList.Clear();
        // 新しいのを作る
        if (!string.IsNullOrEmpty(_messageNumberInput.text)) {
            for (int i = 0; i < int.Parse(_messageNumberInput.text); i++) {
                var _setInputPanel = Instantiate(_branchMessageInputPanelPrefab);
                _setInputPanel.SetActive(true);
                _setInputPanel.transform.SetParent(_branchMessageListContents.transform, false);
                _setInputPanel.transform.localScale = new Vector3(1, 1, 1);
                _setInputPanel.GetComponent<BranchMessageConfigPanel>()._messageInput.text = data._branchList[i]._message;
                // When _isSetLabel is 1, the label fields are filled and the label toggle is
                // turned on, and an _addOrSet of 1 turns the add/set toggle on. Otherwise the
                // fields are cleared and both toggles are off, so no prefab defaults remain.
                if (data._branchList[i]._isSetLabel == 1) {
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._labelNameInput.text = data._branchList[i]._labelName;
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._labelValueInput.text = data._branchList[i]._labelValue.ToString();
                    if (data._branchList[i]._addOrSet == 1) {
                        _setInputPanel.GetComponent<BranchMessageConfigPanel>()._isAddOrSet.isOn = true;
                    }
                    else {
                        _setInputPanel.GetComponent<BranchMessageConfigPanel>()._isAddOrSet.isOn = false;
                    }
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._isSetLabelChange.isOn = true;
                }
                else {
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._labelNameInput.text = string.Empty;
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._labelValueInput.text = string.Empty;
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._isAddOrSet.isOn = false;
                    _setInputPanel.GetComponent<BranchMessageConfigPanel>()._isSetLabelChange.isOn = false;
                }
                _nowEjectList.Add(_setInputPanel);
            }
        }
    }
}
