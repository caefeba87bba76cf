/*
 * Fills one point-reward row of an event: the reward name, the required point total, the reward
 * icon and a completion mark when the reward has been received. No reset step runs, so the
 * completion mark is only ever switched on here.
 */
using Entity;
using Entity.Common;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRewardAchieveList : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _ItemName;
    [SerializeField]
    private GameObject _ItemIcon;
    [SerializeField]
    private GameObject _TotalScore;
    [SerializeField]
    private GameObject _CompleteImage;
    #endregion

    #region FUNCTION
    public void Init(Entity.UserQuestDto.PointRewardInfo pointRewardInfo)
    {
        _ItemName.GetComponent<Text>().text = pointRewardInfo.reward_name;
        // The point string is parsed as int and formatted with group separators.
        _TotalScore.GetComponent<Text>().text = string.Format("{0:N0}", int.Parse(pointRewardInfo.point));
        LoadItemIcons(_ItemIcon, pointRewardInfo);

        // Only the exact string "1" counts as received.
        if(pointRewardInfo.receive_flag == "1")
        {
            _CompleteImage.SetActive(true);
        }
    }

    /// <summary>
    /// アイテムアイコン
    /// </summary>
    private void LoadItemIcons(GameObject item, Entity.UserQuestDto.PointRewardInfo rewardInfo)
    {
        // Item and weapon rewards also write reward_count into the child named Score. Unit rewards
        // leave that child alone, and any other file type leaves the icon untouched.
        switch (rewardInfo.file_type_id)
        {
            case Const.CONST.FILE_TYPE.ITEM:
                item.GetComponent<CommonIconView>().SetItemIcon(rewardInfo.image_id, rewardInfo.rarity, true);
                item.transform.Find("Score").GetComponent<Text>().text = rewardInfo.reward_count;
                break;
            case Const.CONST.FILE_TYPE.WEAPON:
                item.GetComponent<CommonIconView>().SetWeaponIcon(rewardInfo.image_id, rewardInfo.rarity, rewardInfo.attribute_id, "0", true);
                item.transform.Find("Score").GetComponent<Text>().text = rewardInfo.reward_count;
                break;
            case Const.CONST.FILE_TYPE.UNIT:
                item.GetComponent<CommonIconView>().SetUnitIcon(rewardInfo.image_id, rewardInfo.rarity, rewardInfo.attribute_id, "0", true);
                break;
            default:
                break;
        }
    }
    #endregion
}
