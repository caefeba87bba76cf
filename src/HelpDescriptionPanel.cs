/*
 * Writes the given title and description strings into the Text components on two serialized child
 * objects, looking the components up on each Init call.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpDescriptionPanel : MonoBehaviour{
	[SerializeField]
	private GameObject _titleText;
	[SerializeField]
	private GameObject _descriptionText;

	public void Init(string title,string description){
		_titleText.GetComponent<UnityEngine.UI.Text> ().text = title;
		_descriptionText.GetComponent<UnityEngine.UI.Text> ().text = description;
	}
}
