/*
 * Fills one row of the rate table with the item name, the rate text and one or two icons, chosen
 * by comparing file_type_id against FileType values. All three icons are hidden first. A weapon
 * shows the weapon icon, plus a unit icon when unit_image_id is set; a unit shows only the unit
 * icon; anything else shows the item icon.
 */
using Entity;
using UnityEngine;
using UnityEngine.UI;

public class GachaRateListItem : MonoBehaviour
{
	
	public void Init(UserGachaDto.GachaRarityInfo gachaRarityInfo, UserGachaDto.GachaLotoInfo gachaLotoInfo)
	{
		this._ItemIcon.SetActive(false);
		this._UnitIcon.SetActive(false);
		this._WeaponIcon.SetActive(false);
		this._ItemName.GetComponent<Text>().text = gachaLotoInfo.item_name;
		this._RateText.GetComponent<Text>().text = gachaLotoInfo.rate;
		// file_type_id is a string, so the enum's integer is turned into decimal text for an exact
		// match. A value that does not match exactly falls to the item branch.
		if (gachaLotoInfo.file_type_id == ((int)FileType.Weapon).ToString())
		{
			this._WeaponIcon.SetActive(true);
			this._WeaponIcon.GetComponent<CommonIconView>().SetWeaponIcon(gachaLotoInfo.image_id, gachaRarityInfo.rarity, gachaLotoInfo.attribute_id, "0", true);
			if (!string.IsNullOrEmpty(gachaLotoInfo.unit_image_id))
			{
				this._UnitIcon.SetActive(true);
				this._UnitIcon.GetComponent<CommonIconView>().SetUnitIcon(gachaLotoInfo.unit_image_id, gachaRarityInfo.rarity, gachaLotoInfo.attribute_id, "0", true);
				return;
			}
		}
		else if (gachaLotoInfo.file_type_id == ((int)FileType.Unit).ToString())
		{
			this._UnitIcon.SetActive(true);
			this._UnitIcon.GetComponent<CommonIconView>().SetUnitIcon(gachaLotoInfo.unit_image_id, gachaRarityInfo.rarity, gachaLotoInfo.attribute_id, "0", true);
			return;
		}
		else
		{
			this._ItemIcon.SetActive(true);
			this._ItemIcon.GetComponent<CommonIconView>().SetItemIcon(gachaLotoInfo.image_id, gachaRarityInfo.rarity, true);
		}
	}

	
	[SerializeField]
	private GameObject _ItemName;

	
	[SerializeField]
	private GameObject _RateText;

	
	[SerializeField]
	private GameObject _UnitIcon;

	
	[SerializeField]
	private GameObject _WeaponIcon;

	
	[SerializeField]
	private GameObject _ItemIcon;
}
