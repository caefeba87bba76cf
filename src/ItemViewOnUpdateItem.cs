using System.Collections.Generic;
using System.Linq;
using Entity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Toggle grid of units, weapons or items on a scroll content. The callers fill ItemDataDic, then
/// CreateList makes one cell per entry from the prototype, sets it up through its item view and
/// passes the cell toggle's changes to the entry's ToggleEvent. A selectMax of 0 or 1 keeps one
/// entry on at a time; a larger one lets that many be on together.
/// </summary>
public class ItemViewOnUpdateItem : MonoBehaviour
{
	public enum Type
	{
		Unit,
		Weapon,
		Item,
	}

	/// <summary>
	/// One entry of the grid. Its toggle flag is kept here, so it counts before any cell exists
	/// and is carried into the cell when the list is made.
	/// </summary>
	public class ItemData
	{
		public UnitEntity.UnitInfo unitInfo;
		public WeaponEntity.WeaponInfo weaponInfo;
		public ItemEntity.ItemInfo itemInfo;
		public ItemViewToggleStatusType toggleStatusType;
		/// <summary>セルに表示する度に呼ばれる</summary>
		public UnityAction<ItemData> RefreshEvent;
		/// <summary>トグルのON/OFFで呼ばれる</summary>
		public UnityAction<bool> ToggleEvent;
		public UnitItemView unitItemView;
		public WeaponItemView weaponItemView;

		internal bool isOn;
		internal Toggle toggle;

		/// <summary>
		/// Sets the flag and the cell's toggle without running ToggleEvent.
		/// </summary>
		public void SetToggleFlag(bool flag)
		{
			isOn = flag;
			if (toggle != null)
			{
				toggle.SetIsOnWithoutNotify(flag);
			}
		}
	}

	/// <summary>
	/// Marks of the lists last built through RefreshRoot. They are cleared when a grid of a newly
	/// loaded scene wakes, so each visit builds its list again.
	/// </summary>
	public static string unitListTag = string.Empty;
	public static string weaponListTag = string.Empty;

	/// <summary>セルの元になるオブジェクト</summary>
	[SerializeField]
	private GameObject itemPrototype;
	/// <summary>所持上限の表示</summary>
	[SerializeField]
	private Text maxCountText;

	public Dictionary<int, ItemData> ItemDataDic { get; } = new Dictionary<int, ItemData>();

	/// <summary>
	/// True once CreateList has run.
	/// </summary>
	public bool IsCreate { get; private set; }

	private int selectMax;
	private readonly List<GameObject> cells = new List<GameObject>();
	private readonly Dictionary<string, Texture> textureCash = new Dictionary<string, Texture>();

	void Awake()
	{
		unitListTag = string.Empty;
		weaponListTag = string.Empty;
	}

	/// <summary>
	/// Shown again: each entry is drawn again, so its RefreshEvent runs.
	/// </summary>
	void OnEnable()
	{
		foreach (var data in ItemDataDic.Values.ToList())
		{
			if (data.toggle != null && data.RefreshEvent != null)
			{
				data.RefreshEvent(data);
			}
		}
	}

	public void ClearItemData()
	{
		ItemDataDic.Clear();
	}

	public void AddItemData(int index, ItemData data)
	{
		ItemDataDic[index] = data;
	}

	public int GetItemNum()
	{
		return ItemDataDic.Count;
	}

