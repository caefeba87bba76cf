/*
 * A popup base that shows or hides its overlay and content together.
 */
using UnityEngine;

public class QuestPopupBase : MonoBehaviour {
	[SerializeField]
	protected GameObject _Overlay;
	[SerializeField]
	private GameObject _Content;

	public void ShowPopup(bool isShow) {
		_Overlay.SetActive(isShow);
		_Content.SetActive(isShow);
	}
}
