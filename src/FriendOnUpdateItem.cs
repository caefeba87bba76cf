/*
 * Connects the InfiniteScroll on this object to FriendView's friend list and caps the scroll at
 * max rows. OnPostSetupItems hooks OnUpdateItem, clamps the parent ScrollRect and sizes the
 * content, and OnUpdateItem then fills or hides each recycled row by its index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class FriendOnUpdateItem : UIBehaviour, IInfiniteScrollSetup {

    [SerializeField, Range(1, 999)]
    int max = 30;

	///////////////////////////////////////////////////////////////////////////////////////
	// setter
	///////////////////////////////////////////////////////////////////////////////////////
	public void SetMax(int count){
		// The height is computed only in OnPostSetupItems, so a later call changes which rows are
		// shown but not the scroll length.
		this.max = count;
	}

	////////////////////////////////////////////////////////////////////////////////////////
	// Infinity Scroll
	////////////////////////////////////////////////////////////////////////////////////////
    public void OnPostSetupItems() {
        InfiniteScroll is2 = GetComponent<InfiniteScroll>();

        // UnityEvent のイベント追加
        is2.onUpdateItem.AddListener(OnUpdateItem);

        // エラスティックにならないようにする
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

        // スクロール制限
        RectTransform rt = GetComponent<RectTransform>();
        Vector2 sizeDelta = rt.sizeDelta;
        // Content height is row size times max; itemScale 100 with max 30 gives 3000.
        sizeDelta.y = is2.itemScale * max;
        rt.sizeDelta = sizeDelta;
    }

    public void OnUpdateItem(int itemCount, GameObject obj) {
        if (itemCount < 0 || itemCount >= max) {
            // スクロール制限以上の時はオブジェクトを利用しない
            obj.SetActive(false);
        } else {
			//フレンド情報がオブジェクト数より多い場合はアクティベートしない。
			if(FriendView.Instance._friendPanelObjectList.Count > itemCount){
	            // Rows inside the cap but past the end of _friendPanelObjectList stay hidden, and
	            // the others get the entry at the same index.
	            obj.SetActive(true);
				//表に表示物を追加する
	            FriendPanel fItem = obj.GetComponentInChildren<FriendPanel>();

				fItem.Init(FriendView.Instance._friendPanelObjectList[itemCount]);
			}else{
	            obj.SetActive(false);
			}
        }
    }
}
