/*
 * Fills the deck scene's weapon list with the user's weapons, filtered and sorted by
 * WeaponFilterController, and handles selection. Each item gets a refresh event that marks it
 * assigned if any deck uses it. It also gets a toggle event that fills the detail views, tells
 * DeckSceneManager and shows either the set or eject button. root_user_weapon_id is the weapon
 * already in the slot being edited and select_user_weapon_id is the highlighted one. SetSelectedId
 * sets both and rebuilds the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Entity;

public class WeaponListController : MonoBehaviour {
    
	[SerializeField]
	private WeaponItemView itemPrefab;
	[SerializeField]
	private ToggleGroup toggleGroup;
	[SerializeField]
	private GameObject setButton;
	[SerializeField]
	private GameObject ejectButton;
	[SerializeField]
	private Text weaponCountText;
	[SerializeField]
	private List<WeaponItemView> detailView;
	[SerializeField]
	private WeaponItemView statusView;
	[SerializeField]
	private DeckWeaponView weaponView;
	[SerializeField]
	private ItemViewOnUpdateItem weaponItemViewCtrl;

	public string root_user_weapon_id;
	public string select_user_weapon_id;

	public void OpenFilterDialog(){
		// Refresh is passed as the callback so applying a filter rebuilds the list.
		SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow ("DeckWeapon", Refresh, null);
	}

	public void Refresh()
	{
		// Create List
		weaponCountText.text = ApiCommonDto.userDeckInfo.weapon_list.Count.ToString ();

		statusView.gameObject.SetActive (false);

		List<WeaponEntity.WeaponInfo> weaponList = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter ("DeckWeapon", ApiCommonDto.userDeckInfo.weapon_list, null);
		ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<WeaponFilterController> .Instance.GetToggleStatusType ();

		weaponItemViewCtrl.ClearItemData ();
		int dataListIndex = 0;
		foreach (WeaponEntity.WeaponInfo w in weaponList) {
			// Local copy gives each closure its own weapon for this iteration.
			WeaponEntity.WeaponInfo weapon = w;
			ItemViewOnUpdateItem.ItemData itemData = new ItemViewOnUpdateItem.ItemData ();
			itemData.weaponInfo = weapon;
			itemData.toggleStatusType = toggleStatusType;
			itemData.RefreshEvent = (ItemViewOnUpdateItem.ItemData item) => {
				item.weaponItemView.assigned = false;
				// Assigned is worked out against every deck, replacing the deck type value set by
				// setData.
				foreach (WeaponEntity.WeaponInfo allDeckWearon in weaponView.allDeckWeaponData) {
					if (allDeckWearon.user_weapon_id == weapon.user_weapon_id) {
						item.weaponItemView.assigned = true;
						break;
					}
				}
			};
			itemData.ToggleEvent = (bool isOn) => {
				if (isOn) {
					this.select_user_weapon_id = itemData.weaponInfo.user_weapon_id;
					SetDetailData (weapon.weapon_id, weapon.user_weapon_id);
					SingletonMonoBehaviourFast<DeckSceneManager>.Instance.SelectWeapon (weapon.user_weapon_id, weapon.weapon_id);

					statusView.gameObject.SetActive (true);

					// Eject appears only for the weapon already in the slot being edited; any
					// other weapon, whether used in another deck or free, gets the set button.
					if (itemData.weaponItemView.assigned) {
						if (itemData.weaponItemView._user_weapon_id == this.root_user_weapon_id) {
							ActiveEjectButtonButton ();
						} else {
							ActiveSetButton ();
						}
					} else {
						ActiveSetButton ();
					}
				}
			};
			// After a rebuild, the previous selection is turned back on and its details and
			// buttons restored directly, without waiting for a toggle event.
			if (itemData.weaponInfo.user_weapon_id == this.select_user_weapon_id) {
				itemData.SetToggleFlag (true);
				SetDetailData (weapon.weapon_id, weapon.user_weapon_id);
				SingletonMonoBehaviourFast<DeckSceneManager>.Instance.SelectWeapon (weapon.user_weapon_id, weapon.weapon_id);

				statusView.gameObject.SetActive (true);

				if (weapon.user_weapon_id == this.root_user_weapon_id) {
					ActiveEjectButtonButton ();
				} else {
					ActiveSetButton ();
				}
			}
			weaponItemViewCtrl.AddItemData (dataListIndex, itemData);
			dataListIndex++;
		}

		// Builds the visible list only after all item data is added, sized by the user's
		// max_weapon.
		weaponItemViewCtrl.CreateList (ItemViewOnUpdateItem.Type.Weapon, 5, 1, ApiCommonDto.userDeckInfo.user_info.max_weapon);
	}

	/// <summary>
	/// Finds the weapon by both ids in the full list and gives it to every detail view. Only active
	/// views redraw now, since Refresh returns early when inactive; the rest redraw on OnEnable. No
	/// match leaves the views unchanged.
	/// </summary>
	public void SetDetailData(string weapon_id, string user_weapon_id)
	{
		foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userDeckInfo.weapon_list)
		{
			if (weapon.weapon_id == weapon_id && weapon.user_weapon_id == user_weapon_id)
			{
				foreach (WeaponItemView detail in detailView)
				{
					detail.setData(weapon);
					if (detail.gameObject.activeInHierarchy)
						detail.Refresh();
				}
				break;
			}
		}
	}

	/// <summary>
	/// 編成済みフラグを立てたものと、
	/// </summary>
	/// <param name="weaponUserId"></param>
	public void SetSelectedId(string weaponUserId)
	{
		if (SingletonMonoBehaviourFast<DeckSceneManager>.Instance.IsWeaponInCurrentDeck(weaponUserId))
		// 濃度をDeckSceneManager.currentDeckで行うことにしたので編集中の者で判定する。この変更に伴い更新API直後の削除はAPIを呼ぶので問題なくなるはず
			root_user_weapon_id = weaponUserId;
		else
			root_user_weapon_id = string.Empty;

		// Selection starts on the slot's weapon, so an empty root leaves nothing selected.
		this.select_user_weapon_id = this.root_user_weapon_id;

    	Refresh ();
	}

	private void ActiveSetButton () {
		setButton.SetActive (true);
		ejectButton.SetActive (false);
	}

	private void ActiveEjectButtonButton () {
		setButton.SetActive (false);
		ejectButton.SetActive (true);
	}
}