	/// <summary>
	/// Replaces the cells with one per entry, in index order, columns to a row. selectMax limits
	/// how many toggles may be on (0 or 1: one at a time); maxText is the holding limit shown.
	/// </summary>
	public void CreateList(Type type, int columns, int selectMax = 0, string maxText = "")
	{
		this.selectMax = selectMax;
		IsCreate = true;
		if (maxCountText != null)
		{
			maxCountText.text = maxText;
		}

		foreach (var cell in cells)
		{
			cell.SetActive(false);
			Destroy(cell);
		}
		cells.Clear();

		itemPrototype.SetActive(false);
		columns = Mathf.Max(1, columns);
		Vector2 cellSize = itemPrototype.GetComponent<RectTransform>().sizeDelta;
		int count = 0;
		foreach (var pair in ItemDataDic.OrderBy(p => p.Key))
		{
			var cell = Instantiate(itemPrototype, transform, false);
			cell.name = pair.Key.ToString();
			cell.GetComponent<RectTransform>().anchoredPosition = new Vector2(count % columns * cellSize.x, -(count / columns) * cellSize.y);
			SetupCell(type, pair.Value, cell);
			// 表示はアクティブにした時（OnEnable）の各ビューのRefreshで行われる
			cell.SetActive(true);
			cells.Add(cell);
			count++;
		}

		var rect = GetComponent<RectTransform>();
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, (count + columns - 1) / columns * cellSize.y);
	}

	private void SetupCell(Type type, ItemData data, GameObject cell)
	{
		switch (type)
		{
			case Type.Unit:
				data.unitItemView = cell.GetComponent<UnitItemView>();
				data.unitItemView.InfinitScrollOwner = this;
				data.unitItemView.statusType = data.toggleStatusType;
				data.unitItemView.setUnitData(data.unitInfo);
				break;
			case Type.Weapon:
				data.weaponItemView = cell.GetComponent<WeaponItemView>();
				data.weaponItemView.InfinitScrollOwner = this;
				data.weaponItemView.statusType = data.toggleStatusType;
				data.weaponItemView.setData(data.weaponInfo);
				break;
			case Type.Item:
				var listItemView = cell.GetComponent<ListItemView>();
				listItemView.InfinitScrollOwner = this;
				listItemView.setData(data.itemInfo);
				break;
		}

		data.toggle = cell.GetComponentInChildren<Toggle>(true);
		data.toggle.SetIsOnWithoutNotify(data.isOn);
		data.toggle.onValueChanged.AddListener(isOn => OnToggle(data, isOn));

		if (data.RefreshEvent != null)
		{
			data.RefreshEvent(data);
		}
	}

	/// <summary>
	/// A cell toggle was turned. With one-at-a-time selection the entry that was on is turned off
	/// first (its ToggleEvent gets false); past selectMax the toggle is turned back off.
	/// </summary>
	private void OnToggle(ItemData data, bool isOn)
	{
		if (isOn)
		{
			if (selectMax <= 1)
			{
				foreach (var other in ItemDataDic.Values.ToList())
				{
					if (other != data && other.isOn)
					{
						other.SetToggleFlag(false);
						if (other.ToggleEvent != null)
						{
							other.ToggleEvent(false);
						}
					}
				}
			}
			else if (GetActiveToggleCount() >= selectMax)
			{
				data.SetToggleFlag(false);
				return;
			}
		}

		data.isOn = isOn;
		if (data.ToggleEvent != null)
		{
			data.ToggleEvent(isOn);
		}
	}

	public void SetAllToggleFlag(bool flag)
	{
		foreach (var data in ItemDataDic.Values)
		{
			data.SetToggleFlag(flag);
		}
	}

	public int GetActiveToggleCount()
	{
		return ItemDataDic.Values.Count(data => data.isOn);
	}

	/// <summary>
	/// The weapons of the entries that are on, in index order.
	/// </summary>
	public List<WeaponEntity.WeaponInfo> GetActiveToggleWeaponInfo()
	{
		return ItemDataDic.OrderBy(p => p.Key).Where(p => p.Value.isOn).Select(p => p.Value.weaponInfo).ToList();
	}

	//-----
	// セル画像のキャッシュ（カテゴリ＋パス）
	//-----
	public bool ContainsTextureCash(string category, string path)
	{
		return textureCash.ContainsKey(category + path);
	}

	public Texture GetTextureCash(string category, string path)
	{
		Texture texture;
		textureCash.TryGetValue(category + path, out texture);
		return texture;
	}

	public void AddTextureCash(string category, string path, Texture texture)
	{
		textureCash[category + path] = texture;
	}
}
