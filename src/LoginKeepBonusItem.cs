/*
 * Configures one entry of the seven-day login bonus list. Init writes the day number, clears the
 * received and next markers, shows the overlay for entries whose status is not "0", and picks a
 * unit, weapon or item icon from the file type id. It can also gray out the icon. LoginBonusView
 * calls Init first and SetOK or SetNext afterwards, because Init switches both markers off.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ホーム画面のログインボーナス用継続ログインボーナスアイテムのオブジェクトのコントローラー
/// </summary>
public class LoginKeepBonusItem : MonoBehaviour
{
	[SerializeField] GameObject _iconNumberText;//ログインボーナスアイコンの日数
	[SerializeField] GameObject _ItemCount;//ログインボーナスアイコンの数量
    [SerializeField] GameObject _Overlay;//ログインボーナスの表示オーバーレイ
    [SerializeField] GameObject _okImage;//ログインボーナスの受け取り済み
    [SerializeField] GameObject _nextImage;//ログインボーナスの次回の表示オーバーレイ

    // 受け取り済みの表示設定
    public void SetOK(bool flag){
        if(_okImage != null){
            _okImage.SetActive(flag);
        }
    }

    // 次に受け取れる報酬の表示設定
    public void SetNext(bool flag){
        if(_nextImage != null){
            _nextImage.SetActive(flag);
        }
    }

	/// <summary>
	/// Each optional reference is null-checked, so a prefab that lacks a child still initializes
	/// the parts it has.
	/// </summary>
	public void Init(Entity.UserHomeDto.BonusInfo bonus_info, float delay, float duration, bool useGrayScale)
	{
        // 日数の表示設定
		if(_iconNumberText != null){
			_iconNumberText.GetComponent<Text>().text = bonus_info.date_count;
		}

        // 受け取り済みの表示OFF
        if(_okImage != null){
            _okImage.SetActive(false);
        }

        // 次に受け取れる報酬の表示OFF
        if(_nextImage != null){
            _nextImage.SetActive(false);
        }

        // オーバーレイを表示
		if(_Overlay != null){
            // The overlay is only switched on here, never off, so a reused object keeps an overlay
            // turned on by an earlier Init.
            if(bonus_info.status != "0"){
			    _Overlay.SetActive(true);
            }
		}

		// Type 10 draws a unit icon, 30 a weapon icon and 40 an item icon. Only items show a
		// reward count, e.g. "x3". Other type ids leave the icon unchanged.
		switch (bonus_info.file_type_id)
		{
			case 10 : // ユニット
                base.gameObject.GetComponent<CommonIconView>().SetUnitIcon(bonus_info.image_id, bonus_info.rarity, bonus_info.attribute_id, "0" ,true);
				break;
			case 30 : // 武器
                base.gameObject.GetComponent<CommonIconView>().SetWeaponIcon(bonus_info.image_id, bonus_info.rarity, bonus_info.attribute_id ,"0", true);
				break;
			case 40 : // アイテム
                base.gameObject.GetComponent<CommonIconView>().SetItemIcon(bonus_info.image_id, bonus_info.rarity, true);

				//報酬の数
				if (_ItemCount != null)
				{
					_ItemCount.SetActive(true);
					_ItemCount.GetComponent<Text>().text = "x"+bonus_info.reward_count;
				}
				break;
			default:
				break;
		}

        // 受け取りを行っていない場合はグレースケールで表示
        if(useGrayScale){
		    if(_Overlay != null){
                if(bonus_info.status != "0"){
                    base.gameObject.GetComponent<CommonIconView>().SetGray();
                }
		    }
        }
	}
}
