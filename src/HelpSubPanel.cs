/*
 * One help entry row. Init keeps the entry and shows its title, Visible shows or hides the row's
 * image and title together, and a tap sends the entry's title and text to HelpView's detail area.
 */
using UnityEngine;
using Manager;
using UnityEngine.UI;

public class HelpSubPanel : MonoBehaviour{
	[SerializeField]
	private GameObject _titleText;

	private Entity.UserHelpDto.HelpDetail _detailInfo;

	public void Init(Entity.UserHelpDto.HelpDetail help_detail){
		_detailInfo = help_detail;
		_titleText.GetComponent<UnityEngine.UI.Text>().text = help_detail.title;
	}

	public void Visible(bool visible){
		this.GetComponent<UnityEngine.UI.Image> ().enabled = visible;
		this._titleText.GetComponent<UnityEngine.UI.Text> ().enabled = visible;
	}

	public void OnTapOpenDescription(){
		// When ClickManager.isClickEvent is false the tap is dropped, so neither the detail text
		// nor the sound changes.
		if (!ClickManager.Instance.isClickEvent ()) {
			return;
		}
		HelpView.Instance.SetDetailText (_detailInfo.title,_detailInfo.detail_text);
		CriSoundManager.Instance.PlayCue (2, "CS-SE-System", 102);
	}
}
