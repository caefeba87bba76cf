using System.Collections.Generic;
using Entity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 強化素材の自動選択ダイアログ. Holds the auto-select rules for strength materials;
/// CheckAutoSelect tests one weapon against its toggles (like SellWeaponAutoSelectWindow).
/// </summary>
public class StrengthAutoSelect : SingletonMonoBehaviourFast<StrengthAutoSelect>
{
    [SerializeField]
    private GameObject visible;
    private UnityEvent onSubmit;

    [SerializeField]
    private List<GameObject> rarityList = new List<GameObject>();
    [SerializeField]
    private List<GameObject> materialTypeList = new List<GameObject>();

    public bool Visible
    {
        set
        {
            visible.gameObject.SetActive(value);
            Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
        }
    }

    /// <summary>
    /// ウィンドウを開く
    /// </summary>
    public void OpenWindow(UnityAction eventSubmit, bool isAply = true)
    {
        Visible = true;

        if (onSubmit == null)
        {
            onSubmit = new UnityEvent();
        }
        onSubmit.RemoveAllListeners();
        onSubmit.AddListener(eventSubmit);
    }

    // ボタンイベント:決定
    public void OnSubmit()
    {
        Visible = false;
        onSubmit.Invoke();
    }

    // ボタンイベント:閉じる
    public void OnClose()
    {
        Visible = false;
    }

    /// <summary>
    /// A group with no toggle on does not filter; inside a group any matching toggle passes, and
    /// both groups must pass. Rarity toggles are named by their number; material toggles are
    /// "StrengthGear" (type 98) and "SkillStrengthGear" (type 97).
    /// </summary>
    public bool CheckAutoSelect(WeaponEntity.WeaponInfo weaponInfo)
    {
        if (SellWeaponAutoSelectWindow.CheckAllOff(rarityList) == false)
        {
            bool isHit = false;
            foreach (var o in rarityList)
            {
                Toggle toggle = o.GetComponent<Toggle>();
                if (toggle.isOn && int.Parse(toggle.name) == int.Parse(weaponInfo.rarity))
                {
                    isHit = true;
                    break;
                }
            }
            if (isHit == false)
            {
                return false;
            }
        }

        if (SellWeaponAutoSelectWindow.CheckAllOff(materialTypeList) == false)
        {
            bool isHit = false;
            foreach (var o in materialTypeList)
            {
                Toggle toggle = o.GetComponent<Toggle>();
                if (toggle.isOn == false) continue;

                if ((toggle.name == "StrengthGear" && weaponInfo.weapon_type_id == "98") ||
                    (toggle.name == "SkillStrengthGear" && weaponInfo.weapon_type_id == "97"))
                {
                    isHit = true;
                    break;
                }
            }
            if (isHit == false)
            {
                return false;
            }
        }

        return true;
    }
}
