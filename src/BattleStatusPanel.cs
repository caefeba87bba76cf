/*
 * Drives one row of the battle menu's unit list, either a header set up by SetTitle or a unit
 * entry set up by SetName. OnSelect and UnSelect switch the row between a selected look and a
 * normal look. Selection is reported to BattleMenuView using the unit type id stored by SetName
 * and this GameObject's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleStatusPanel : MonoBehaviour
{
	[SerializeField]
	private GameObject _SelectPointer;
	[SerializeField]
	private GameObject _Attribute;
	[SerializeField]
	private GameObject _NameBg;
	[SerializeField]
	private GameObject _Name;
	private int _unitTypeId;
	public void SetTitle(string name)
	{
		this._Name.GetComponent<Text>().text = "■" + name;
		this._Name.GetComponent<RectTransform>().localPosition = new UnityEngine.Vector3(100f, 0f, 0f);
		// Disabling the Button keeps a title row from being selected.
		this.gameObject.GetComponent<Button>().enabled = false;
	}
	public void SetName(int unitTypeId, string name, int attributeId, bool isSelect = false)
	{
		// Kept so OnSelect can report the same unit later.
		this._unitTypeId = unitTypeId;
		this._Name.GetComponent<Text>().text = name;
		this._Attribute.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/AttributeAtlas", "global_attribute_" + attributeId.ToString());
		this._Attribute.SetActive(true);
		// Applies the same selected look as OnSelect, but without the sound or the UnSelect call
		// to BattleMenuView.
		if (isSelect)
		{
			this._SelectPointer.SetActive(true);
			this._NameBg.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/BattleScene/battle_menu_parameter_selectbg", "battle_menu_parameter_selectbg_0");
			this._Name.GetComponent<Text>().color = new UnityEngine.Color(0f, 0f, 0f);
			SingletonMonoBehaviourFast<BattleMenuView>.Instance.SetStatusInfo(unitTypeId, base.gameObject.name);
		}
	}
	public void OnSelect()
	{
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
		this._SelectPointer.SetActive(true);
		this._NameBg.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/BattleScene/battle_menu_parameter_selectbg", "battle_menu_parameter_selectbg_0");
		this._Name.GetComponent<Text>().color = new UnityEngine.Color(0f, 0f, 0f);
		SingletonMonoBehaviourFast<BattleMenuView>.Instance.UnSelect(base.gameObject.name);
		SingletonMonoBehaviourFast<BattleMenuView>.Instance.SetStatusInfo(this._unitTypeId, base.gameObject.name);
	}
	public void UnSelect()
	{
		// A panel already in the normal look is left as it is, so no sprite is fetched again.
		if (!this._SelectPointer.activeSelf)
		{
			return;
		}
		this._SelectPointer.SetActive(false);
		this._NameBg.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/BattleScene/battle_menu_parameter_listbg", "battle_menu_parameter_listbg_0");
		this._Name.GetComponent<Text>().color = new UnityEngine.Color(1f, 1f, 1f);
	}
}
