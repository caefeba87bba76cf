/*
 * Holds one branch row's inputs. ChangeLabelSetOnOff shows the label inputs only while the
 * label-change toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;
using Manager;

public class BranchMessageConfigPanel : MonoBehaviour {
    public InputField _messageInput = null;
    public InputField _labelNameInput = null;
    public InputField _labelValueInput = null;
    public Toggle _isAddOrSet = null;
    public Toggle _isSetLabelChange = null;
    [SerializeField]
    GameObject _labelObjects;

    public void ChangeLabelSetOnOff() {
        _labelObjects.SetActive(_isSetLabelChange.isOn);
    }
}
