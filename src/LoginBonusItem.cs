/*
 * Fills one login bonus cell from a BonusInfo: a date_count label, an overlay for any status other
 * than "0", an icon picked by file_type_id, and a reward count for type 40 items only.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine;
using Spine.Unity;
using uTools;
using Manager;

public class LoginBonusItem : MonoBehaviour
{
	[SerializeField]
	GameObject _iconNumberText = null;
	[SerializeField]
	GameObject _ItemCount = null;

	[SerializeField]
	GameObject _Overlay = null;

	/// <summary>
	/// ボーナス内容によりアイコンを表示する
	/// </summary>
	public void Init(Entity.UserHomeDto.BonusInfo bonus_info, float delay, float duration, bool useGrayScale )
	{

		//初期化
		if (_iconNumberText != null)
		{
			// This text shows date_count, not the reward amount, which goes to _ItemCount.
			_iconNumberText.GetComponent<Text>().text = bonus_info.date_count;
		}

		if (_Overlay != null)
		{
			//:1 or ２が受け取り済み
			if (bonus_info.status != "0")
			{
				_Overlay.SetActive(true);
			}
		}

		//アイコン設定
		//10ユニット
		//30武器
		//40アイテム
		switch (bonus_info.file_type_id)
		{
			case 10:
                this.gameObject.GetComponent<CommonIconView>().SetUnitIcon(bonus_info.image_id, bonus_info.rarity, bonus_info.attribute_id, "0", true);
				break;
			case 30:
                this.gameObject.GetComponent<CommonIconView>().SetWeaponIcon(bonus_info.image_id, bonus_info.rarity, bonus_info.attribute_id, "0", true);
				break;
			case 40:
                this.gameObject.GetComponent<CommonIconView>().SetItemIcon(bonus_info.image_id, bonus_info.rarity, true);

				// Only item rewards show the count; unit and weapon cells leave _ItemCount
				// untouched.
				if( _ItemCount != null )
				{
					_ItemCount.SetActive(true);
					_ItemCount.GetComponent<Text>().text = "x" + bonus_info.reward_count;
				}
				break;
		}

		//:1 or 2が付与済みの場合のグレーアウト表示
		if (useGrayScale == true && bonus_info.status != "0")
		{
			this.gameObject.GetComponent<CommonIconView>().SetGray();
		}
	}
}
