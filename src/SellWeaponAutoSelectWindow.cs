/*
 * Holds the auto-select criteria for selling weapons as toggles and decides, weapon by weapon,
 * whether each one matches. OpenWindow shows the window and registers one callback. OnSubmit hides
 * the window and runs that callback, and the caller then loops over weapons through
 * CheckAutoSelect. Within a toggle group any checked toggle may match, and every group with a
 * checked toggle must match.
 */
using System.Collections.Generic;
using static Entity.WeaponEntity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SellWeaponAutoSelectWindow : SingletonMonoBehaviourFast<SellWeaponAutoSelectWindow> {
    [SerializeField]
    private GameObject visible;
    private UnityEvent onSubmit;

    [SerializeField]
    private GameObject levelOneOnly;
    [SerializeField]
    private GameObject akwakeRankOneOnly;
    [SerializeField]
    private List<GameObject> rarityList = new List<GameObject>();
    [SerializeField]
    private List<GameObject> materialTypeList = new List<GameObject>();
    [SerializeField]
    private List<GameObject> skillList = new List<GameObject>();

	/// <summary>
	/// Any show or hide also plays the system sound.
	/// </summary>
	public bool Visible {
		set {
			visible.gameObject.SetActive (value);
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

        // Earlier listeners are dropped so only the latest caller is notified on submit.
        onSubmit.RemoveAllListeners();
        onSubmit.AddListener(eventSubmit);
    }

    // ボタンイベント:ウィンドウを閉じる
    public void OnSubmit()
	{
		// OpenWindow must have run first, because onSubmit is only created there.
		Visible = false;
		onSubmit.Invoke ();
	}

	public bool CheckAutoSelect(WeaponInfo weaponInfo)
	{
		if (CheckAllOff(rarityList) == false)
		{
			bool isHit = false;
			foreach (var o in rarityList)
			{
				Toggle toggle = o.GetComponent<Toggle>();
				if (toggle.isOn == false) continue;

				// Rarity toggles are matched by their GameObject name parsed as an integer. For
				// example, a checked toggle named "3" matches rarity "3", and a non-numeric name
				// throws.
				if (int.Parse(toggle.name) == int.Parse(weaponInfo.rarity))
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

		if (CheckAllOff(materialTypeList) == false)
		{
			bool isHit = false;
			foreach (var o in materialTypeList)
			{
				Toggle toggle = o.GetComponent<Toggle>();
				if (toggle.isOn == false) continue;

				// Material toggles map by name to the weapon_type_id codes 98, 97, 99 and 100.
				if (toggle.name == "StrengthGear" && weaponInfo.weapon_type_id == "98")
				{
					isHit = true;
					break;
				}

				if (toggle.name == "SkillStrengthGear" && weaponInfo.weapon_type_id == "97")
				{
					isHit = true;
					break;
				}

				if (toggle.name == "UnitAwakeGear" && weaponInfo.weapon_type_id == "99")
				{
					isHit = true;
					break;
				}

				if (toggle.name== "GearAwakeGear" && weaponInfo.weapon_type_id == "100")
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
		else
		{
			// 未選択のときも強化専用以外
			if (StrengthSceneManager.IsWeaponTypeGearStrength(weaponInfo))
			{
				return false;
			}
		}

		if (CheckAllOff(skillList) == false)
		{
			bool isHit = false;
			foreach (var o in skillList)
			{
				Toggle toggle = o.GetComponent<Toggle>();
				if (toggle.isOn == false) continue;

				// Skill_on matches weapons with a nonzero main or sub deck type, and Skill_off
				// matches weapons where both are zero. Checking both toggles lets every weapon
				// through this group.
				if (toggle.name == "Skill_on")
				{
					if (weaponInfo.main_deck_type_id != 0 || weaponInfo.sub_deck_type_id != 0)
					{
						isHit = true;
						break;
					}
				}
				if (toggle.name == "Skill_off")
				{
					if (weaponInfo.main_deck_type_id == 0 && weaponInfo.sub_deck_type_id == 0)
					{
						isHit = true;
						break;
					}
				}
			}
			if (isHit == false)
			{
				return false;
			}
		}

		// The two single toggles apply on top of the groups: level must be exactly 1, and
		// awake_rank must be 0.
		if (levelOneOnly.GetComponent<Toggle>().isOn && int.Parse(weaponInfo.lv) != 1)
		{
			return false;
		}

		if (akwakeRankOneOnly.GetComponent<Toggle>().isOn && int.Parse(weaponInfo.awake_rank) != 0)
		{
			return false;
		}

		return true;
	}

	// 単数または複数選択していたらfalse
	public static bool CheckAllOff(List<GameObject> objList)
	{
		// Also returns true for an empty list, so an empty group never filters anything.
		foreach (var o in objList)
		{
			if (o.GetComponent<Toggle>().isOn == true)
			{
				return false;
			}
		}

		return true;
	}

	private void CallbackError()
    {
        Manager.CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);
	}
}
