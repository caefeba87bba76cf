using Entity;
using Manager;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 強化シーンの管理. Holds the unit and weapon controllers and the unit or weapon being
/// strengthened, opens the page that ApiCommonDto.customViewType asks for, and gives the weapon
/// rules the strength lists use.
/// </summary>
public class StrengthSceneManager : SingletonMonoBehaviourFast<StrengthSceneManager>
{
    [SerializeField]
    private StrengthSceneUnitController unitController;
    [SerializeField]
    private StrengthSceneWeaponController weaponController;
    [SerializeField]
    private DeckPageController firstPage;

    // ユニット一覧の「強化」「限界突破」切替(unitToggles の "lv" と "limit")
    [SerializeField]
    private Toggle unitLvToggle;
    [SerializeField]
    private Toggle unitLimitToggle;

    /// <summary>
    /// 選択中のユニット・武器
    /// </summary>
    public UnitEntity.UnitInfo unit_info = null;
    public WeaponEntity.WeaponInfo weapon_info = null;

    public StrengthSceneUnitController UnitController
    {
        get { return unitController; }
    }

    public StrengthSceneWeaponController WeaponController
    {
        get { return weaponController; }
    }

    /// <summary>
    /// The selected unit as the latest reply holds it (the replies replace the list entries),
    /// else the one selected.
    /// </summary>
    public UnitEntity.UnitInfo CurrentUnitInfo
    {
        get
        {
            if (unit_info == null) return null;
            foreach (UnitEntity.UnitInfo unit in ApiCommonDto.userStrengthInfo.unit_list)
            {
                if (unit.unit_id == unit_info.unit_id) return unit;
            }
            return unit_info;
        }
    }

    /// <summary>
    /// The selected weapon as the latest weapon_list holds it, else the one selected.
    /// </summary>
    public WeaponEntity.WeaponInfo CurrentWeaponInfo
    {
        get
        {
            if (weapon_info == null) return null;
            foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
            {
                if (weapon.user_weapon_id == weapon_info.user_weapon_id) return weapon;
            }
            return weapon_info;
        }
    }

    private void Start()
    {
        GameObjectManager.Instance.CreateGameObject();
        CriSoundManager.Instance.PlayCue(1, "CS-BGM-Base", 1002);

        if (ApiCommonDto.userStrengthInfo != null)
        {
            // 各ボタンの通知表示
            GlobalMenu.Instance.SetBadge();

            // ヘッダー
            CommonHeader.Instance.CreateHeader(ApiCommonDto.userStrengthInfo.user_info);

            // リンク元の指定したページを開く(LinkType)
            switch (ApiCommonDto.customViewType)
            {
                case (int)LinkType.CUSTOM_UNIT:
                    OpenUnitStrengthPage();
                    break;
                case (int)LinkType.CUSTOM_WEAPON:
                    OpenWeaponStrengthPage();
                    break;
                case (int)LinkType.CUSTOM_AWAKE_UNIT:
                    OpenUnitLimitPage();
                    break;
                case (int)LinkType.CUSTOM_AWAKE_WEAPON:
                    OpenWeaponLimitPage();
                    break;
                default:
                    firstPage.gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            CommonLoading.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
        }
    }

    //==================================================
    // ページ切替
    //==================================================

    public void OpenUnitStrengthPage()
    {
        unitLimitToggle.isOn = false;
        unitLvToggle.isOn = true;
        unitController.OpenView(true);
        unitController.OpenStrengthPage();
    }

    public void OpenUnitLimitPage()
    {
        unitLvToggle.isOn = false;
        unitLimitToggle.isOn = true;
        unitController.OpenView(true);
        unitController.OpenLimitPage();
    }

    public void OpenWeaponStrengthPage()
    {
        weaponController.OpenView(true);
        weaponController.OpenStrengthPage();
        weaponController.Refresh();
    }

    public void OpenWeaponLimitPage()
    {
        weaponController.OpenView(true);
        weaponController.OpenLimitPage();
        weaponController.RefreshAwake();
    }

    //==================================================
    // 武器の判定
    //==================================================

    /// <summary>
    /// スキルを持つ武器か(メインかサブのスキル枠がある)
    /// </summary>
    public static bool IsWeaponHaveSkill(WeaponEntity.WeaponInfo weapon)
    {
        return weapon.main_deck_type_id != 0 || weapon.sub_deck_type_id != 0;
    }

    /// <summary>
    /// 強化専用の素材ギアか(97:スキル強化 98:強化 99:ユニット限界突破 100:ギア限界突破)
    /// </summary>
    public static bool IsWeaponTypeGearStrength(WeaponEntity.WeaponInfo weapon)
    {
        switch (weapon.weapon_type_id)
        {
            case "97":
            case "98":
            case "99":
            case "100":
                return true;
        }
        return false;
    }

    /// <summary>
    /// 強化できる武器か: a weapon (not a material gear) below its max level, or at it with a skill
    /// below its max skill level.
    /// </summary>
    public static bool CanWeaponLevelUp(WeaponEntity.WeaponInfo weapon)
    {
        if (IsWeaponTypeGearStrength(weapon)) return false;

        if (int.Parse(weapon.lv) < int.Parse(weapon.max_lv)) return true;

        return IsWeaponHaveSkill(weapon) && int.Parse(weapon.skill_lv) < int.Parse(weapon.max_skill_lv);
    }

    /// <summary>
    /// スキルレベルを上げられる素材か(スキル強化ギアか、スキルを持つ武器)
    /// </summary>
    public static bool CanWeapinSkillLevelUp(WeaponEntity.WeaponInfo weapon)
    {
        return weapon.weapon_type_id == "97" || IsWeaponHaveSkill(weapon);
    }

    /// <summary>
    /// 武器強化一覧のフィルタ初期値: the cards show levels.
    /// </summary>
    public static UnitListFilter.Data StrengthDefaultFilterData()
    {
        UnitListFilter.Data data = new UnitListFilter.Data();
        data.statusToggle = (int)ItemViewToggleStatusType.LV;
        return data;
    }
}
