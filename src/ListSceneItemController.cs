/*
 * Lists the player's items sorted by numeric item id. Browse mode opens a detail window for the
 * tapped item, and sale mode opens a sell window for it. Refresh rebuilds the scroll list from the
 * shared user data, and a successful sale request triggers another Refresh through a self-removing
 * completion handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using static Entity.ItemEntity;
using static Entity.WeaponEntity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ListSceneItemController : MonoBehaviour {
    [Serializable]
    public class ItemListFilter
    {
        public List<string> rarity = new List<string>();
        public List<string> attribute_id = new List<string>();
        public List<string> style_type_id = new List<string>();
    }

	public enum ListMode {
		LIST,
		SELECT
	}

    [SerializeField]
    private Text itemCountText;
    [SerializeField]
    private ListItemView detailWindow;
    [SerializeField]
    private GameObject itemSellWindow;
    [SerializeField]
    private ItemSellWindowController itemSellController;
	[SerializeField]
	private ItemViewOnUpdateItem listItemViewCtrl;
    [SerializeField]
    private GameObject _emptyListMessage;

    private int      sortingMode;
    private int      sortingOrder;

    private ListMode listMode;

    [SerializeField]
    private ItemListFilter itemListFilter;

	public void Refresh()
	{
		List<ItemInfo> itemInfoList = ApiCommonDto.userListInfo.item_list;
		// int.Parse throws on a non-numeric item_id. The count text uses the full list, including
		// zero-count items that are skipped below.
		var orderList = itemInfoList.OrderBy(a => int.Parse(a.item_id));
        itemCountText.text = itemInfoList.Count.ToString();

        listItemViewCtrl.ClearItemData();

		int toggleIndex = 0;
		foreach (var item in orderList)
		{
			ItemViewOnUpdateItem.ItemData itemData = new ItemViewOnUpdateItem.ItemData();
			itemData.itemInfo = item;
			// Items with count "0" never appear in either mode.
			if (itemData.itemInfo.item_count == "0")
			{
				continue;
			}
			if (this.listMode == ListMode.SELECT)
			{
				// Sale mode hides items whose sell_flag is "0".
				if(itemData.itemInfo.sell_flag == "0")
				{
					continue;
				}
			}
			else if (this.listMode == ListMode.LIST)
			{
				// In list mode the entry unchecks itself whenever the list view raises its refresh
				// event.
				itemData.RefreshEvent = value => { itemData.SetToggleFlag(false); };
			}

			itemData.ToggleEvent = delegate (bool isOn) {
				if (isOn)
				{
					if (this.listMode == ListMode.LIST)
					{
						detailWindow.setData(item);
						detailWindow.gameObject.SetActive(true);
					}
					else
					{
						itemSellController.SetData(item);
						itemSellWindow.SetActive(true);
					}
				}
			};
			listItemViewCtrl.AddItemData(toggleIndex, itemData);
			toggleIndex++;

        }

        // The empty message depends on the whole item list, not on how many entries survived the
        // skips, and the object may be absent from the scene.
        if(this._emptyListMessage != null)
        {
            if(itemInfoList.Count > 0)
            {
                this._emptyListMessage.SetActive(false);
            }
            else
            {
                this._emptyListMessage.SetActive(true);
                this._emptyListMessage.GetComponent<Text>().text = "所持しているアイテムがありません";
            }
        }

        listItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Item, 6);
	}

	public void OnClickListMode()
	{
		listMode = ListMode.LIST;
		Refresh();
	}

	public void OnClickSellMode()
	{
		listMode = ListMode.SELECT;
		Refresh();
	}

	public void OnClickSellItem()
	{
		ListSceneManager.Instance.OnClickSound();
		itemSellWindow.SetActive(false);

		// The window is closed first, so a zero count just dismisses it without sending any
		// request.
		if(this.itemSellController.itemCount <= 0)
		{
			return;
		}

		UserItemSellApi.Instance.endAction += SellItemCallback;
		// Type 2 with an empty weapon list sells the chosen count of one item id, both read from
		// the sell window's current state.
		UserItemSellApi.Instance.PostData(2, new List<WeaponInfo>(), itemSellController.item.item_id, itemSellController.itemCount.ToString());
	}
	public void SellItemCallback(bool result)
	{
		UserItemSellApi.Instance.endAction -= SellItemCallback;
		if (result == true)
		{
			Refresh();
		}
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
