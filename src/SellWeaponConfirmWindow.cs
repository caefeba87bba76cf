/*
 * Shows the weapons chosen for sale as half-size icons, along with the total gold they fetch and a
 * warning when any has rarity above 4. SetData stores the list and rebuilds, and ListClear first
 * destroys the icons from the previous build.
 */
using System.Collections.Generic;
using static Entity.WeaponEntity;
using UnityEngine;
using UnityEngine.UI;

public class SellWeaponConfirmWindow : MonoBehaviour {
    [SerializeField]
    private GameObject item;
    [SerializeField]
    private GameObject itemRoot;
    [SerializeField]
    private List<WeaponInfo> child;
    [SerializeField]
    private List<GameObject> childObjects;
    [SerializeField]
    private Text rarityWarningText;
    [SerializeField]
    private Text totalSellPriceText;

    public void Refresh()
    {
        ListClear();

        var high = false;
        int value = 0;
        foreach (var data in child)
        {
            GameObject view = Instantiate(item) as GameObject;
            // Passing false keeps the prefab's local layout instead of its world position.
            view.transform.SetParent(itemRoot.transform, false);
            view.transform.localScale = new Vector3(0.5f, 0.5f, 1);

            CommonIconView iconView = view.GetComponent<CommonIconView>();
            iconView.SetWeaponIcon(data.weapon_id, data.rarity, data.attribute_id, data.awake_rank, true);

            childObjects.Add(iconView.gameObject);

            // Weapons with empty gold add nothing. For example, gold "100" and "250" give 獲得G：350.
            if (!string.IsNullOrEmpty(data.gold))
            {
                value += int.Parse(data.gold);
            }

            if (int.Parse(data.rarity) > 4)
            {
                high = true;
            }
        }

        totalSellPriceText.text = "獲得G：{0}".Replace("{0}", value.ToString());
        this.rarityWarningText.gameObject.SetActive(high);
    }

    public void SetData(List<WeaponInfo> _weapons)
    {
        // The caller's list reference is stored, and Refresh reads it as it stands.
        child = _weapons;
        Refresh();
    }

    private void OnEnable()
    {
    }

    public void ListClear()
    {
        foreach (var c in childObjects)
        {
            Destroy(c);
        }
        childObjects.Clear();
    }
}
