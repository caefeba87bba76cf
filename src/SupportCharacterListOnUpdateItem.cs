/*
 * Connects an InfiniteScroll to support character rows. After setup it subscribes to onUpdateItem,
 * sets the content height to itemScale times max, and then shows rows whose index is inside
 * 0..max-1. Each shown row calls SupportCharaSelectPanelList.Init to fill itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Infinite scroll オブジェクトに設定するコンポーネント
/// 使用イベント:
/// InfiniteScroll.onUpdateItem
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class SupportCharacterListOnUpdateItem : UIBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// The Range attribute only limits the inspector; SetMax can assign any value.
	/// </summary>
	[SerializeField]
	[Range(1, 999)]
	int max = 30; // アイテムの数


	public void SetMax(int count)
	{
		max = count;
	}

	public void OnPostSetupItems()
	{
		var infinite = GetComponent<InfiniteScroll>();
		infinite.onUpdateItem.AddListener(OnUpdateItem);

		// スクロールアイテムの数*要素数 から scrollRect の要素数を再設定
		var scrollRect = GetComponentInParent<ScrollRect>();
		scrollRect.movementType = ScrollRect.MovementType.Clamped; // 要素数の不一致を修正するためスクロール方式を変更
		var rtCnt = GetComponent<RectTransform>();
		var size = rtCnt.sizeDelta;
		// For example, an itemScale of 100 and max 30 give a content height of 3000.
		size.y = infinite.itemScale * max;
		rtCnt.sizeDelta = size;
	}

	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// Rows scrolled outside 0..max-1 are hidden instead of being filled.
		if (itemCount < 0 || itemCount >= max)
		{
			obj.SetActive(false);
			return;
		}

		obj.SetActive(true);

		var list = obj.GetComponentInChildren<SupportCharaSelectPanelList>();
		list.Init(itemCount);
	}
}
