/*
 * Sizes a scrolling list to hold max rows and fills each row that the InfiniteScroll component
 * hands back with one entry from NewsView.Instance._dataList. OnPostSetupItems subscribes
 * OnUpdateItem, clamps the parent ScrollRect and sets the content height. That height reads max
 * only at setup, so a later SetMax call does not resize the content.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// インフィニティスクロール：プレハブ設定
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class NewsOnUpdateItem : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// アイテムの個数
    /// </summary>
    [SerializeField, Range(1, 999)]
    private int max = 30;

    public void SetMax(int count){
        max = count;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void OnPostSetupItems()
    {

        // IInfiniteScroll
        var infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        // ScrollRect
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

        // Size
        var rectTransform = GetComponent<RectTransform>();
        var sizeDelta = rectTransform.sizeDelta;
        // Height is row size times count, e.g. itemScale 100 and max 30 give 3000.
        sizeDelta.y = infiniteScroll.itemScale * max;
        rectTransform.sizeDelta = sizeDelta;

    }

    /// <summary>
    /// アイテム更新時
    /// </summary>
    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // Rows outside 0 to max-1 are hidden, so with max 30 index 30 is hidden.
        if (0 > itemCount || max <= itemCount) {
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);

        // アイテム
        var item = obj.GetComponentInChildren<NewsPanel>();
        if (item != null)
        {
            // max can exceed the loaded news count, so rows past the list are hidden.
            if (NewsView.Instance._dataList.Count > itemCount) {
                // The index goes with the entry so a tapped panel can pass both on to
                // ShowDetailText.
                item.Init(NewsView.Instance._dataList[itemCount], itemCount);
            } else {
                obj.SetActive(false);
            }
        }
    }
}
