/*
 * Drives an InfiniteScroll for the present list. OnPostSetupItems subscribes OnUpdateItem and
 * sizes the content to max rows; each row is then filled from PresentView._dataList by its index.
 * max is 0 unless it is set in the inspector or by SetMax, and both methods read it.
 */
using UnityEngine;

[RequireComponent(typeof(InfiniteScroll))]
public class PresentOnUpdateItem
    : UnityEngine.EventSystems.UIBehaviour
    , IInfiniteScrollSetup
{

    [SerializeField, Range(1, 999)]
    int max;

    public void SetMax(int count)
    {
        max = count;
    }
    /// <summary>      
    /// スクロールに必要な初期設定を終えた
    /// </summary>
    public void OnPostSetupItems()
    {
        var infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        var RT = GetComponent<RectTransform>();
        Vector2 newSize = RT.sizeDelta;
        // Height is row size times row count, for example 120 × 5 = 600. With max at 0, the
        // content has no height.
        newSize.y = infiniteScroll.itemScale * max;
        RT.sizeDelta = newSize;
    }



    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // マスターデータ内にデータがない場合は表示させない
        if (itemCount < 0 || itemCount >= max)
        {
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);
        // When _dataList has fewer entries than max, the row is still activated but not filled, so
        // it keeps its earlier content.
        if (SingletonMonoBehaviourFast<PresentView>.Instance._dataList.Count > itemCount)
        {
            // 何番目を表示させるか
            PresentPanel panel = obj.GetComponentInChildren<PresentPanel>();
            panel.Init(SingletonMonoBehaviourFast<PresentView>.Instance._dataList[itemCount]);
        }
    }
}
