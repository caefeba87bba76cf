using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Recycling scroll list on a ScrollRect's content. It makes a fixed number of rows from the
/// prototype and, as the content moves, hands each row the item index it now shows through
/// onUpdateItem. The IInfiniteScrollSetup components on the same object size the content in
/// OnPostSetupItems and fill the rows in OnUpdateItem.
/// </summary>
public class InfiniteScroll : UIBehaviour
{
	public enum Direction
	{
		Vertical,
		Horizontal,
	}

	[System.Serializable]
	public class OnItemPositionChange : UnityEvent<int, GameObject> { }

	/// <summary>行の元になるオブジェクト</summary>
	[SerializeField]
	private RectTransform itemPrototype;
	/// <summary>生成する行の数</summary>
	[SerializeField]
	private int instantateItemCount = 30;
	public Direction direction = Direction.Vertical;
	/// <summary>行に表示する番号が変わった時のイベント（番号, 行）</summary>
	public OnItemPositionChange onUpdateItem = new OnItemPositionChange();

	private readonly List<RectTransform> itemList = new List<RectTransform>();
	/// <summary>先頭に表示している番号</summary>
	private int currentItemNo;
	private bool isSetup;

	/// <summary>
	/// Height of one row (width when horizontal), taken from the prototype.
	/// </summary>
	public float itemScale
	{
		get { return direction == Direction.Vertical ? itemPrototype.sizeDelta.y : itemPrototype.sizeDelta.x; }
	}

	public void SetItemPrototypeObject(RectTransform prototype)
	{
		itemPrototype = prototype;
	}

	public void SetInstantiate(int count)
	{
		instantateItemCount = count;
	}

	protected override void Start()
	{
		if (!isSetup)
		{
			Reset();
		}
	}

	/// <summary>
	/// Rebuilds the list from the start: drops the old rows, lets the setup components size the
	/// content again, then makes the rows from the current prototype and fills rows 0..count-1.
	/// </summary>
	public void Reset()
	{
		isSetup = true;
		foreach (var item in itemList)
		{
			item.gameObject.SetActive(false);
			Destroy(item.gameObject);
		}
		itemList.Clear();
		currentItemNo = 0;
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		itemPrototype.gameObject.SetActive(false);

		// 一度外してから登録し直してもらう（リセットの度にリスナーが増えないように）
		foreach (var setup in GetComponents<IInfiniteScrollSetup>())
		{
			onUpdateItem.RemoveListener(setup.OnUpdateItem);
			setup.OnPostSetupItems();
		}

		for (int i = 0; i < instantateItemCount; i++)
		{
			var item = Instantiate(itemPrototype, transform, false);
			item.gameObject.SetActive(true);
			itemList.Add(item);
			UpdateItem(item, i);
		}
	}

	/// <summary>
	/// When the content has moved by whole rows, the rows that left the view are moved to the
	/// other end and given their new index: the row of index n is always itemList[n % count].
	/// </summary>
	void Update()
	{
		if (!isSetup || itemList.Count == 0 || itemScale <= 0f)
		{
			return;
		}
		var position = GetComponent<RectTransform>().anchoredPosition;
		float offset = direction == Direction.Vertical ? position.y : -position.x;
		int first = Mathf.Max(0, Mathf.FloorToInt(offset / itemScale));

		while (currentItemNo < first)
		{
			UpdateItem(itemList[currentItemNo % itemList.Count], currentItemNo + itemList.Count);
			currentItemNo++;
		}
		while (currentItemNo > first)
		{
			currentItemNo--;
			UpdateItem(itemList[currentItemNo % itemList.Count], currentItemNo);
		}
	}

	private void UpdateItem(RectTransform item, int index)
	{
		// 行の名前は表示中の番号
		item.name = index.ToString();
		if (direction == Direction.Vertical)
		{
			item.anchoredPosition = new Vector2(0f, -itemScale * index);
		}
		else
		{
			item.anchoredPosition = new Vector2(itemScale * index, 0f);
		}
		onUpdateItem.Invoke(index, item.gameObject);
	}
}
