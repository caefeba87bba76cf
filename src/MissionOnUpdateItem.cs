/*
 * Feeds mission panels into an infinite scroll. After setup it subscribes OnUpdateItem, clamps
 * scrolling and sizes the content to max rows. Each update binds a pooled row to the mission entry
 * at that index or hides the row.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class MissionOnUpdateItem : UIBehaviour, IInfiniteScrollSetup
{
	[SerializeField, Range(1, 999)]
	private int max;

	/// <summary>
	/// Unlike the Inspector Range, this setter does not limit count to 1..999. Call it before
	/// OnPostSetupItems so the height uses the new value.
	/// </summary>
	public void SetMax(int count)
	{
		this.max = count;
	}

	public void OnPostSetupItems()
	{
		// コールバック設定.
		InfiniteScroll is2 = GetComponent<InfiniteScroll>();

		is2.onUpdateItem.AddListener(OnUpdateItem);

		// depends your parent layout is set childControlHeight.
		GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

		// サイズ調整（指定数分の高さに調節）.
		RectTransform rt = GetComponent<RectTransform>();
		Vector2 size = rt.sizeDelta;
		// For example, an itemScale of 120 with max 5 gives a height of 600.
		size.y = is2.itemScale * max;  // 縦に並べることを想定（横の時はx）
		rt.sizeDelta = size;
	}

	// 表示用コールバック.
	public void OnUpdateItem(int itemCount, GameObject obj)
	{
		// 指定数を超えたら表示OFF
		if (itemCount < 0 || itemCount >= max)
		{
			obj.SetActive(false);
		}
		else
		{
			// A row is also hidden when no mission list is set or when its index is past the end
			// of the list.
			if (MissionView.Instance._missionPanelObjectList != null)
			{
				if (MissionView.Instance._missionPanelObjectList.Count > itemCount)
				{
					obj.SetActive(true);
					var setup = obj.GetComponentInChildren<MissionPanel>();
					if (setup != null)
					{
						setup.Init( MissionView.Instance._missionPanelObjectList[itemCount]);
					}
				}
				else
				{
					obj.SetActive(false);
				}
			}
			else
			{
				obj.SetActive(false);
			}
		}
	}
}
