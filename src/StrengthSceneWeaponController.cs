/*
 * Drives the weapon strengthening and awakening screens. Four pages are switched by hand, and one
 * shared list, weaponItemView, is cleared and rebuilt by Refresh, Refresh_Material, RefreshAwake
 * and RefreshAwakeMaterial in turn. The weapon being worked on is stored in
 * StrengthSceneManager.weapon_info when the player toggles a list entry, and later steps read it
 * from there. RefreshWeaponView previews the level that the selected materials would reach and
 * sets levelUpType. After the server replies, StrengthWeaponCallback reads levelUpType to choose
 * an effect or a failure popup. Start must run before any request is sent, because it attaches the
 * reply handlers to the API singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using Entity;
using System.Linq;
using Manager;
using Spine;
using Spine.Unity;

public class StrengthSceneWeaponController : MonoBehaviour
{
	/// <summary>
	/// RefreshWeaponView picks one of these before the level-up request is sent.
	/// StrengthWeaponCallback reads it after the reply, and it can change SkillLvUpSucsess into
	/// SkillLvUpFailed.
	/// </summary>
	public enum LevelUpType
	{
		LevelUp,
		ExpUp,
		SkillLvUpSucsess,
		SkillLvUpFailed,
	}

	[SerializeField] private GameObject weaponDetail;

	[SerializeField] private GameObject weaponSelectPage;
	[SerializeField] private GameObject materialSelectPage;
	[SerializeField] private GameObject awakeSelectPage;
	[SerializeField] private GameObject awakeMaterialSelectPage;

	[SerializeField] private WeaponItemView weaponSelectView;
	[SerializeField] private WeaponItemView materialView;
	[SerializeField] private WeaponItemView awakeView;
	[SerializeField] private WeaponItemView awakeMaterialView;

	[SerializeField] private ToggleGroup toggleGroup;

	[SerializeField] private AwakeWindowController awakeController;

	[SerializeField] private GainDialogController gainConfirmWindow;
	[SerializeField] private ItemViewOnUpdateItem weaponItemView;

	[SerializeField] private Button AwakeExecButton;
	[SerializeField] private SkeletonGraphic awakeSkeleton1;
	[SerializeField] private SkeletonGraphic awakeSkeleton2;
	[SerializeField] private SkeletonGraphic strengthSkeleton;

	[SerializeField] private GameObject awakeWeaponImage;
	[SerializeField] private AwakeEffectController awakeEffectController;

	[SerializeField] private GameObject _emptyListMessage;

	public Entity.WeaponEntity.WeaponInfo strengthTargetWeaponInfo;
	public string strengthTargetSkillLv;

	private LevelUpType levelUpType;
	/// <summary>
	/// Each material weapon adds material_exp + (lv - 1) * 3. For example, a material with
	/// material_exp 10 at lv 5 adds 10 + 12 = 22.
	/// </summary>
	private const int CHILD_WEAPON_FACTER = 3;
	private const string AwakeAnimation1 = "gradeup1";
	private const string AwakeAnimation2 = "gradeup2";
	private const string StrengthAnimation = "animation";

	/// <summary>
	/// Written only by SetAutoSelectType in this class.
	/// </summary>
	private int autoSelectType =  0;

	private int totalAddExp;
	public int TotalAddExp
	{
		get { return totalAddExp; }
	}

	public string selectedWeaponId = "";
	public string selectedWeaponUserId = "";

	public List<WeaponEntity.WeaponInfo> weapon_list;

	/// <summary>
	/// AwakeWeapon sets this just after sending the awake request, and AwakeWeaponCallback passes
	/// it to the awake effect.
	/// </summary>
	private string newAwakeLevelMax = "0";
	public List<WeaponItemView> wchild = new List<WeaponItemView>();

	// Use this for initialization
	void Start()
	{
		// The level-up and awake-info replies replace any earlier handler, while the awake reply
		// handler is added to the existing ones.
		SingletonMonoBehaviourFast<UserWeaponLvupApi>.Instance.endAction = StrengthWeaponCallback;
		SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>.Instance.endAction = GetWeaponAwakeInfoCallback;
		SingletonMonoBehaviourFast<UserWeaponAwakeApi>.Instance.endAction += AwakeWeaponCallback;  
	}

	/// <summary>
	/// Showing the view always resets it to the weapon selection page. Hiding it leaves the page
	/// objects in their current state.
	/// </summary>
	public void OpenView(bool value)
	{
		this.gameObject.SetActive(value);
		if (value)
		{
			weaponSelectPage.SetActive(true);
			materialSelectPage.SetActive(false);
			awakeSelectPage.SetActive(false);
			awakeMaterialSelectPage.SetActive(false);
		}
	}
	
	public void OpenStrengthPage()
	{
		weaponSelectPage.SetActive(true);
		materialSelectPage.SetActive(false);
		awakeSelectPage.SetActive(false);
		awakeMaterialSelectPage.SetActive(false);
	}

	public void OpenLimitPage()
	{
		weaponSelectPage.SetActive(false);
		materialSelectPage.SetActive(false);
		awakeSelectPage.SetActive(true);
		awakeMaterialSelectPage.SetActive(false);
	}

	public void OpenFilterDialog()
	{
		// Opens the filter window under the "Strength_Weapon" key, and Refresh runs as its
		// callback to rebuild the list with the chosen filter.
		SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow("Strength_Weapon", Refresh, StrengthSceneManager.StrengthDefaultFilterData());
	}

	public void RefreshRoot()
	{
		Refresh();
	}

	/// <summary>
	/// Lists only the weapons that CanWeaponLevelUp accepts, so order counts kept entries only. The
	/// toggle handler ignores isOn: turning an entry on or off both make it the target in
	/// StrengthSceneManager and show its details.
	/// </summary>
	public void Refresh()
	{
		var list = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter("Strength_Weapon", ApiCommonDto.userStrengthInfo.weapon_list, StrengthSceneManager.StrengthDefaultFilterData());
		var status = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetToggleStatusType();

		weaponItemView.ClearItemData();
		int order = 0;
		foreach (var weapon in list)
		{
			if (StrengthSceneManager.CanWeaponLevelUp(weapon))
			{
				ItemViewOnUpdateItem.ItemData data = new ItemViewOnUpdateItem.ItemData();
				data.weaponInfo = weapon;
				data.toggleStatusType = status;
				data.ToggleEvent = (isOn) =>
				{
					SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info = weapon;
					weaponSelectView.gameObject.SetActive(true);
					weaponSelectView.setData(weapon);
					weaponSelectView.Refresh();
				};
				weaponItemView.AddItemData(order, data);
				order++;
			}
		}

		weaponItemView.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 1, ApiCommonDto.userStrengthInfo.user_info.max_weapon);
		// The detail panel stays hidden after a rebuild until an entry is toggled.
		weaponSelectView.gameObject.SetActive(false);
	}

	/// <summary>
	/// Builds the strengthening preview. It first looks up the target's current entry in
	/// weapon_list by user_weapon_id. If the target is not found, the method returns early and
	/// levelUpType keeps its previous value.
	/// </summary>
	private void RefreshWeaponView()
	{
		// リロード後の的となるweaponInfoの更新
		strengthTargetWeaponInfo = null;
		foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
		{
			if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id == weapon.user_weapon_id)
			{
				strengthTargetWeaponInfo = weapon;
				break;
			}
		}
		if (strengthTargetWeaponInfo == null) return;

		// Remembered so that StrengthWeaponCallback can tell whether the skill level changed after
		// the request.
		strengthTargetSkillLv = strengthTargetWeaponInfo.skill_lv;

		materialView.setData(strengthTargetWeaponInfo);

		totalAddExp = 0;
		// Adds up the material weapons' experience through the getter, which rereads the active
		// toggles on each access.
		foreach (WeaponEntity.WeaponInfo weapon in SelectWeaponMaterialList)
		{
			totalAddExp += (int.Parse(weapon.material_exp) + ((int.Parse(weapon.lv) - 1) * CHILD_WEAPON_FACTER));
		}

		var levelList = ApiCommonDto.weaponLvupInfo.lv_list;
		var ttExp = int.Parse(strengthTargetWeaponInfo.exp) + totalAddExp;
		var baseExp = 0;
		var tmpLevelList = new UserStrengthDto.LevelList();
		var addExp = int.Parse(strengthTargetWeaponInfo.exp) + totalAddExp;
		var befExp = 0;
		// Walks the level table in list order, starting at the target's level, and treats the
		// target's exp as progress within that level. Example: lv 3 with exp 50 plus 100 from
		// materials gives ttExp 150. Level 3 (next_exp 80) brings baseExp to 80, which does not
		// exceed 150. Level 4 (next_exp 100) brings baseExp to 180, so the walk stops at level 4
		// with addExp 150 - 80 = 70. If it never stops, tmpLevelList stays the new empty LevelList
		// and addExp is the full sum.
		foreach (UserStrengthDto.LevelList l in levelList)
		{
			// Lv上昇するために必要な経験値
			var needExp = int.Parse(l.next_exp);
			// Lv
			var Lv = int.Parse(l.lv);

			// weaponInfoのLvより低いLvは無視
			if (Lv < int.Parse(strengthTargetWeaponInfo.lv)) continue;

			// befExp keeps the total needed to reach the current row, so the remainder inside that
			// level can be worked out.
			befExp = baseExp;
			// このLVに必要な経験値を加算
			baseExp += needExp;

			// Reaching max_lv also stops the walk, so the preview never goes beyond the cap even
			// when there is surplus experience.
			if (ttExp < baseExp || Lv >= int.Parse(strengthTargetWeaponInfo.max_lv))
			{
				addExp -= befExp;
				tmpLevelList = l;
				break;
			}
		}

		// This only holds the preview values: level, exp within that level, that level's next_exp,
		// and its atk and hp.
		WeaponEntity.WeaponInfo GainWeaponinfo = new WeaponEntity.WeaponInfo();
		GainWeaponinfo.exp = addExp.ToString();
		GainWeaponinfo.lv = tmpLevelList.lv;
		GainWeaponinfo.max_exp = tmpLevelList.next_exp;
		// レベルによって能力値が変化するため、レベル表の値で更新を掛ける
		GainWeaponinfo.atk = tmpLevelList.atk;
		GainWeaponinfo.hp = tmpLevelList.hp;
		materialView.SetuUnitInfoAdd(GainWeaponinfo);

		materialView.Refresh();

		// ConfirmWindow用の判定
		if (int.Parse(strengthTargetWeaponInfo.lv) == int.Parse(strengthTargetWeaponInfo.max_lv))
		{
			// A target already at max_lv is first marked as a skill level success.
			// StrengthWeaponCallback decides success or failure once the reply has arrived.
			levelUpType = LevelUpType.SkillLvUpSucsess;
		}
		else if (int.Parse(strengthTargetWeaponInfo.lv) < int.Parse(GainWeaponinfo.lv))
		{
			levelUpType = LevelUpType.LevelUp;
		}
		else
		{
			levelUpType = LevelUpType.ExpUp;
		}
	}

	/// <summary>
	/// Each access rereads the active toggles of the shared list, so the result depends on which
	/// page last filled it.
	/// </summary>
	public List<WeaponEntity.WeaponInfo> SelectWeaponMaterialList   // 選択中の武器強化画面用武器リスト
	{
		get { return weaponItemView.GetActiveToggleWeaponInfo(); }
	}

	public void OpenMaterialPage()
	{
		// Only sends the level-up info request for the current target. This method does not switch
		// pages.
		SingletonMonoBehaviourFast<UserWeaponLvupInfoApi>.Instance.PostData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id);
	}


	public void OpenFilterDialog_Material()
	{
		SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow("Strength_WeapoMat", Refresh_Material, null);
	}

	/// <summary>
	/// Shows the material page and lists the material candidates for the current target. Entries
	/// are skipped when deck_type_id is not 0, when lock_flag is "1", when the weapon is the target
	/// itself, or when its weapon_type_id is "99". Every toggle, on or off, recomputes the preview.
	/// </summary>
	public void Refresh_Material()
	{

		weaponSelectPage.SetActive(false);
		materialSelectPage.SetActive(true);

		materialView.gameObject.SetActive(true);

		materialView.setData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info);

		materialView.Refresh();

		var list = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter("Strength_WeapoMat", ApiCommonDto.userStrengthInfo.weapon_list, null);
		var status = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetToggleStatusType();

		weaponItemView.ClearItemData();
		int order = 0;
		foreach (var weapon in list)
		{
			if (weapon.deck_type_id != 0) continue;

			if (weapon.lock_flag == "1") continue;

			// 選択中のweapon_idは素材として使用できないためskip
			if (weapon.user_weapon_id == SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id) continue;

			// These level values are compared as strings here, unlike the parsed comparisons in
			// RefreshWeaponView.
			if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.lv == SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.max_lv)
			{
				if (!StrengthSceneManager.CanWeapinSkillLevelUp(weapon)) continue;
			}

			if (weapon.weapon_type_id == "99" || weapon.weapon_type_id == "99")
			{// 種別が親子武器は素材に設定できない
				continue;
			}

			ItemViewOnUpdateItem.ItemData data = new ItemViewOnUpdateItem.ItemData();
			data.weaponInfo = weapon;
			data.toggleStatusType = status;
			// Only entries whose lock_flag is exactly "0" get a handler. Entries with any other
			// value except "1" are listed but do not update the preview.
			if (weapon.lock_flag == "0")
			{
				data.ToggleEvent = (isOn) =>
				{
					RefreshWeaponView();
				};
			}

			weaponItemView.AddItemData(order, data);
			order++;
		}

		// The 20 passed here matches the count that AutoSelectWeapon uses as its cap on active
		// toggles.
		weaponItemView.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 20, ApiCommonDto.userStrengthInfo.user_info.max_weapon);

		// Runs once with no selection so that the target panel shows its current values.
		RefreshWeaponView();
	}

	public void OpenFilterDialog_Awake()
	{
		SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow("Strength_WeaponAwake", RefreshAwake, null);
	}

	/// <summary>
	/// Lists weapons that can be awakened. Entries are skipped when weapon_type_id is "99" or "97",
	/// or when awake_rank equals max_awake_rank (a string comparison).
	/// </summary>
	public void RefreshAwake()
	{
		var list = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter("Strength_WeaponAwake", ApiCommonDto.userStrengthInfo.weapon_list, null);
		var status = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetToggleStatusType();

		weaponItemView.ClearItemData();
		int order = 0;
		foreach (var weapon in list)
		{

			if (weapon.weapon_type_id == "99"
				|| weapon.weapon_type_id == "97")
			{// 限界突破不可の武器
				continue;
			}

			if (weapon.awake_rank == weapon.max_awake_rank)
			{// 最大値到達の武器は除外
				continue;
			}

			ItemViewOnUpdateItem.ItemData data = new ItemViewOnUpdateItem.ItemData();
			data.weaponInfo = weapon;
			data.toggleStatusType = status;
			// Stores both ids for later steps. OpenAwakePage, AwakeWeapon and AwakeWeaponCallback
			// use selectedWeaponUserId or selectedWeaponId, and RefreshAwakeMaterial filters by
			// them.
			data.ToggleEvent = (isOn) =>
			{
				selectedWeaponId = weapon.weapon_id;
				selectedWeaponUserId = weapon.user_weapon_id;
				SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info = weapon;
				awakeView.gameObject.SetActive(true);
				awakeView.setData(weapon);
				awakeView.Refresh();
			};
			weaponItemView.AddItemData(order, data);
			order++;
		}

		weaponItemView.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 1, ApiCommonDto.userStrengthInfo.user_info.max_weapon);

		awakeView.gameObject.SetActive(false);
	}

	public void OpenAwakeMaterialPage()
	{
		SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>.Instance.PostData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id);
	}

	public void OpenFilterDialog_AwakeMaterial()
	{
		SingletonMonoBehaviourFast<WeaponFilterController>.Instance.Ctrl.OpenWindow("Strength_WeaponAwakeMat", RefreshAwakeMaterial, null);
	}

	/// <summary>
	/// Fills the awake material page. The list is sorted ascending by awake_rank, then rarity, lv
	/// and skill_lv, and each key is parsed as an int, so a value that is not a number throws. An
	/// entry is kept only if it has the selected weapon_id, or if it has weapon_type_id "100" and
	/// the same rarity as the current weapon. The selected instance, entries with a non-zero
	/// deck_type_id and locked entries are left out.
	/// </summary>
	public void RefreshAwakeMaterial()
	{
		awakeSelectPage.SetActive(false);
		awakeMaterialSelectPage.SetActive(true);

		var list = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetDataListSortAndFilter("Strength_WeaponAwakeMat", ApiCommonDto.userStrengthInfo.weapon_list, null);

		var sortedList = list.OrderBy((a) => int.Parse(a.awake_rank)).ThenBy((a) => int.Parse(a.rarity)).ThenBy((a) => int.Parse(a.lv)).ThenBy((a) => int.Parse(a.skill_lv));

		var status = SingletonMonoBehaviourFast<WeaponFilterController>.Instance.GetToggleStatusType();

		weaponItemView.ClearItemData();
		int order = 0;
		foreach (var weapon in sortedList)
		{
			if (weapon.user_weapon_id == selectedWeaponUserId) continue;

			if (weapon.deck_type_id != 0) continue;

			if (weapon.lock_flag == "1") continue;

			if (weapon.weapon_id != selectedWeaponId)
			{
				if (!(weapon.weapon_type_id == "100" && weapon.rarity == SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.rarity))
				{
					continue;
				}
			}

			ItemViewOnUpdateItem.ItemData data = new ItemViewOnUpdateItem.ItemData();
			data.weaponInfo = weapon;
			data.toggleStatusType = status;
			// Only turning an entry on refreshes the view. Turning it off does not.
			data.ToggleEvent = (isOn) =>
				{
					if (isOn)
					{
						RefreshAwakeWeaponView();
					}
				};

			// デフォルトでON
			if (order == 0)
			{
				data.SetToggleFlag(true);
			}

			weaponItemView.AddItemData(order, data);
			order++;
		}

		weaponItemView.CreateList(ItemViewOnUpdateItem.Type.Weapon, 5, 1, ApiCommonDto.userStrengthInfo.user_info.max_weapon);

		RefreshAwakeWeaponView();
	}

	/// <summary>
	/// Finds the current target in weapon_list. If it is missing, strengthTargetWeaponInfo keeps
	/// its earlier value, unlike RefreshWeaponView, which clears it.
	/// </summary>
	public void RefreshAwakeWeaponView()
	{
		foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
		{
			if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id == weapon.user_weapon_id)
			{
				strengthTargetWeaponInfo = weapon;
				break;
			}
		}

		// 素材を選択していない場合は追加情報を表示しない
		awakeMaterialView.setData(strengthTargetWeaponInfo);

		// The awake max_lv is added to the panel only while a material is toggled on. Otherwise
		// the added info is cleared with null.
		if (SelectAwakeMaterial != null)
		{
			var GainWeaponinfo = new WeaponEntity.WeaponInfo();
			GainWeaponinfo.max_lv = ApiCommonDto.weaponAwakeInfo.weapon_awake_info.max_lv;
			awakeMaterialView.SetuUnitInfoAdd(GainWeaponinfo);
		}
		else
		{
			awakeMaterialView.SetuUnitInfoAdd(null);
		}
		awakeMaterialView.Refresh();
	}

	/// <summary>
	/// With no material selected, a popup appears whose OK handler only plays a sound. Otherwise
	/// the confirm dialog gets the current material list and weapon.
	/// </summary>
	public void OpenGainConfirmWindow()
	{
		if (SelectWeaponMaterialList.Count == 0)
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "強化素材を選択してください", CallbackError, null, true, "OK", "キャンセル");
			return;
		}
		gainConfirmWindow.OpenWeaponGainDialog(SelectWeaponMaterialList, SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.CurrentWeaponInfo);
	}

	/// <summary>
	/// Clears all toggles, then walks ItemDataDic in its enumeration order while fewer than 20
	/// entries are on. Each entry that CheckAutoSelect accepts adds its exp and is switched on
	/// before the level check. For example, if the third accepted material brings the computed
	/// level to max_lv, the walk stops with all three selected.
	/// </summary>
	public void AutoSelectWeapon()
	{
		// リセットしてから処理実施
		weaponItemView.SetAllToggleFlag(false);

		// 自身の情報取得
		WeaponEntity.WeaponInfo selfWeapon = null;
		foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
		{
			if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id == weapon.user_weapon_id)
			{
				selfWeapon = weapon;
				break;
			}
		}

		int addExp = 0;
		foreach (var item in weaponItemView.ItemDataDic)
		{
			if (weaponItemView.GetActiveToggleCount() < 20)
			{
				// 自動選択の条件を確認
				if (!SingletonMonoBehaviourFast<StrengthAutoSelect>.Instance.CheckAutoSelect(item.Value.weaponInfo)) continue;
				// 経験値の加算
				addExp += StrengthParam.CalcWeaponExp(item.Value.weaponInfo);
				StrengthParam sp = StrengthParam.CalcWeaponStrengthParamAddExp(selfWeapon, addExp);
				item.Value.SetToggleFlag(true);
				Debug.Log("AutoStrength AddExp:" + addExp + "  lv:" + sp.lv + "  mLv:" + selfWeapon.max_lv);
				// 強化上限LVかどうか確認
				if (int.Parse(sp.lv) >= int.Parse(selfWeapon.max_lv)) break;
			}
			else break;
		}

		// If something was picked, the preview is refreshed and the confirm dialog opens.
		// Otherwise a "no matching weapon" popup is shown.
		if (SelectWeaponMaterialList.Count > 0)
		{
			RefreshWeaponView();
			OpenGainConfirmWindow();
		}
		else
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "条件に合う武器がありません", CallbackError, null, true, "OK", "キャンセル");
		}
	}

	// 自動選択条件設定
	public void SetAutoSelectType(int param)
	{
		autoSelectType = param;
	}

	public void OpenAwakePage()
	{
		// Uses selectedWeaponUserId, set by the awake list toggle. OpenAwakeMaterialPage uses
		// weapon_info, and the same toggle sets that too.
		SingletonMonoBehaviourFast<UserWeaponAwakeInfoApi>.Instance.PostData(selectedWeaponUserId);
	}

	public void GetWeaponAwakeInfoCallback(bool b)
	{
	}

	/// <summary>
	/// Opens the dialog only if the current weapon appears in the awake info weapon_list, and
	/// passes only the first selected material.
	/// </summary>
	public void OpenWeaponAwakeConfirmWindow()
	{
		if (SelectAwakeMaterial == null)
		{
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "強化素材を選択してください", CallbackError, null, true, "OK", "キャンセル");
			return;
		}

		var currentUserWeaponId = SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id;
		foreach (var e in ApiCommonDto.weaponAwakeInfo.weapon_list)
		{
			if (e.user_weapon_id == currentUserWeaponId)
			{
				awakeController.OpenWeaponAwakeDialog(e, SelectAwakeMaterial, ApiCommonDto.weaponAwakeInfo.weapon_awake_info);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first active toggle's weapon, or null when none is on.
	/// </summary>
	public WeaponEntity.WeaponInfo SelectAwakeMaterial   // 選択中の武器限界突破画面用素材
	{
		get
		{
			var lst = weaponItemView.GetActiveToggleWeaponInfo();
			if (lst.Count == 0) return null;

			return lst[0];
		}
	}

	public List<WeaponEntity.WeaponInfo> SelectAwakeMaterialList   // 選択中の武器限界突破画面用武器リスト
	{
		get { return weaponItemView.GetActiveToggleWeaponInfo(); }
	}

	/// <summary>
	/// Returns silently when no target has been chosen. The reply arrives in
	/// StrengthWeaponCallback.
	/// </summary>
	public void StrengthWeapon()
	{
		if (SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info == null) return;

		SingletonMonoBehaviourFast<UserWeaponLvupApi>.Instance.PostData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.weapon_info.user_weapon_id , SelectWeaponMaterialList);
	}

	/// <summary>
	/// Ignores the flag it is given. A provisional skill success becomes a failure when the target
	/// in weapon_list, as it stands on reply, still has the skill_lv remembered before the request.
	/// Afterwards the toggles are cleared and the preview is rebuilt, which also recomputes
	/// levelUpType and strengthTargetSkillLv for the next request.
	/// </summary>
	public void StrengthWeaponCallback(bool b)
	{
		// 武器スキルレベル上限への強化の場合は、選択していた武器のスキルレベルで成功か失敗かを判断
		if (levelUpType == LevelUpType.SkillLvUpSucsess)
		{
			foreach (WeaponEntity.WeaponInfo weapon in ApiCommonDto.userStrengthInfo.weapon_list)
			{
				if (strengthTargetWeaponInfo.user_weapon_id == weapon.user_weapon_id && strengthTargetSkillLv == weapon.skill_lv)
				{
					levelUpType = LevelUpType.SkillLvUpFailed;
					break;
				}
			}
		}

		switch (levelUpType)
		{
			case LevelUpType.LevelUp:
			case LevelUpType.SkillLvUpSucsess:
				awakeEffectController.StartStrength(true, StrengthSpineCallback);
				break;
			case LevelUpType.ExpUp:
				awakeEffectController.StartStrength(false, StrengthSpineCallback);
				break;
			case LevelUpType.SkillLvUpFailed:
				// On failure no effect plays, and the popup's OK rebuilds the material page.
				SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "強化に失敗しました", Refresh_Material, null, true, "OK", "キャンセル");
				break;
		}

		weaponItemView.SetAllToggleFlag(false);
		RefreshWeaponView();
	}

	/// <summary>
	/// Runs when the strengthening effect ends. It stays on the material page while the refreshed
	/// target can still level up, and otherwise returns to the weapon page without rebuilding its
	/// list.
	/// </summary>
	public void StrengthSpineCallback(bool value)
	{
		if (StrengthSceneManager.CanWeaponLevelUp(strengthTargetWeaponInfo))
		{
			Refresh_Material();
		}
		else
		{
			weaponSelectPage.SetActive(true);
			materialSelectPage.SetActive(false);
		}
	}

	public void AwakeWeapon()
	{
		SingletonMonoBehaviourFast<UserWeaponAwakeApi>.Instance.PostData(selectedWeaponUserId, SelectAwakeMaterialList);

		// Reads max_lv from the awake info loaded before this request and keeps it for the effect
		// started after the reply.
		newAwakeLevelMax = ApiCommonDto.weaponAwakeInfo.weapon_awake_info.max_lv;
	}

	/// <summary>
	/// The awake effect starts only when the large image for selectedWeaponId has finished loading
	/// into awakeWeaponImage.
	/// </summary>
	public void AwakeWeaponCallback(bool b)
	{
		string contentsPath = HttpManager.CreateContentsPath(0, 30, selectedWeaponId, ".png", selectedWeaponId, "_l");

		new HttpTextureManager(this).LoadTexture(
			0, 
			contentsPath, 
			awakeWeaponImage, 
			true, 
			(arg0) => {
				awakeEffectController.StartAwake(awakeWeaponImage, newAwakeLevelMax, AwakeSpineCallbackProvisional);
				awakeEffectController.TextureFileData(selectedWeaponId, FileType.Weapon, "_l");
			}
		);
	}

	/// <summary>
	/// Closes the awake dialog. When the awake info's max_lv is empty, it returns to the awakening
	/// weapon page. Otherwise it rebuilds the material list.
	/// </summary>
	public void AwakeSpineCallbackProvisional(bool value)
	{
		awakeController.gameObject.SetActive(false);

		if (ApiCommonDto.weaponAwakeInfo.weapon_awake_info.max_lv == string.Empty)
		{
			awakeSelectPage.gameObject.SetActive(true);
			awakeMaterialSelectPage.gameObject.SetActive(false);
		}
		else
		{
			RefreshAwakeMaterial();
		}
	}

	/// <summary>
	/// First step of a two-animation chain. It unsubscribes itself so it runs once, starts the
	/// second animation, and sets slot "0" to an attachment named by the first character of max_lv.
	/// </summary>
	public void AwakeSpineCallback1(TrackEntry trackEntry)
	{
		awakeSkeleton1.AnimationState.Complete -= AwakeSpineCallback1;
		awakeSkeleton1.raycastTarget = false;

		char charLv = ApiCommonDto.weaponAwakeInfo.weapon_awake_info.max_lv[0];
		awakeSkeleton2.AnimationState.SetAnimation(0, AwakeAnimation2, false);
		awakeSkeleton2.Skeleton.SetAttachment("0", charLv.ToString());
		awakeSkeleton2.raycastTarget = true;
		awakeSkeleton2.AnimationState.Complete += AwakeSpineCallback2;
	}

	/// <summary>
	/// Last step of the chain. It unsubscribes, hides the first skeleton and the dialog, and
	/// rebuilds the material list.
	/// </summary>
	public void AwakeSpineCallback2(TrackEntry trackEntry)
	{
		awakeSkeleton2.AnimationState.Complete -= AwakeSpineCallback2;
		awakeSkeleton2.raycastTarget = false;
		awakeSkeleton1.gameObject.SetActive(false);
		awakeController.gameObject.SetActive(false);
		RefreshAwakeMaterial();
	}

	public void OpenDetail()
	{
		weaponDetail.GetComponent<WeaponItemView>().setData(SingletonMonoBehaviourFast<StrengthSceneManager>.Instance.CurrentWeaponInfo);
		weaponDetail.GetComponent<WeaponItemView>().Refresh();
	}

	public void OpenAutoSelect()
	{
		SingletonMonoBehaviourFast<StrengthAutoSelect>.Instance.OpenWindow(AutoSelectWeapon, true);
	}

	/// <summary>
	/// Used as the OK handler of warning popups. It only plays a system sound cue.
	/// </summary>
	public void CallbackError()
	{
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
	}
}
