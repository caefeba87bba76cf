/*
 * Drives an InfiniteScroll that lists the titles of the missions in
 * MissionView._missionApiSendList, the missions last sent for reward. OnPostSetupItems, the
 * IInfiniteScrollSetup hook, subscribes OnUpdateItem and sizes the content from max. OnUpdateItem
 * then fills or hides each row by its index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class MissionRewardOnUpdateItem
    : UnityEngine.EventSystems.UIBehaviour
    , IInfiniteScrollSetup
{
    [SerializeField, Range(1, 999)]
    int max = 30;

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

        // Clamped stops the content from being dragged past its bounds.
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Clamped;

        var RT = GetComponent<RectTransform>();
        Vector2 newSize = RT.sizeDelta;
        // Content height is row size times row count. For example, itemScale 100 and max 3 give a
        // height of 300.
        newSize.y = infiniteScroll.itemScale * max;
        RT.sizeDelta = newSize;
    }

    public void OnUpdateItem(int itemCount, GameObject obj)
    {
        // マスターデータ内にデータがない場合は表示させない
        if (itemCount < 0 || itemCount >= max)
        {

            obj.SetActive(false);

        }
        else
        {

            // 何番目を表示させるか
            MissionRewardPanel panel = obj.GetComponent<MissionRewardPanel>();

            if (panel != null)
            {
                // ScrollViewの仕様で指定された要素数を生成されるためこのチェック入れる
                // 例）指定要素＝１０　配置要素2〜1
                if (SingletonMonoBehaviourFast<MissionView>.Instance._missionApiSendList.Count > itemCount)
                {
                    obj.SetActive(true);
                    panel.Init(SingletonMonoBehaviourFast<MissionView>.Instance._missionApiSendList[itemCount].title);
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
