/*
 * Builds the unit list for two scenes. In the profile scene it sorts and filters the friend's
 * units under the "ProfileChara" settings and hands them to SupportCharacterView. Elsewhere it
 * uses the player's own units under "ListChara", fills the shared scroll view and opens a unit's
 * detail page on tap. Refresh checks the scene name at each step, so one controller serves both
 * scenes.
 */
using System;
using System.Collections.Generic;
using Entity;
using static Entity.UnitEntity;
using static Entity.WeaponEntity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ListSceneUnitController : MonoBehaviour {
	[SerializeField]
	private ToggleGroup toggleGroup;
	[SerializeField]
	private Text        unitCountText;

	[SerializeField]
	private GameObject        unitPage;
	[SerializeField]
	private GameObject        detailPage;

	[SerializeField]
	private ItemViewOnUpdateItem unitItemViewCtrl;

	private int        sortingMode;
	private int        sortingOrder;

	public List<UnitInfo> set_unit_list;

	public List<UnitItemView> child = new List<UnitItemView>();

	private String lastPlayVoiceId = String.Empty;

	public void OpenFilterDialog()
	{
		if(SceneManager.GetActiveScene().name == "SCENE_PROFILE")
		{
			UnitFilterController.Instance.Ctrl.OpenWindow("ProfileChara", Refresh);
			// Attribute choices are disabled in the filter window when it is opened from the
			// profile scene.
			UnitFilterController.Instance.Ctrl.CanInteractAttribu = false;
		}
		else
		{
			// ソート・フィルタ画面を開く
			UnitFilterController.Instance.Ctrl.OpenWindow("ListChara", Refresh);
		}
	}

	public void RefreshRoot()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Destroys the UnitItemView objects tracked in child before the list is rebuilt.
		ListClear();


		if (SceneManager.GetActiveScene().name == "SCENE_PROFILE")
		{
			set_unit_list = ApiCommonDto.userFriendUnitInfo.unit_list;
		}
		else
		{
			set_unit_list = ApiCommonDto.userListInfo.unit_list;
			// Counts all owned units before filtering. The profile scene leaves the count text
			// untouched.
			unitCountText.text = set_unit_list.Count.ToString();
		}


		var filteredunitInfos = new List<UnitInfo>();

		if (SceneManager.GetActiveScene().name == "SCENE_PROFILE")
		{
			filteredunitInfos = UnitFilterController.Instance.GetDataListSortAndFilter("ProfileChara", set_unit_list);
		}
		else
		{
			filteredunitInfos = UnitFilterController.Instance.GetDataListSortAndFilter("ListChara", set_unit_list);
		}

		var toggleStatusType = UnitFilterController.Instance.GetToggleStatusType();

		if (SceneManager.GetActiveScene().name == "SCENE_PROFILE")
		{
			// リストが変わる分、リストの生成が必要（やっていることは大聖杯とかと同じ）
			List<UnitInfo> launchUnitInfoList = new List<UnitInfo>();
			foreach(var unitInfo in filteredunitInfos)
			{
				launchUnitInfoList.Add(unitInfo);
			}
			SupportCharacterView.Instance.EditListPanelsInitialize(launchUnitInfoList);
			// Returns before CreateList, so the shared scroll view is not rebuilt in the profile
			// scene.
			return;
		}
		else
		{
			unitItemViewCtrl.ClearItemData();

			int toggleIndex = 0;
			foreach (var unit in filteredunitInfos)
			{
				ItemViewOnUpdateItem.ItemData itemData = new ItemViewOnUpdateItem.ItemData();
				itemData.unitInfo = unit;
				itemData.toggleStatusType = toggleStatusType;
				// The entry unchecks itself whenever the list view raises its refresh event.
				itemData.RefreshEvent = item => { itemData.SetToggleFlag(false); };

				itemData.ToggleEvent = delegate(bool isOn) {
					if(isOn)
					{
						unitPage.SetActive(false);
						detailPage.SetActive(true);
						// Swaps from the list page to the detail page and passes the tapped unit
						// to its DetailControl.
						detailPage.GetComponent<DetailControl>().ActiveParameter(unit);
					}
				};

				unitItemViewCtrl.AddItemData(toggleIndex, itemData);
				toggleIndex++;
			}
		}

		unitItemViewCtrl.CreateList(ItemViewOnUpdateItem.Type.Unit, 6);
	}

	public void ListClear()
	{
		foreach (var c in child)
		{
			Destroy(c.gameObject);
		}

		child.Clear();
	}


	/// <summary>
	/// Stores the order and mode, then rebuilds. Refresh itself takes its sorting from the filter
	/// controller.
	/// </summary>
	public void SetSorting(int order, int mode)
	{
		this.sortingOrder = order;
		this.sortingMode = mode;

		this.Refresh();
	}
}
