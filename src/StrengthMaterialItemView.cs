using Entity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 限界突破の必要素材1行: the material weapon's icon and the count needed.
/// </summary>
public class StrengthMaterialItemView : MonoBehaviour
{
    [SerializeField]
    private CommonIconView iconView;
    [SerializeField]
    private Text countText;

    public void SetData(UserStrengthDto.MaterialList material)
    {
        iconView.SetWeaponIcon(material.weapon_id, material.rarity, null);
        countText.text = "×" + material.item_count;
    }
}
