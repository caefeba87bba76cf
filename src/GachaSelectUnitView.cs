/*
 * Builds and handles a list for choosing one unit from the rarity-4 tier of
 * ApiCommonDto.userGachaInfo. CreateSelectList fills _ListContent with icon copies and marks the
 * unit already stored in selection_unit_id. Tapping an icon calls OnSelectConfirm, which opens the
 * confirmation panel, and OnSelect posts the group id and unit id through UserGachaSelectApi.
 * SelectedUnit then applies the choice to the local data and rebuilds GachaView. OnClose and
 * SelectedUnit both clear the icons, and _unitId holds the pending choice between these calls.
 */
using UnityEngine;
using UnityEngine.UI;
using Entity;

/// <summary>
/// Gacha Select Unit
/// </summary>
public class GachaSelectUnitView : SingletonMonoBehaviourFast<GachaSelectUnitView>
{
	[SerializeField] private GameObject _ListContent;
	[SerializeField] private GameObject _SelectUnitIcon;
	[SerializeField] private GameObject _SelectConfirmView;
	[SerializeField] private GameObject _ConfirmUnitIcon;
	[SerializeField] private GameObject _ConfirmUnitName;

	private string _unitId;

	/// <summary>
	/// こだわりユニット選択リストを作成
	/// </summary>
	public void CreateSelectList()
	{
		// Starts from the stored selection so that reopening the list highlights it; each rarity
		// must parse as an integer or int.Parse throws.
		_unitId = ApiCommonDto.userGachaInfo.selection_unit_id;

		foreach (UserGachaDto.GachaRarityInfo rarity_info in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
		{
			// Only the first tier with rarity 4 is used; the break after its inner loop ends the
			// outer search.
			if (int.Parse(rarity_info.rarity) == 4)
			{
				foreach (UserGachaDto.GachaLotoInfo loto_info in rarity_info.loto_list)
				{
					// Entries without a unit image id get no icon.
					if (string.IsNullOrEmpty(loto_info.unit_image_id))
					{
						continue;
					}

					var createdObj = Instantiate(_SelectUnitIcon);
					createdObj.transform.SetParent(_ListContent.transform, false);
					createdObj.SetActive(true);

					// Example: an item_name of two lines yields its second line as the label; a
					// single-line name leaves the label empty, and any third or later line is
					// ignored.
					string unitName = string.Empty;
					// レアリティも入ってくるので、レアリティも名前のところを抜き出す
					if (loto_info.item_name.Split('\n').Length >= 2)
					{
						unitName = loto_info.item_name.Split('\n')[1];
					}

					if (loto_info.unit_image_id == _unitId)
					{
						// 選択中アイコン
						createdObj.GetComponent<GachaSelectUnitIcon>().Init(loto_info.unit_image_id, unitName, true);
					}
					else
					{
						// 未選択
						createdObj.GetComponent<GachaSelectUnitIcon>().Init(loto_info.unit_image_id, unitName, false);
					}
					// 各アイコンにユニット画像設定
					createdObj.GetComponent<CommonIconView>().SetUnitIcon(loto_info.unit_image_id, rarity_info.rarity, loto_info.attribute_id, "0", true);
				}
				break;
			}
		}
	}

	/// <summary>
	/// こだわりユニット選択Onclick
	/// </summary>
	public void OnClose()
	{
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

		// Hides the view and removes the icons so that the next CreateSelectList starts from an
		// empty list.
		gameObject.SetActive(false);
		ListClean();
	}

	/// <summary>
	/// OnClickSelectConfirm
	/// </summary>
	public void OnSelectConfirm(string unitId, string unitName)
	{
		// The tapped unit becomes the pending choice even if the user then cancels; OnSelect sends
		// whatever _unitId holds.
		_unitId = unitId;

		_SelectConfirmView.SetActive(true);
		_ConfirmUnitName.GetComponent<Text>().text = string.Format("{0}\nに決定します", unitName);

		foreach (UserGachaDto.GachaRarityInfo rarity_info in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
		{
			if (int.Parse(rarity_info.rarity) == 4)
			{
				foreach (UserGachaDto.GachaLotoInfo loto_info in rarity_info.loto_list)
				{
					if (loto_info.unit_image_id == _unitId)
					{
						_ConfirmUnitIcon.GetComponent<CommonIconView>().SetUnitIcon(loto_info.unit_image_id, rarity_info.rarity, loto_info.attribute_id, "0", true);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// 決定ボタンOnClick
	/// </summary>
	public void OnSelect()
	{
		// Returns with no sound and no request when ClickManager.isClickEvent reports false.
		if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
		{
			return;
		}

		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		// The request goes through the UserGachaSelectApi component on GachaSceneManager's object,
		// not on this view.
		SingletonMonoBehaviourFast<GachaSceneManager>.Instance.GetComponent<UserGachaSelectApi>().PostData(ApiCommonDto._gachaGroupId, _unitId);
	}

	/// <summary>
	/// キャンセルボタンOnClick
	/// </summary>
	public void OnSelectCancle()
	{
		SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
		_SelectConfirmView.SetActive(false);
	}

	/// <summary>
	/// こだわりユニット選択後の処理
	/// </summary>
	public void SelectedUnit()
	{
		// 確認Viewを閉じる
		_SelectConfirmView.SetActive(false);
		// こだわりユニット選択Viewを閉じる
		gameObject.SetActive(false);
		ListClean();

		// The choice is written back into the shared gacha info, so the next CreateSelectList
		// marks it.
		ApiCommonDto.userGachaInfo.selection_unit_id = _unitId;
		foreach (UserGachaDto.GachaRarityInfo rarity_info in ApiCommonDto.userGachaInfo.gacha_rate_info.gacha_rarity_list)
		{
			if (int.Parse(rarity_info.rarity) == 4)
			{
				foreach (UserGachaDto.GachaLotoInfo loto_info in rarity_info.loto_list)
				{
					// Example: with a tier rate of 3.00%, the chosen unit shows 3.00% and every
					// other rarity-4 entry, including those without images, shows 0.00%.
					if (loto_info.unit_image_id == _unitId)
					{
						loto_info.rate = rarity_info.rate;
					}
					else
					{
						loto_info.rate = "0.00%";
					}
				}
				break;
			}
		}

		// GachaView is rebuilt from the modified data.
		SingletonMonoBehaviourFast<GachaView>.Instance.CreateGachaView();
	}

	/// <summary>
	/// アイコンリストを削除
	/// </summary>
	private void ListClean()
	{
		// アサインする前に要素をクリアしておく
		if(_ListContent.transform.childCount > 1)
		{
			// Child 0 is kept and the rest are destroyed. Destroy takes effect at the end of the
			// frame, so childCount does not change while the loop runs.
			for(int i=1; _ListContent.transform.childCount > i; i++)
			{
				Destroy(_ListContent.transform.GetChild(i).gameObject);
			}
		}
	}
}
