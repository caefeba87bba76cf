/*
 * Sorts and filters a list of units using the settings held by a serialized FilterController, and
 * records how many units the filter removed. GetDataListSortAndFilter is the entry path. It makes
 * sure the controller is initialised, then loads the settings saved under the given key. It then
 * sorts by the loaded mode and order, and filters by rarity, attribute and weapon type. Sorting
 * and filtering both read the controller's current FilterData, so the settings must be loaded
 * before either runs, and the removed count stays in a field for IsFilterMaskList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using UnityEngine;

public class UnitFilterController : SingletonMonoBehaviourFast<UnitFilterController>
{
      [SerializeField]
    private FilterController filterController;
    public FilterController Ctrl
    {
        get
        {
            return this.filterController;
        }
    }

    /// <summary>
    /// Number of units dropped by the last FilterData call; it stays 0 until a filter has run.
    /// </summary>
    private int filterMaskNum;
    /// <summary>
    /// True when the last filter removed nothing, and also before any filter has run, since the
    /// field starts at 0. Example: 10 units in and 10 kept gives 0 and true; 7 kept gives 3 and
    /// false.
    /// </summary>
    public bool IsFilterMaskList
    {
        get
        {
            return this.filterMaskNum <= 0;
        }
    }

    private void Start()
    {
        this.Init();
    }

        /// <summary>
        /// Initialises the controller at most once by checking IsInit, so calling it from both
        /// Start and GetDataListSortAndFilter is harmless and also covers calls made before Start
        /// has run.
        /// </summary>
        public void Init()
    {
        if (!filterController.IsInit)
        {
            filterController.InitFilter();
        }
    }
        public ItemViewToggleStatusType GetToggleStatusType()
    {
        // statusToggle is stored as an integer and cast straight to the enum, so a value with no
        // matching enum member is still returned as it is.
        return (ItemViewToggleStatusType)this.filterController.GetFilterData.FilterData.statusToggle;
    }
    public List<UnitEntity.UnitInfo> GetDataListSortAndFilter(string playerPrefs, List<UnitEntity.UnitInfo> unitList)
    {
                           this.Init();


        // Loads the settings stored under playerPrefs into the controller's FilterData before
        // sorting, because SortData and FilterData read the mode, the order and the filter
        // dictionaries from there.
        this.filterController.GetFilterData.Load(playerPrefs, null);
            List<UnitEntity.UnitInfo> list = unitList;
            // Sorting comes before filtering because FilterData copies units across in input
            // order, so the sorted order carries through.
            list = this.SortData(list);
            list = this.FilterData(list);
            return list;
    }
    /// <summary>
    /// Takes a primary key from mode and a direction from order (0 is ascending, any other value
    /// descending), then breaks ties with a fixed chain of keys that ends in unit_id. The fields
    /// are strings parsed inside the key selectors, so a value that int.Parse or DateTime.Parse
    /// cannot read throws when ToList runs the query. Modes outside 0 to 7 use the same keys as
    /// mode 0.
    /// </summary>
    protected virtual List<UnitEntity.UnitInfo> SortData(List<UnitEntity.UnitInfo> unit_list)
    {
        IOrderedEnumerable<UnitEntity.UnitInfo> orderedEnumerable = null;
		int mode = filterController.GetFilterData.FilterData.mode;
		int order = filterController.GetFilterData.FilterData.order;

		switch (mode)
		{
			case 0:
				if (order == 0)
				{
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv));
				}
				// Ties on level fall to higher rarity, then higher hp plus atk, then lower
				// attribute_id, then higher unit_id.
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));

				break;
			case 1:
				if (order == 0)
				{
					// Example: hp 100 with atk 50 scores 150, and hp 80 with atk 90 scores 170, so
					// with order 1 the second unit comes first.
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 2:
				if (order == 0)
				{

					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.atk));

				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.atk));

				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 3:
				if (order == 0)
				{
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.hp));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 4:
				if (order == 0)
				{
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.rarity));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 5:
				if (order == 0)
				{
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.max_lv));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.max_lv));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 6:
				UnityEngine.Debug.Log("");
				if (order == 0)
				{
					// Sorts by registration date parsed with DateTime.Parse; ties go to rarity,
					// awake_rank, combined stats, weapon type and attribute before unit_id.
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => DateTime.Parse(a.regist_date));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => DateTime.Parse(a.regist_date));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.awake_rank))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.weapon_type_id))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			case 7:
				// Mode 7 ignores order and always sorts attribute_id descending.
				orderedEnumerable = unit_list
					.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
			default:
				if (order == 0)
				{
					orderedEnumerable = unit_list.OrderBy((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv));
				}
				else
				{
					orderedEnumerable = unit_list.OrderByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_lv));
				}
				orderedEnumerable = orderedEnumerable
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.rarity))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.hp) + int.Parse(a.atk))
					.ThenBy((UnitEntity.UnitInfo a) => int.Parse(a.attribute_id))
					.ThenByDescending((UnitEntity.UnitInfo a) => int.Parse(a.unit_id));
				break;
		}
		// ToList runs the deferred query and returns a new list, so the order of unit_list itself
		// is unchanged.
		return orderedEnumerable.ToList();
	}
	/// <summary>
	/// Keeps each unit that passes three checks in turn: rarity, then attribute_id, then
	/// weapon_type_id against the style_type_id settings. For each check, a unit passes when
	/// UnitListFilter.CheckAllOff returns true for that dictionary. It also passes when the
	/// dictionary maps a key equal to the unit's string value to true.
	/// </summary>
	protected List<UnitEntity.UnitInfo> FilterData(List<UnitEntity.UnitInfo> unit_list)
    {
        int unitCount = unit_list.Count;
        List<UnitEntity.UnitInfo> list = new List<UnitEntity.UnitInfo>();
        UnitListFilter.Data filterData = this.filterController.GetFilterData.FilterData;
        foreach (UnitEntity.UnitInfo unitInfo in unit_list)
        {
            bool rarityMatches = false;
            if (UnitListFilter.CheckAllOff(filterData.rarity))
            {
                rarityMatches = true;
            }
            using (Dictionary<string, bool>.Enumerator enumerator2 = filterData.rarity.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                                        KeyValuePair<string, bool> keyValuePair = enumerator2.Current;
                    // Keys are matched by exact string equality, so for example a key "05" does
                    // not match a rarity of "5".
                    if (keyValuePair.Key == unitInfo.rarity && keyValuePair.Value)
                    {
                        rarityMatches = true;
                    }
                }
            }
            // Later checks run only for units that passed the earlier ones, so a rejected unit
            // causes no further scanning.
            if (rarityMatches)
            {
                bool attributeMatches = false;
                if (UnitListFilter.CheckAllOff(filterData.attribute_id))
                {
                    attributeMatches = true;
                }
                using (Dictionary<string, bool>.Enumerator enumerator2 = filterData.attribute_id.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                                                KeyValuePair<string, bool> keyValuePair2 = enumerator2.Current;
                        if (keyValuePair2.Key == unitInfo.attribute_id && keyValuePair2.Value)
                        {
                            attributeMatches = true;
                        }
                    }
                }

				
                if (attributeMatches)
                {
                    bool weaponTypeMatches = false;
                    if (UnitListFilter.CheckAllOff(filterData.style_type_id))
                    {
                        weaponTypeMatches = true;
                    }
                    using (Dictionary<string, bool>.Enumerator enumerator2 = filterData.style_type_id.GetEnumerator())
                    {
                        while (enumerator2.MoveNext())
                        {
                            KeyValuePair<string, bool> keyValuePair3 = enumerator2.Current;
                            // The unit's weapon_type_id is compared against the keys of
                            // style_type_id.
                            if (keyValuePair3.Key == unitInfo.weapon_type_id && keyValuePair3.Value)
                            {
                                weaponTypeMatches = true;
                            }
                        }
                    }
                    if (weaponTypeMatches)
                    {
                        list.Add(unitInfo);
                    }
                }
            }
        }
        // Stores the removed count that IsFilterMaskList reads; with 10 units in and 7 kept, this
        // is 3.
        this.filterMaskNum = unitCount - list.Count;
        return list;
    }

}
