/*
 * Fills the weapon collection grid from the weapon list after the weapon filter is applied, in the
 * same way as the character grid. A refresh callback greys out weapons whose display_flag is "0",
 * using the scene manager's material. A toggle callback loads the chosen weapon into the detail
 * view, shows it and hides the grid. OpenFilterDialog opens the weapon filter window with Refresh
 * as its callback. RefreshOnce skips the rebuild once the list controller's IsCreate is true.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static ItemViewOnUpdateItem;

public class CollectionSceneWeaponController : MonoBehaviour {

    [SerializeField]
    ToggleGroup toggleGroup;

    [SerializeField]
    GameObject weaponPage;
    [SerializeField]
    GameObject weaponInfo;
    [SerializeField]
    WeaponItemView weaponView;

    [SerializeField]
    ItemViewOnUpdateItem weaponItemViewCtrl;

    public void OpenFilterDialog() {
        SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow("CollectionWeapon", Refresh);
    }

    //最初の一回だけ処理する
    public void RefreshOnce()
    {
        // Tab switches can call this repeatedly without rebuilding an existing list.
        if (this.weaponItemViewCtrl.IsCreate == true)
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
        // The weapon filter controller keeps its own state under "CollectionWeapon", apart from
        // the unit filters.
        List<Entity.WeaponEntity.WeaponInfo> weaponList =
            SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter(
                "CollectionWeapon",
                Entity.ApiCommonDto.userCollectionInfo.weapon_list
            );

        ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetToggleStatusType();

        this.weaponItemViewCtrl.ClearItemData();
        int index = 0;
        foreach (Entity.WeaponEntity.WeaponInfo weapon in weaponList)
        {
            var itemData = new ItemViewOnUpdateItem.ItemData();

            itemData.weaponInfo = weapon;
            itemData.toggleStatusType = toggleStatusType;
            // weaponItemView is read when the callback runs, so the material change lands on
            // whatever view is attached to this data at that time.
            itemData.RefreshEvent = new UnityEngine.Events.UnityAction<ItemViewOnUpdateItem.ItemData>((ItemViewOnUpdateItem.ItemData item) => {
                // The string "0" marks a weapon not yet obtained. It gets the grey material; every
                // other value gets the default.
                if (weapon.display_flag == "0") {
                    itemData.weaponItemView.SetIconMaterial(SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.NotAcquiredItemMat);
                } else {
                    itemData.weaponItemView.SetDefaultMaterial();
                }
            });

            // Only switching a cell on acts. The detail view gets its data before it is shown and
            // refreshed.
            itemData.ToggleEvent = new UnityEngine.Events.UnityAction<bool>((bool isOn) => {
                if (isOn == true)
                {
                    weaponView.setData(weapon);
                    weaponInfo.SetActive(true);
                    weaponPage.SetActive(false);
                    weaponView.Refresh();
                    // These two lines only log the chosen weapon's attribute and type names.
                    Debug.Log("武器属性:" + weapon.attribute_name);
                    Debug.Log("武器:" + weapon.weapon_type_name);
                }
            });

            this.weaponItemViewCtrl.AddItemData(index, itemData);

            index++;
        }

        // The grid is built after all weapons have been added.
        this.weaponItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 0, string.Empty);
    }
}
