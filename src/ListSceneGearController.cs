/*
 * Drives the weapon list screen in three modes: browsing opens a weapon's detail view, sale mode
 * builds a selection to sell, and lock mode selects weapons for a bulk lock request. Refresh is
 * the hub. It pulls the sorted and filtered weapon list, wraps each weapon in item data whose
 * toggle callback acts on the current mode, and rebuilds the scroll list. Mode buttons, the filter
 * dialog, auto-select and the server callbacks after selling or locking all lead back into
 * Refresh. Sales pass through the confirm window first, then a request whose completion handler
 * detaches itself before refreshing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using static Entity.WeaponEntity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ListSceneGearController : MonoBehaviour {
	/// <summary>
	/// In LIST a tap opens the weapon's details, SELECT leaves out decked or locked weapons so they
	/// cannot be sold, and LOCK shows the all-lock button once anything is checked.
	/// </summary>
	public enum ListMode {
		LIST,
		SELECT,
		LOCK,
	}

	[SerializeField]
	private ToggleGroup      toggleGroup;
	[SerializeField]
	private Text             weaponCountText;
	[SerializeField]
	private Toggle           allLockToggle;
	[SerializeField]
	private GameObject       allLockButtonOver;
	[SerializeField]
	private SellWeaponConfirmWindow weaponConfirmWindow;
	[SerializeField]
	private GameObject weaponPage;
	[SerializeField]
	private GameObject weaponInfo;
	[SerializeField]
	private WeaponItemView weaponView;
	[SerializeField]
	private ItemViewOnUpdateItem weaponItemViewCtrl;
    [SerializeField]
    private GameObject _emptyListMessage;

	/// <summary>
	/// Caps how many weapons can be checked in sale or lock mode. Auto-select stops at this count,
	/// and Refresh passes it to CreateList for those modes.
	/// </summary>
	private int SelectableMaxItem = 20;
	private int                      sortingMode;
	private int                      sortingOrder;
	/// <summary>
	/// Set by ListSceneManager.RefreshReserved. RefreshReserved rebuilds only while it is set, and
	/// Refresh clears it, so several reservations still cause a single rebuild.
	/// </summary>
	public bool refreshReserved = false;
	private ListMode listMode;

	public void RefreshReserved()
	{
		if (refreshReserved == true)
		{
			Refresh();
		}
	}

	public void OpenFilterDialog()
	{
		// ソート・フィルタ画面を開く
		WeaponFilterController.Instance.Ctrl.OpenWindow("ListWeapon", Refresh);
	}

	public void RefreshRoot()
	{
		// The static tag is shared with the list view. The first call rebuilds and stamps the tag,
		// and later calls do nothing until other code changes the tag.
		if (ItemViewOnUpdateItem.weaponListTag == "WeaponList_RefreshRoot")
		{
			return;
		}

		Refresh();
		ItemViewOnUpdateItem.weaponListTag = "WeaponList_RefreshRoot";
	}

	public void Refresh()
	{
		refreshReserved = false;
		// The "ListWeapon" key selects the sort and filter settings used by the dialog opened in
		// OpenFilterDialog.
		var filteredWeaponInfos = WeaponFilterController.Instance.GetDataListSortAndFilter("ListWeapon", ApiCommonDto.userListInfo.weapon_list);
		var toggleStatusType = WeaponFilterController.Instance.GetToggleStatusType();

		// Old entries, checked states and the all-lock button are reset so nothing from the
		// previous mode survives the rebuild.
		weaponItemViewCtrl.ClearItemData();
		weaponItemViewCtrl.SetAllToggleFlag(false);
		this.allLockButtonOver.SetActive(false);

		// toggleIndex counts only weapons actually added, so skipped weapons leave no gaps in the
		// indexes.
		int toggleIndex = 0;
		foreach (var weapon in filteredWeaponInfos)
		{
			ItemViewOnUpdateItem.ItemData itemData = new ItemViewOnUpdateItem.ItemData();
			itemData.weaponInfo = weapon;
			itemData.toggleStatusType = toggleStatusType;
			if (this.listMode == ListMode.SELECT)
			{
				// 手持ちアイテムの中から、強化に使用しないものだけを取得
				if (weapon.deck_type_id != 0 || weapon.lock_flag == "1")
				{
					continue;
				}
			}

			// The delegate captures this iteration's weapon and reads listMode when tapped, not
			// when the entry is built.
			itemData.ToggleEvent = delegate(bool isOn) {
				if (this.listMode == ListMode.LIST)
				{
					if (isOn)
					{
						weaponPage.SetActive(false);
						weaponView.setData(weapon);
						weaponInfo.SetActive(true);
						weaponView.Refresh();
					}
				}
				else if (this.listMode == ListMode.LOCK)
				{
					// Shows the all-lock button while at least one weapon is checked. Unchecking
					// the last one hides it again.
					allLockButtonOver.SetActive(weaponItemViewCtrl.GetActiveToggleCount()>= 1);
				}
			};

			weaponItemViewCtrl.AddItemData(toggleIndex, itemData);
			toggleIndex++;
		}

		// Counts entries after filtering and mode skips, so in sale mode decked and locked weapons
		// are not counted.
		this.weaponCountText.text = weaponItemViewCtrl.GetItemNum().ToString();
		// In list mode the selection cap passed to CreateList is zero. Sale and lock modes pass
		// SelectableMaxItem instead.
		int skinMax = 0;
		if (this.listMode == ListMode.SELECT || this.listMode == ListMode.LOCK)
		{
			weaponItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Weapon, 6, SelectableMaxItem, ApiCommonDto.userListInfo.user_info.max_weapon);
		}
		else
		{
			weaponItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Weapon, 6, skinMax, ApiCommonDto.userListInfo.user_info.max_weapon);
		}
	}

	public void OnClickAutoSelect()
	{
		SellWeaponAutoSelectWindow.Instance.OpenWindow(AutoSelectCallback, true);
	}

	public void AutoSelectCallback()
	{
		weaponItemViewCtrl.SetAllToggleFlag(false);
		IOrderedEnumerable<ItemViewOnUpdateItem.ItemData> orderList = null;
		List<ItemViewOnUpdateItem.ItemData> selectableItemList = weaponItemViewCtrl.ItemDataDic.Values.ToList();
		// Prior checks are cleared, then every listed weapon is visited by ascending numeric
		// rarity so the lowest rarities are checked first. int.Parse throws if a rarity string is
		// not numeric.
		orderList = selectableItemList.OrderBy((ItemViewOnUpdateItem.ItemData a) => int.Parse(a.weaponInfo.rarity));
		foreach (ItemViewOnUpdateItem.ItemData itemData in orderList)
		{
			// Stops once SelectableMaxItem weapons are checked. For example, with 30 matches only
			// the 20 lowest-rarity ones are chosen.
			if (weaponItemViewCtrl.GetActiveToggleCount() >= SelectableMaxItem)
			{
				break;
			}
			if (SellWeaponAutoSelectWindow.Instance.CheckAutoSelect(itemData.weaponInfo))
			{
				itemData.SetToggleFlag(true);
			}
		}

		// With nothing matched the player gets a prompt. Otherwise the confirm window opens
		// directly with the auto-selected weapons.
		if (weaponItemViewCtrl.GetActiveToggleCount() == 0)
		{
			CommonLoading.Instance.SystemPopup("確認", "アイテムを選択してください", PopupCallBack, null, true, "OK", "キャンセル");
		}
		else if (weaponItemViewCtrl.GetActiveToggleCount() > 0)
		{
			OnClickConfirmSell();
		}
		else
		{
			CommonLoading.Instance.SystemPopup("確認", "条件に合う強化素材がありません", PopupCallBack, null, true, "OK", "キャンセル");
		}
	}

	public void OnClickListMode(bool isOn)
	{
		if (isOn)
		{
			this.listMode = ListMode.LIST;
			// Clears the all-lock toggle so it does not stay on after returning to list mode.
			allLockToggle.isOn = false;
			Refresh();
		}
	}

	public void OnClickSellMode(bool isOn)
	{
		if (isOn)
		{
			this.listMode = ListMode.SELECT;
			Refresh();
		}
	}

	public void OnClickLockMode(bool isOn)
	{
		if (isOn)
		{
			this.listMode = ListMode.LOCK;
			Refresh();
		}
	}

	public void OnClickConfirmSell()
	{
		if (weaponItemViewCtrl.GetActiveToggleCount() == 0)
		{
			CommonLoading.Instance.SystemPopup("確認", "アイテムを選択してください", PopupCallBack, null, true, "OK", "キャンセル");
			return;
		}

		// The confirm window receives the checked weapons and works out the total price and the
		// rarity warning itself.
		this.weaponConfirmWindow.SetData(weaponItemViewCtrl.GetActiveToggleWeaponInfo());
		this.weaponConfirmWindow.gameObject.SetActive(true);
	}

	public void OnClickSellWeapon()
	{
		ListSceneManager.Instance.OnClickSound();
		// The handler is attached before PostData so the completion is caught. SellItemCallback
		// detaches it, which keeps one subscription per sale. The first argument is 1 here, while
		// the item controller passes 2.
		UserItemSellApi.Instance.endAction += SellItemCallback;
		UserItemSellApi.Instance.PostData(1, weaponItemViewCtrl.GetActiveToggleWeaponInfo());
		this.weaponConfirmWindow.gameObject.SetActive(false);
	}
	public void SellItemCallback(bool result)
	{
		UserItemSellApi.Instance.endAction -= SellItemCallback;
		if (result == true)
		{
			Refresh();
		}
	}

	public void OnClickLockWeapon()
	{
		// Flips lock_flag between "0" and "1" on the shown weapon's info before sending it, and
		// any other value is sent unchanged. The local change stays whether or not the request
		// succeeds.
		if (weaponView.weaponInfo.lock_flag == "0")
		{
			weaponView.weaponInfo.lock_flag = "1";
		}
		else if (weaponView.weaponInfo.lock_flag == "1")
		{
			weaponView.weaponInfo.lock_flag = "0";
		}
		UserWeaponLockApi.Instance.PostData(weaponView.weaponInfo.user_weapon_id, weaponView.weaponInfo.lock_flag);
	}

	public void OnClickLockToggle(bool value)
	{
		if (value == true)
		{
			listMode = ListMode.LOCK;
			// The toggle's image turns fully transparent while lock mode is on and opaque again in
			// list mode.
			allLockToggle.image.color = new Color(1f, 1f, 1f, 0f);
		}
		else
		{
			listMode = ListMode.LIST;
			allLockToggle.image.color = new Color(1f, 1f, 1f, 1f);
		}

		Refresh();
	}

	public void OnClickLockWeaponAll()
	{
		if (weaponItemViewCtrl.GetActiveToggleCount() == 0)
		{
			CommonLoading.Instance.SystemPopup("確認", "アイテムを選択してください", PopupCallBack, null, true, "OK", "キャンセル");
		}
		else
		{
			// Uses the same attach-then-detach pattern as selling. AllLockItemCallback removes
			// itself and refreshes only on success.
			UserWeaponLockAllApi.Instance.endAction += AllLockItemCallback;
			UserWeaponLockAllApi.Instance.PostData(weaponItemViewCtrl.GetActiveToggleWeaponInfo(), "0");
		}
	}
	public void AllLockItemCallback(bool result)
	{
		UserWeaponLockAllApi.Instance.endAction -= AllLockItemCallback;
		if(result == true)
		{
			Refresh();
		}
	}

	void Start()
	{
		listMode = ListMode.LIST;
	}

	/// <summary>
	/// Only plays the system sound when the popup invokes it; no list state changes.
	/// </summary>
	public void PopupCallBack()
	{
		Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}
}
