/*
 * Fills the character collection grid from the unit list after the character filter is applied.
 * Each cell gets a refresh callback that greys out a unit whose display_flag is "0", using the
 * scene manager's material. Each cell also gets a toggle callback that hides the grid and opens
 * the detail page for that unit. OpenFilterDialog passes Refresh as the callback when it opens the
 * filter window. RefreshOnce skips the rebuild once the list controller's IsCreate is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ItemViewOnUpdateItem;

public class CollectionSceneUnitController : MonoBehaviour {
    [SerializeField]
    ToggleGroup toggleGroup;

    [SerializeField]
    GameObject unitPage;
    [SerializeField]
    GameObject detailPage;
    [SerializeField]
    ItemViewOnUpdateItem unitItemViewCtrl;

    private bool isCreate = false;

    public void OpenFilterDialog() {
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.OpenWindow("CollectionChara", Refresh);
    }

    //最初の一回だけ処理する
    public void RefreshOnce()
    {
        // After the first build, the grid is rebuilt only by Refresh, for example after filtering.
        if (this.unitItemViewCtrl.IsCreate == true)
        {
            return;
        }
        this.Refresh();
    }

    /// <summary>
    /// リスト表示の更新
    /// </summary>
    public void Refresh()
    {
        // Sort and filter come from the filter controller's state for the "CollectionChara" key,
        // applied to the loaded unit list.
        List<Entity.UnitEntity.UnitInfo> unit_list =
            SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetDataListSortAndFilter(
                "CollectionChara",
                Entity.ApiCommonDto.userCollectionInfo.unit_list
            );

        ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetToggleStatusType();

        this.unitItemViewCtrl.ClearItemData();
        int index = 0;
        foreach (Entity.UnitEntity.UnitInfo unit in unit_list)
        {
            var itemData = new ItemViewOnUpdateItem.ItemData();
            itemData.unitInfo = unit;
            itemData.toggleStatusType = toggleStatusType;
            // The callback reads itemData.unitItemView when it runs, not when it is created, so it
            // acts on whichever view is attached to this data at that time.
            itemData.RefreshEvent = new UnityEngine.Events.UnityAction<ItemViewOnUpdateItem.ItemData>((ItemViewOnUpdateItem.ItemData item) => {
                // Only the exact string "0" uses the not-acquired material; any other value
                // restores the default.
                if (unit.display_flag == "0") {
                    itemData.unitItemView.SetIconMaterial(SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.NotAcquiredItemMat);
                } else {
                    itemData.unitItemView.SetDefaultMaterial();
                }
            });

            // Opens the detail page for this unit when its cell is switched on.
            itemData.ToggleEvent = new UnityEngine.Events.UnityAction<bool>((bool isOn) => {
                if (!isOn) {
                    return;
                }
                unitPage.SetActive(false);
                detailPage.SetActive(true);

                // The detail page is switched on before ActiveParameter receives the chosen unit.
                detailPage.gameObject.GetComponent<DetailControl>().ActiveParameter(unit);
            });

            this.unitItemViewCtrl.AddItemData(index, itemData);
            index++;
        }

        // The grid is drawn once, after every unit's data has been added.
        this.unitItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Unit, 5, 0, string.Empty);
    }
}
