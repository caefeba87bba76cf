/*
 * Sorts and filters a list of weapon records using the settings held by a serialized
 * FilterController. A caller passes a PlayerPrefs key to GetDataListSortAndFilter, which loads the
 * saved filter state into the controller, orders the list by the chosen mode and direction with
 * fixed tie-breakers, and then drops weapons that fail the rarity, attribute, weapon type or skill
 * checks. The filter step stores how many weapons it removed in filterMaskNum, which
 * IsFilterMaskList reads later. Start and both public methods call Init first, so the controller
 * is initialised even when a method runs before Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Entity;

public class WeaponFilterController : SingletonMonoBehaviourFast<WeaponFilterController> {
    /// <summary>
    /// Assigned in the Inspector; the sort mode, order and every filter selection are read from its
    /// GetFilterData.FilterData.
    /// </summary>
    [SerializeField]
    private FilterController filterController;

    public WeaponFilterController() { }

    public FilterController Ctrl {
        get {
            return filterController;
        }
    }

    /// <summary>
    /// Number of weapons removed by the latest FilterData call; it stays 0 until a filter has run.
    /// </summary>
    private int filterMaskNum = 0;

    /// <summary>
    /// True when the last filter removed nothing, e.g. 10 in and 10 out gives true, while 10 in and
    /// 7 out gives false.
    /// </summary>
    public bool IsFilterMaskList {
        get {
            return filterMaskNum <= 0;
        }
    }

    void Start() {
        Init();
    }

    /// <summary>
    /// IsInit guards the call so that repeated calls from Start and the public methods skip
    /// InitFilter once the controller reports it is initialised.
    /// </summary>
    private void Init() {
        if (!filterController.IsInit) {
            filterController.InitFilter();
        }
    }

    /// <summary>
    /// Casts the stored int directly to the enum, so the saved value must match an
    /// ItemViewToggleStatusType member to be meaningful.
    /// </summary>
    public ItemViewToggleStatusType GetToggleStatusType() {
        Init();
        return (ItemViewToggleStatusType)filterController.GetFilterData.FilterData.statusToggle;
    }

    /// <summary>
    /// Returns a new list, because SortData materialises with ToList and FilterData builds a fresh
    /// list; the caller's list object is not reordered.
    /// </summary>
    public List<WeaponEntity.WeaponInfo> GetDataListSortAndFilter(string playerPrefs, List<WeaponEntity.WeaponInfo> weaponList, UnitListFilter.Data defaultData = null) {
        Init();
        // Load must run before sorting and filtering, because both steps read mode, order and
        // selections from the controller's FilterData.
        filterController.GetFilterData.Load(playerPrefs, defaultData);

        weaponList = SortData(weaponList);
        // FilterData appends weapons in iteration order, so the survivors keep the order SortData
        // produced.
        weaponList = FilterData(weaponList);

        return weaponList;
    }

    /// <summary>
    /// Record fields are strings parsed with int.Parse inside each key selector, so an empty or
    /// non-numeric value throws FormatException. The primary key and its direction come from mode
    /// and order, and each mode has its own fixed tie-breakers. Example for Lv descending: two
    /// weapons at lv "10" are ordered by higher rarity, then higher awake_rank, then larger hp +
    /// atk.
    /// </summary>
    private List<WeaponEntity.WeaponInfo> SortData(List<WeaponEntity.WeaponInfo> weapon_list) {
        IOrderedEnumerable<WeaponEntity.WeaponInfo> weapon_data = null;

        int filter_no = filterController.GetFilterData.FilterData.mode;
        // Only the exact Ascending value sorts ascending; any other order value falls into the
        // descending branch.
        int order = filterController.GetFilterData.FilterData.order;

        switch (filter_no) {
            // Lv
            case (int)FilterController.FilterNoEnum.FILTER_LV:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.lv));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.lv));
                    }

                    // The chain ends with weapon_id descending, so weapons that differ in id
                    // always get a deterministic position.
                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // 総合力
            case (int)FilterController.FilterNoEnum.FILTER_TOTAL:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        // Total is hp + atk, e.g. hp 120 and atk 80 give 200.
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.hp) + int.Parse(a.atk));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.hp) + int.Parse(a.atk));
                    }

                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // ATK
            case (int)FilterController.FilterNoEnum.FILTER_ATK:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.atk));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.atk));
                    }

                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // HIT
            case (int)FilterController.FilterNoEnum.FILTER_HIT:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        // The HIT mode sorts on the hp field.
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.hp));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.hp));
                    }

                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // レアリティ
            case (int)FilterController.FilterNoEnum.FILTER_RARITY:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.rarity));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.rarity));
                    }

                    // Rarity is the primary key here, so the tie-breakers start with lv instead of
                    // rarity.
                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // 再生産段階
            case (int)FilterController.FilterNoEnum.FILTER_AWAKE:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        weapon_data = weapon_list.OrderBy(a => int.Parse(a.awake_rank));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.awake_rank));
                    }

                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // 期間
            case (int)FilterController.FilterNoEnum.FILTER_PERIOD:
                {
                    // 昇順
                    if (order == (int)OrderBy.Ascending) {
                        // DateTime.Parse uses the current culture, and a regist_date it cannot
                        // read throws FormatException.
                        weapon_data = weapon_list.OrderBy(a => System.DateTime.Parse(a.regist_date));
                    }
                    // 降順
                    else {
                        weapon_data = weapon_list.OrderByDescending(a => System.DateTime.Parse(a.regist_date));
                    }

                    weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenBy(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // 属性
            case (int)FilterController.FilterNoEnum.FILTER_ATTR:
                {
                    // This mode ignores order and always sorts attribute_id descending, and its
                    // tie-breakers leave out hp + atk and attribute ordering.
                    weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.attribute_id))
                                            .ThenByDescending(a => int.Parse(a.rarity))
                                            .ThenByDescending(a => int.Parse(a.lv))
                                            .ThenByDescending(a => int.Parse(a.awake_rank))
                                            .ThenBy(a => int.Parse(a.weapon_type_id))
                                            .ThenByDescending(a => int.Parse(a.weapon_id));
                }
                break;

            // デフォルト（Lv順）
            default:
                // 昇順
                if (order == (int)OrderBy.Ascending) {
                    weapon_data = weapon_list.OrderBy(a => int.Parse(a.lv));
                }
                // 降順
                else {
                    weapon_data = weapon_list.OrderByDescending(a => int.Parse(a.lv));
                }

                weapon_data = weapon_data.ThenByDescending(a => int.Parse(a.rarity))
                                        .ThenByDescending(a => int.Parse(a.awake_rank))
                                        .ThenByDescending(a => int.Parse(a.hp) + int.Parse(a.atk))
                                        .ThenBy(a => int.Parse(a.weapon_type_id))
                                        .ThenBy(a => int.Parse(a.attribute_id))
                                        .ThenByDescending(a => int.Parse(a.weapon_id));
                break;
        }

        // OrderBy is deferred, so every int.Parse and DateTime.Parse runs here, and any parse
        // exception surfaces at this call.
        return weapon_data.ToList();
    }

    /// <summary>
    /// A weapon survives only if it passes all four groups in turn. Within a group, a selection
    /// that CheckAllOff reports as all off lets every weapon through; otherwise the weapon needs at
    /// least one enabled key equal to its field, compared as strings.
    /// </summary>
    private List<WeaponEntity.WeaponInfo> FilterData(List<WeaponEntity.WeaponInfo> weapon_list) {
        var before_count = weapon_list.Count;

        List<WeaponEntity.WeaponInfo> filter_list = new List<WeaponEntity.WeaponInfo>();
        var data = filterController.GetFilterData.FilterData;

        foreach (var weapon in weapon_list) {
            // レアリティ
            bool rarity_on = false;
            // With no rarity toggled on, every rarity passes instead of none.
            if (UnitListFilter.CheckAllOff(data.rarity)) {
                rarity_on = true;
            }
            foreach (var rarity in data.rarity) {
                if (rarity.Key == weapon.rarity && rarity.Value) {
                    rarity_on = true;
                }
            }
            if(!rarity_on)
            {
                // Skipping here leaves the later checks unevaluated for this weapon.
                continue;
            }

            // 属性
            bool attribute_on = false;
            if (UnitListFilter.CheckAllOff(data.attribute_id)) {
                attribute_on = true;
            }
            foreach (var attribute in data.attribute_id) {
                if (attribute.Key == weapon.attribute_id && attribute.Value) {
                    attribute_on = true;
                }
            }
            if(!attribute_on)
            {
                continue;
            }


            // 武器タイプ
            bool weapon_type_on = false;
            // Style and material selections form one group that is open only when both are all
            // off. A match in either dictionary passes, e.g. style all off and material "3" on
            // lets weapon_type_id "3" through but rejects "5".
            if (UnitListFilter.CheckAllOff(data.style_type_id) && UnitListFilter.CheckAllOff(data.material_type_id)) {
                weapon_type_on = true;
            }
            foreach (var style_type in data.style_type_id) {
                if (style_type.Key == weapon.weapon_type_id && style_type.Value) {
                    weapon_type_on = true;
                }
            }
            foreach (var material_type in data.material_type_id) {
                if (material_type.Key == weapon.weapon_type_id && material_type.Value) {
                    weapon_type_on = true;
                }
            }
            if(!weapon_type_on)
            {
                continue;
            }

            // スキル有無
            bool skill_on = false;
            if (UnitListFilter.CheckAllOff(data.skill)) {
                skill_on = true;
            }
            foreach (var skill in data.skill) {
                // Disabled entries are skipped, so only toggled-on skill keys can set skill_on.
                if(!skill.Value) continue;

                // スキル有
                if (skill.Key == "0") {
                    if (weapon.main_deck_type_id != 0 ||
                        weapon.sub_deck_type_id != 0) {
                        skill_on = true;
                    }
                }
                // スキル無
                else if (skill.Key == "1") {
                    if (weapon.main_deck_type_id == 0 &&
                        weapon.sub_deck_type_id == 0) {
                        skill_on = true;
                    }
                }
            }
            if(!skill_on)
            {
                continue;
            }

            filter_list.Add(weapon);
        }

        // E.g. 12 weapons in and 9 kept store 3, which makes IsFilterMaskList false.
        filterMaskNum = before_count - filter_list.Count;

        return filter_list;
    }
}
