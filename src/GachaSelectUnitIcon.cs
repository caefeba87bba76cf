/*
 * One entry in the unit selection list: Init stores the unit id, toggles the selected marker and
 * sets the label, and OnClick passes the id and the shown name to GachaSelectUnitView for
 * confirmation.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaSelectUnitIcon : MonoBehaviour
{
	[SerializeField] GameObject _UnitName;
	[SerializeField] GameObject _SelectIcon;

	private string _unitId;

	public void Init(string unitId, string unitName, bool isSelect)
	{
		_unitId = unitId;
		_SelectIcon.SetActive(isSelect);
		_UnitName.GetComponent<Text>().text = unitName;
	}

	/// <summary>
	/// Onclick this instance.
	/// </summary>
	public void OnClick()
	{
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		SingletonMonoBehaviourFast<GachaSelectUnitView>.Instance.OnSelectConfirm(_unitId ,_UnitName.GetComponent<Text>().text);
	}
}
