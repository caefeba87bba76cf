/*
 * Builds the collection item grid from the shared collection info: items are sorted by numeric id,
 * each is wrapped with a toggle callback that fills and shows the item detail view, and the list
 * controller then draws the grid. RefreshOnce skips the rebuild once the list controller's
 * IsCreate is true.
 */
using Entity;
using static Entity.ItemEntity;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static ItemViewOnUpdateItem;

public class CollectionSceneItemController : MonoBehaviour {
    [SerializeField]
    ToggleGroup toggleGroup;

    [SerializeField]
    GameObject itemInfo;
    [SerializeField]
    ListItemView itemView;

    [SerializeField]
    ItemViewOnUpdateItem listItemViewCtrl;

    //最初の一回だけ処理する
    public void RefreshOnce()
    {
        if (this.listItemViewCtrl.IsCreate == true)
        {
            return;
        }
        this.Refresh();
    }

    /// <summary>
    /// リスト表示の更新
    /// </summary>
    public void Refresh() { //ここでItem周りの処理を行う

        var itemResult = ApiCommonDto.userCollectionInfo.item_list;
        IOrderedEnumerable<ItemInfo> itemInfo = null;
        // int.Parse makes the order numeric, so ids "10", "9", "2" become 2, 9, 10 rather than
        // text order; a non-numeric item_id throws here.
        itemInfo = itemResult.OrderBy((a) => int.Parse(a.item_id));

        this.listItemViewCtrl.ClearItemData();

        int index = 0;
        foreach (var item in itemInfo)
        {

            var itemData = new ItemViewOnUpdateItem.ItemData();

            itemData.itemInfo = item;

            // Each callback captures its own item, so switching on a cell shows that cell's item;
            // switching off does nothing.
            itemData.ToggleEvent = new UnityEngine.Events.UnityAction<bool>((bool isOn) => {
                if (isOn == true)
                {
                    itemView.setData(item);
                    this.itemInfo.SetActive(true);
                    this.itemView.Refresh();
                }
            });

            this.listItemViewCtrl.AddItemData(index, itemData);

            index++;
        }

        // The list is drawn only after every item has been added.
        this.listItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Item, 5, 0, string.Empty);

    }
}
