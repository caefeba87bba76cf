/*
 * Setup hook for the InfiniteScroll on the same object. After the scroll's items are set up, it
 * subscribes to item updates and sets the content height to itemScale times max, for example 30
 * items of 100 give a height of 3000.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class HelpTitleOnUpdateItem : UIBehaviour, IInfiniteScrollSetup{	
	[SerializeField, Range(1, 999)]
	private int max = 30;

	public void SetMax(int count){
		this.max = count;
	}

	public void OnPostSetupItems()	{
		var scroll = this.GetComponent<InfiniteScroll>();
		scroll.onUpdateItem.AddListener(OnUpdateItem);
		var rect = this.GetComponent<RectTransform>();
		var sizeDelta = rect.sizeDelta;
		sizeDelta.y = scroll.itemScale * max;
		rect.sizeDelta = sizeDelta;
	}


	public void OnUpdateItem(int itemCount, GameObject obj){
	}
}
