/*
 * One collapsible help group. Init shows the group name, sets the toggle off and hides the row
 * template. Opening the toggle builds one HelpSubPanel row per help entry, but only the first
 * time, then shows the rows, switches the bottom arrow to its up sprite and passes this panel to
 * the help scroll view's ScrollViewHelper as the header item. Closing the toggle hides the rows
 * and shows the down arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using Manager;
using UnityEngine.UI;
using Helper;
using Entity;

public class HelpTitlePanel : MonoBehaviour{
	public List<GameObject> subItemList {
		get{ return SubItemList; }
	}

	[SerializeField]
	private GameObject _titleText;
	[SerializeField]
	private GameObject _SubItem;
	private List<GameObject> SubItemList = new List<GameObject>();

	private UserHelpDto.HelpGroupInfo groupInfo;

	[SerializeField]
	private GameObject _topBar;
	[SerializeField]
	private GameObject _bottomBar;
	[SerializeField]
	private Sprite _bottomUpArrowPrefab;
	[SerializeField]
	private Sprite _bottomDownArrowPrefab;

	/// <summary>
	/// Set once the rows exist, so later opens reuse SubItemList instead of instantiating copies
	/// again.
	/// </summary>
	private bool isCreate = false;

	public void SetToggle(bool flag){
		_topBar.GetComponent<UnityEngine.UI.Toggle> ().isOn = flag;
	}

	public void Init(UserHelpDto.HelpGroupInfo groupInfo){
		this.groupInfo = groupInfo;
		_titleText.GetComponent<UnityEngine.UI.Text>().text = groupInfo.help_group_name;
		_topBar.GetComponent<UnityEngine.UI.Toggle> ().isOn = false;
		_SubItem.gameObject.SetActive (false);
		_topBar.transform.SetSiblingIndex (0);
		// An index past the last child moves the bottom bar to the end, so the generated rows fit
		// between the two bars.
		_bottomBar.transform.SetSiblingIndex(int.MaxValue);
	}

	private void ActiveSubItem(bool active){
		foreach (GameObject subItem in SubItemList) {
			subItem.SetActive (active);
		}
	}

	void OnTitleItemOnTap(bool value){
		if (value) {
			if (!isCreate) {
				int count = 0;
				foreach (var item in groupInfo.help_list) {
					// mainItemTitleクリック時
					GameObject instantialObject = Object.Instantiate(_SubItem);
					instantialObject.transform.SetParent(this.gameObject.transform, false);
					instantialObject.GetComponent<HelpSubPanel>().Init(item);
					// Index 1+count keeps the rows after the top bar in help_list order; for
					// example, the third entry goes to index 3.
					instantialObject.transform.SetSiblingIndex (1+count);
					SubItemList.Add (instantialObject);
					count++;
				}
				isCreate = true;
			}
			HelpView.Instance.HelpItemScrollView.GetComponent<ScrollViewHelper> ().SetHeaderItem (this.gameObject);
			_bottomBar.GetComponent<UnityEngine.UI.Image> ().sprite = _bottomUpArrowPrefab;
		} else {
			_bottomBar.GetComponent<UnityEngine.UI.Image> ().sprite = _bottomDownArrowPrefab;
		}
		ActiveSubItem (value);
	}

	public void OnClickSE(){
		CriSoundManager.Instance.PlayCue (2, "CS-SE-System", 102);
	}
}
