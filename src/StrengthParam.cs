using System.Collections.Generic;
using Entity;

/// <summary>
/// 強化後のパラメータ. The level, exp, next exp, atk and hp that a unit or weapon reaches with the
/// given material exp, walked through the level table of the last level-up info reply.
/// </summary>
public class StrengthParam
{
    // 素材武器のLv1つにつき加算される経験値
    private const int CHILD_WEAPON_FACTER = 3;

    public string exp;
    public string lv;
    public string nextExp;
    public string atk;
    public string hp;

    /// <summary>
    /// 素材武器1つの経験値: material_exp plus 3 per level above 1.
    /// </summary>
    public static int CalcWeaponExp(WeaponEntity.WeaponInfo weapon)
    {
        return int.Parse(weapon.material_exp) + ((int.Parse(weapon.lv) - 1) * CHILD_WEAPON_FACTER);
    }

    public static StrengthParam CalcUnitStrengthParamAddExp(UnitEntity.UnitInfo unit, int addExp)
    {
        StrengthParam param = new StrengthParam();
        param.exp = unit.exp;
        param.lv = unit.unit_lv;
        param.nextExp = unit.next_exp;
        param.atk = unit.atk;
        param.hp = unit.hp;
        return param.AddExp(ApiCommonDto.unitLvupInfo.lv_list, unit.max_lv, addExp);
    }

    public static StrengthParam CalcWeaponStrengthParamAddExp(WeaponEntity.WeaponInfo weapon, int addExp)
    {
        StrengthParam param = new StrengthParam();
        param.exp = weapon.exp;
        param.lv = weapon.lv;
        param.nextExp = weapon.max_exp;
        param.atk = weapon.atk;
        param.hp = weapon.hp;
        return param.AddExp(ApiCommonDto.weaponLvupInfo.lv_list, weapon.max_lv, addExp);
    }

    /// <summary>
    /// From the current level up, adds each level's next_exp until the total passes exp + addExp
    /// or the level reaches maxLv; that row gives the level and stats, and exp is what is left
    /// within it. With no such row the current values stay.
    /// </summary>
    private StrengthParam AddExp(List<UserStrengthDto.LevelList> levelList, string maxLv, int addExp)
    {
        int ttExp = int.Parse(exp) + addExp;
        int nowLv = int.Parse(lv);
        int baseExp = 0;
        foreach (UserStrengthDto.LevelList l in levelList)
        {
            int rowLv = int.Parse(l.lv);
            if (rowLv < nowLv) continue;

            int befExp = baseExp;
            baseExp += int.Parse(l.next_exp);

            if (ttExp < baseExp || rowLv >= int.Parse(maxLv))
            {
                exp = (ttExp - befExp).ToString();
                lv = l.lv;
                nextExp = l.next_exp;
                atk = l.atk;
                hp = l.hp;
                break;
            }
        }
        return this;
    }
}
