/*
 * Drives a horizontal InfiniteScroll of home banners. Setup makes the parent ScrollRect elastic
 * and sets the content width to itemScale times max.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Entity;

[RequireComponent(typeof(InfiniteScroll))]
public class HomeBannerOnUpdateItem : UIBehaviour, IInfiniteScrollSetup{	
	[SerializeField, Range(1, 999)]
	private int max = 30;

	public void SetMax(int count){
		this.max = count;
	}

	public void OnPostSetupItems()	{
		var scroll = this.GetComponent<InfiniteScroll>();
		scroll.onUpdateItem.AddListener(OnUpdateItem);
		var scrollRect = this.GetComponentInParent<ScrollRect>();
		scrollRect.movementType = ScrollRect.MovementType.Elastic;
		var rect = this.GetComponent<RectTransform>();
		var sizeDelta = rect.sizeDelta;
		sizeDelta.x = scroll.itemScale * max;
		rect.sizeDelta = sizeDelta;
	}

	public void OnUpdateItem(int itemCount, GameObject obj){
		// Indices outside 0..max-1 are hidden. With max 30 and 5 banners, items 5 to 29 stay
		// active without Init being called.
		if (itemCount < 0 || itemCount >= max) {
			obj.SetActive(false);
		}else{
			obj.SetActive(true);
			if (ApiCommonDto.userHomeInfo.banner_list.Count > itemCount) {
				obj.GetComponent<HomeBannerPanel> ().Init (ApiCommonDto.userHomeInfo.banner_list [itemCount]);	
			}
		}
	}
}
