/*
 * Sets up the awakening confirmation dialog for a unit or a weapon and shows it. Both open methods
 * show the gold cost, colour it red and disable the awaken button when the player's gold is below
 * it, write the old and new max level, and fill the item view. The unit version reads its cost and
 * level from the awakening info stored in ApiCommonDto. The weapon version takes them from its
 * awakeInfo argument and keeps that argument in _awakeInfo. It also shows a warning when the
 * material weapon is rare or already awakened.
 */
using Entity;

using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class AwakeWindowController : MonoBehaviour
{
    [SerializeField]
    private Text goldText;

    [SerializeField]
    private Text maxLvText;

    [SerializeField]
    private GameObject itemRoot;

    [SerializeField]
    private WeaponItemView materialPrefab;

    [SerializeField]
    private UnitItemView unitView;

    [SerializeField]
    private WeaponItemView weaponView;
    [SerializeField]
    private Button AwakeButton;

    public UserStrengthDto.AwakeInfo _awakeInfo;
    
    [SerializeField]
    private Text warningText;

    public void OpenUnitAwakeDialog(UnitEntity.UnitInfo unit)
    {
        List<UserStrengthDto.MaterialList> needMaterialList = ApiCommonDto.unitAwakeInfo.unit_awake_info.material_list;
        UserStrengthDto.UserUnitAwakeInfo userUnitAwakeInfo = ApiCommonDto.unitAwakeInfo;

        // An empty cost counts as 0 gold.
        int resGold = string.IsNullOrEmpty(userUnitAwakeInfo.unit_awake_info.gold) ? 0 : int.Parse(userUnitAwakeInfo.unit_awake_info.gold);

        bool awakeButtonRegister = true;
        goldText.text = "必要GOLD：" + resGold;
        // The player's gold is parsed without an empty check, so an empty value throws here.
        if (int.Parse(ApiCommonDto.userStrengthInfo.user_info.gold) < resGold)
        {
            awakeButtonRegister = false;
            goldText.color = new Color(1f, 0f, 0f);
        }
        else
        {
            goldText.color = new Color(1f, 1f, 1f);
        }
        AwakeButton.interactable = awakeButtonRegister;
        // Fills both placeholders, so a max level going from 50 to 60 reads "MAXLV：50→60".
        maxLvText.text = "MAXLV：{0}→{1}".Replace("{0}", SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.unit_info.max_lv).Replace("{1}", userUnitAwakeInfo.unit_awake_info.max_lv);
        unitView.setUnitData(unit);
        unitView.Refresh();
        gameObject.SetActive(true);
    }

    public void OpenWeaponAwakeDialog(WeaponEntity.WeaponInfo weapon, WeaponEntity.WeaponInfo materialWeapon, UserStrengthDto.AwakeInfo awakeInfo)
    {
        int resGold = (string.IsNullOrEmpty(awakeInfo.gold) ? 0 : int.Parse(awakeInfo.gold));
        _awakeInfo = awakeInfo;
        bool awakeButtonRegister = true;
        goldText.text = "必要GOLD：" + resGold;
        if (int.Parse(ApiCommonDto.userStrengthInfo.user_info.gold) < resGold)
        {
            awakeButtonRegister = false;
            goldText.color = new Color(1f, 0f, 0f);
        }
        else
        {
            goldText.color = new Color(1f, 1f, 1f);
        }
        AwakeButton.interactable = awakeButtonRegister;
        maxLvText.text = "MAXLV：{0}→{1}".Replace("{0}", weapon.max_lv).Replace("{1}", awakeInfo.max_lv);
        weaponView.setData(weapon);
        weaponView.Refresh();
        gameObject.SetActive(true);

        // The warning label is optional; without it the check is skipped.
        if (warningText != null)
        {
            // Warns when the material's rarity is 3 or higher or its awake_rank is above 0. An
            // empty rarity or rank counts as failing that test.
            if((!String.IsNullOrEmpty(materialWeapon.rarity) && int.Parse(materialWeapon.rarity) >= 3) ||
                (!string.IsNullOrEmpty(materialWeapon.awake_rank) && int.Parse(materialWeapon.awake_rank) > 0))
            {
                warningText.gameObject.SetActive(true);
            }
            else
            {
                warningText.gameObject.SetActive(false);
            }
        }
    }
}
