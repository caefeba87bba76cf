/*
 * Builds the help screen from ApiCommonDto.userHelpInfo. It clones one HelpTitlePanel per help
 * group under the contents object, opens the first group and shows that group's first entry in the
 * detail area. SetDetailText is also what HelpSubPanel taps call, and each call scrolls the detail
 * view back to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using Helper;
using Manager;
using Entity;

public class HelpView : SingletonMonoBehaviourFast<HelpView>{
	public GameObject HelpItemScrollView{
		get{ return _helpItemScrollView; }
	}

	[SerializeField]
	private GameObject _scrollView;
	[SerializeField]
	private GameObject _helpItemScrollView;
	[SerializeField]
	private GameObject _helpContents;
	[SerializeField]
	private GameObject _helpMainItem;

	[SerializeField]
	private GameObject _helpTitleDetail;
	[SerializeField]
	private GameObject _helpDetailText;

	[SerializeField]
	private GameObject _footerDescriptionPanel;
	public void Init(){
		_footerDescriptionPanel.GetComponent<UnityEngine.UI.Text> ().text = "ゲームに関するヘルプが確認できます";
		if (ApiCommonDto.userHelpInfo != null) {
			int count = 0;
			HelpTitlePanel selectPanel = null;
			UserHelpDto.HelpGroupInfo selectionInfo = null;
			foreach (var help_group_list in ApiCommonDto.userHelpInfo.help_group_list) {
				GameObject instantialObject = Object.Instantiate(_helpMainItem);
				instantialObject.SetActive(true);
				instantialObject.transform.SetParent(_helpContents.transform, false);
				instantialObject.transform.localScale = new Vector3 (1,1,1);
				instantialObject.GetComponent<HelpTitlePanel>().Init(help_group_list);
				// Only the first group is kept for preselection. If there are no groups,
				// selectPanel stays null and nothing is opened.
				if (count == 0) {
					selectPanel = instantialObject.GetComponent<HelpTitlePanel> ();
					selectionInfo = help_group_list;
				}
				count++;
			}
			// The template is hidden only after cloning, because each clone is activated
			// explicitly.
			_helpMainItem.gameObject.SetActive (false);

			if (selectPanel != null) {
				selectPanel.SetToggle (true);
				// The first group's help_list must contain at least one entry, because element 0
				// is read without a count check.
				SetDetailText (selectionInfo.help_list [0].title, selectionInfo.help_list [0].detail_text);
			}
		}
	}

	public void SetDetailText(string title,string detail){
		_helpTitleDetail.GetComponent<UnityEngine.UI.Text> ().text = title;
		_helpDetailText.GetComponent<UnityEngine.UI.Text> ().text = detail;
		// A vertical normalized position of 1 is the top of the ScrollRect.
		_scrollView.GetComponent<UnityEngine.UI.ScrollRect> ().verticalNormalizedPosition = 1;

	}
}
