/*
 * Fills one login bonus icon cell from either a home BonusInfo or a RewardInfo. Both Init
 * overloads pick the CommonIconView setter by file_type_id (10, 30 or 40), and any other value
 * sets no icon. Only the BonusInfo overload writes the count text and marks a status of "2" with
 * the overlay and gray-out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine;
using Spine.Unity;
using uTools;
using Manager;

public class LoginBonusFriendItem : MonoBehaviour
{
	[SerializeField]
	GameObject _iconNumberText = null;

	[SerializeField]
	GameObject _Overlay = null;

	/// <summary>
	/// ボーナス内容によりアイコンを表示する
	/// </summary>
	public void Init(Entity.UserHomeDto.BonusInfo bonus_info, float delay, float duration)
	{

		//初期化
		if (_iconNumberText != null)
		{
			// The count shows as "x" followed by reward_count, e.g. "x3" for a count of 3.
			_iconNumberText.GetComponent<Text>().text = "x" + bonus_info.reward_count;
		}

		if (_Overlay != null)
		{
			// Only status "2" counts as received here, while LoginBonusItem also treats "1" as
			// received.
			if (bonus_info.status == "2")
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
				break;
		}

		//:2が付与済み
		if (bonus_info.status == "2"){
            this.gameObject.GetComponent<CommonIconView>().SetGray();
		}

	}

	/// <summary>
	/// Sets the icon only, with no count text, overlay or gray-out, so those parts keep whatever
	/// state the object already has.
	/// </summary>
	public void Init(Entity.RewardEntity.RewardInfo bonus_info, float delay, float duration)
    {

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
                break;
        }

    }
}
