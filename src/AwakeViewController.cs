/*
 * Fills the awakening page for the selected unit or weapon and decides whether its awaken button
 * can be pressed. Each Open method clears the material list, then asks an API singleton for the
 * awakening info, with a callback set as its endAction; the callback reads the reply from
 * ApiCommonDto. For every required material, the callback creates an item view under itemRoot,
 * counts the matching weapons the player owns and compares that with the required count. CheckGold
 * then compares the gold cost, and the button is interactable only when every material count and
 * the gold suffice.
 */
using Entity;
using Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AwakeViewController : MonoBehaviour
{
    [SerializeField]
    private GameObject itemRoot;

    [SerializeField]
    private StrengthMaterialItemView itemPrefab;

    [SerializeField]
    private Text goldText;

    [SerializeField]
    private Text currentMaxLevel;

    [SerializeField]
    private Text newMaxLevel;

    [SerializeField]
    private UnitItemView unitStatusView;

    [SerializeField]
    private WeaponItemView weaponStatusView;

    [SerializeField]
    private GameObject listPage;
    [SerializeField]
    private Button awakeButton;

    private int next_max_level;

    private int need_gold;

    public WeaponEntity.WeaponInfo weaponInfo;

    public UserStrengthDto.UserUnitAwakeInfo unitAwakeInfo;

    public UserStrengthDto.UserWeaponAwakeInfo weaponAwakeInfo;

    public List<UserStrengthDto.MaterialList> materialList;

    public List<StrengthMaterialItemView> child = new List<StrengthMaterialItemView>();

    private void Start()
    {
    }

    /// <summary>
    /// Destroys the views created by the callbacks and empties the tracking list, so a reopened
    /// page starts with no items.
    /// </summary>
    public void ListClear()
    {
        foreach (StrengthMaterialItemView item in child)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        child.Clear();
    }

    public void OpenUnitAwakePage()
    {
        ListClear();
        List<UnitEntity.UnitInfo> unit_list = ApiCommonDto.userStrengthInfo.unit_list;
        UnitEntity.UnitInfo unitInfo = null;
        // Finds the player's copy of the selected unit by id. When none matches, the method
        // returns with the list cleared and the page left as it was.
        foreach (UnitEntity.UnitInfo item in unit_list)
        {
            if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.unit_info.unit_id == item.unit_id)
            {
                unitInfo = item;
                break;
            }
        }
        if (unitInfo == null) { return; }
        unitStatusView.gameObject.SetActive(true);
        unitStatusView.setUnitData(unitInfo);

        // The reply arrives later in GetUnitAwakeInfoCallback, which shows this page on success.
        GetUnitAwakeInfo(unitInfo.unit_id);
        weaponStatusView.gameObject.SetActive(false);

    }

    public void OpenWeaponAwakePage()
    {
        ListClear();
        // Unlike the unit page, the weapon page is shown before the reply arrives.
        gameObject.SetActive(true);
        GetWeaponAwakeInfo(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.weapon_id);
        weaponStatusView.gameObject.SetActive(true);
        unitStatusView.gameObject.SetActive(false);
        weaponStatusView.setData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info);
    }

    public void GetUnitAwakeInfo(string unit_id)
    {
        // endAction is assigned before PostData so the callback is in place when the request ends.
        SingletonMonoBehaviourFast<UserUnitAwakeInfoApi>.Instance.endAction = new System.Action<bool>(GetUnitAwakeInfoCallback);
        SingletonMonoBehaviourFast<UserUnitAwakeInfoApi>.Instance.PostData(unit_id);
        Debug.Log("GetAwakeInfo");
    }

    public void GetUnitAwakeInfoCallback(bool b)
    {
        // On failure, the list page is shown again and this page is hidden.
        if (b)
        {
            materialList = ApiCommonDto.unitAwakeInfo.unit_awake_info.material_list;
            unitAwakeInfo = ApiCommonDto.unitAwakeInfo;
            goldText.text = unitAwakeInfo.unit_awake_info.gold;
            // Clears again so items from an earlier reply are not duplicated.
            ListClear();
            bool r_status = true;
            // int.Parse throws on an empty or non-numeric max_lv from the response.
            next_max_level = int.Parse(ApiCommonDto.unitAwakeInfo.unit_awake_info.max_lv);
            // An empty gold cost counts as 0.
            need_gold = string.IsNullOrEmpty(ApiCommonDto.unitAwakeInfo.unit_awake_info.gold) ? 0 : int.Parse(ApiCommonDto.unitAwakeInfo.unit_awake_info.gold);
            foreach (UserStrengthDto.MaterialList material in ApiCommonDto.unitAwakeInfo.unit_awake_info.material_list)
            {
                int my_count = 0;
                // Counts only owned weapons with the material's id that are not locked (lock_flag
                // "1") and not in a deck (deck_type_id other than 0). For example, if two are
                // needed and three matching weapons are owned but one is locked, the count is 2,
                // which is enough.
                foreach (WeaponEntity.WeaponInfo userList in ApiCommonDto.userStrengthInfo.weapon_list)
                {
                    if (userList.weapon_id == material.weapon_id)
                    {
                        if (userList.lock_flag == "1" || userList.deck_type_id != 0)
                        {
                            continue;
                        }
                        my_count++;
                    }
                }
                GameObject obj = Instantiate(itemPrefab.gameObject);
                obj.transform.SetParent(itemRoot.transform, false);
                obj.transform.localScale = new Vector3(1f, 1f, 1f);
                StrengthMaterialItemView data = obj.GetComponent<StrengthMaterialItemView>();
                data.SetData(material);
                child.Add(data);
                int res = 0;
                // An empty item_count means none are needed, so that material cannot block the
                // button.
                if (!string.IsNullOrEmpty(material.item_count))
                {
                    res = int.Parse(material.item_count);
                }
                if (my_count < res)
                {
                    r_status = false;
                }
            }
            // Both level labels are optional and are skipped when not assigned.
            if (currentMaxLevel != null)
            {
                currentMaxLevel.text = SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.UnitController.NowSelectUnit.max_lv;
            }
            if (newMaxLevel != null)
            {
                newMaxLevel.text = ApiCommonDto.unitAwakeInfo.unit_awake_info.max_lv;
            }
            if (!CheckGold(unitAwakeInfo.unit_awake_info.gold))
            {
                r_status = false;
            }
            awakeButton.interactable = r_status;
            gameObject.SetActive(true);
        }
        else
        {
            listPage.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void GetWeaponAwakeInfo(string weapon_id)
    {
        SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>.Instance.endAction = new System.Action<bool>(GetWeaponAwakeInfoCallback);
        SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>.Instance.PostData(weapon_id);
    }

    /// <summary>
    /// The success flag b is not checked here. Unlike the unit callback, every owned weapon with a
    /// matching id is counted, including locked ones and those in a deck. OpenWeaponAwakePage has
    /// already cleared the list.
    /// </summary>
    public void GetWeaponAwakeInfoCallback(bool b)
    {
        weaponAwakeInfo = ApiCommonDto.weaponAwakeInfo;
        goldText.text = weaponAwakeInfo.weapon_awake_info.gold;
        bool r_status = true;
        foreach (UserStrengthDto.MaterialList material in ApiCommonDto.weaponAwakeInfo.weapon_awake_info.material_list)
        {
            int my_count = 0;
            foreach (WeaponEntity.WeaponInfo userList in ApiCommonDto.userStrengthInfo.weapon_list)
            {
                if (userList.weapon_id == material.weapon_id)
                {
                    my_count++;
                }
            }
            GameObject obj = Instantiate(itemPrefab.gameObject);
            obj.transform.SetParent(itemRoot.transform, false);
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            StrengthMaterialItemView data = obj.GetComponent<StrengthMaterialItemView>();
            data.SetData(material);
            child.Add(data);
            int res = 0;
            if (!string.IsNullOrEmpty(material.item_count))
            {
                res = int.Parse(material.item_count);
            }
            if (my_count < res)
            {
                r_status = false;
            }
        }
        if (!CheckGold(weaponAwakeInfo.weapon_awake_info.gold))
        {
            r_status = false;
        }
        awakeButton.interactable = r_status;
    }

    /// <summary>
    /// Colours the cost red when the player's gold is below it (an empty cost needs none) and
    /// tells whether the gold is enough.
    /// </summary>
    private bool CheckGold(string gold)
    {
        int resGold = 0;
        if (!string.IsNullOrEmpty(gold))
        {
            resGold = int.Parse(gold);
        }
        // Example: a cost of "500" with the player holding "300" colours the cost red and returns
        // false. The player's gold is parsed without an empty check, so an empty value throws.
        if (int.Parse(ApiCommonDto.userStrengthInfo.user_info.gold) < resGold)
        {
            goldText.color = new Color(1f, 0f, 0f);
            return false;
        }
        goldText.color = new Color(1f, 1f, 1f);
        return true;
    }

    public void StrengthUnit()
    {
    }

    public void StrengthUnitCallback(bool b)
    {
    }

    public void StrengthWeapon()
    {
    }

    public void StrengthWeaponCallback(bool b)
    {
    }

    public void AwakeUnit()
    {
    }

    public void AwakeUnitCallback(bool b)
    {
    }

    public void AwakeWeapon()
    {
    }

    public void AwakeWeaponCallback(bool b)
    {
    }

    private void Update()
    {
    }
}
