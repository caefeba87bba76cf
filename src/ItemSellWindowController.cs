/*
 * Shows a sell dialog for one item and lets the player choose how many to sell. SetData stores the
 * item, resets the sell count to zero, starts the icon download and calls Refresh. Increment and
 * Decrement step the count and call Refresh, which recomputes the price and rewrites every label.
 * The owned count and prices arrive as strings and are parsed on each Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSellWindowController : MonoBehaviour
{
	[SerializeField] Text itemCountText;
	[SerializeField] Text sellCountText;
	[SerializeField] Text totalPriceText;
	[SerializeField] Text currentMoneyText;
	[SerializeField] Text totalMoneyText;
	[SerializeField] Text itemName;
	[SerializeField] Text description;
	[SerializeField] GameObject image;
	public Entity.ItemEntity.ItemInfo item;
	public int itemCount;
	/// <summary>
	/// Sell count times the item's gold value, recomputed on every Refresh.
	/// </summary>
	private int totalPrice;

	public void Refresh()
	{
		int currentMoney = int.Parse(Entity.ApiCommonDto.userListInfo.user_info.gold);
		totalPrice = itemCount * int.Parse(item.gold);

		this.itemName.text = item.item_name;
		this.description.text = item.description;
		this.itemCountText.text = item.item_count;
		this.sellCountText.text = itemCount.ToString();
		this.totalPriceText.text = totalPrice.ToString();
		this.currentMoneyText.text = Entity.ApiCommonDto.userListInfo.user_info.gold;
		// Projected balance is the current gold plus the sale total; e.g. 1200 gold plus 3 items
		// at 50 shows 1350.
		this.totalMoneyText.text = (currentMoney + totalPrice).ToString();
	}

	public void SetData(Entity.ItemEntity.ItemInfo _item)
	{
		item = _item;
		itemCount = 0;
		totalPrice = 0;
		
        string contentsPath = Manager.HttpManager.CreateContentsPath(0, 40, item.image_id, ".png");
    	new Manager.HttpTextureManager(this).LoadTexture(0, contentsPath, image, true, (bool arg0) =>
    	{
    	});
		Refresh();
	}

	public void Increment()
	{
		SingletonMonoBehaviourFast<ListSceneManager>.Instance.OnClickSound();
		itemCount++;
		// Mathf.Repeat wraps the count into the range 0 to the owned count. With item_count "5",
		// stepping up from 5 gives Repeat(6, 6) = 0.
		itemCount = (int)Mathf.Repeat(itemCount, int.Parse(item.item_count)+1);
		Refresh();
	}

	public void Decrement()
	{
		itemCount--;
		// Stepping down from 0 gives Repeat(-1, 6) = 5, so the count wraps to the owned maximum.
		itemCount = (int)Mathf.Repeat(itemCount, int.Parse(item.item_count)+1);
		Refresh();
	}
}
