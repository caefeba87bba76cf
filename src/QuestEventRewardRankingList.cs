/*
 * Fills one ranking-reward row: a rank label or range, plus one icon per reward in the child slots
 * of _RankingItemParent. A single rank of 3 or better uses an atlas image and a larger single rank
 * uses text. A range hides the icon and shows both ends.
 */
using Entity;
using Entity.Common;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRewardRankingList : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _RankingTopRankIcon;
    [SerializeField]
    private GameObject _RankingTopRankText;
    [SerializeField]
    private GameObject _RankingItemParent;

    private const string rankBetweenTextFormat = "{0} 〜\n{1}";
    #endregion

    #region FUNCTION
    public void Init(Entity.UserQuestDto.RankingRewardInfo rankingRewardInfo)
    {
        // rank_from and rank_to are compared as strings, so identical text means a single rank.
        if (rankingRewardInfo.rank_from == rankingRewardInfo.rank_to)
        {
            if (int.Parse(rankingRewardInfo.rank_from) <= 3)
            {
                _RankingTopRankIcon.GetComponent<Image>().sprite
                       = Resources.GetSprite("MainTexture/QuestScene/QuestEventAtlas", string.Format("ranking_{0}", rankingRewardInfo.rank_from));
                _RankingTopRankIcon.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            }
            else
            {
                _RankingTopRankText.GetComponent<Text>().text = rankingRewardInfo.rank_from;
            }

        }
        else
        {
            string to = string.Empty;
            // A rank_to of "0" leaves the upper end blank. For example, from "101" shows 101 and 〜
            // with an empty second line.
            if (rankingRewardInfo.rank_to != "0")
            {
                to = rankingRewardInfo.rank_to;
            }
            _RankingTopRankIcon.SetActive(false);
            _RankingTopRankText.GetComponent<Text>().text = string.Format(rankBetweenTextFormat, rankingRewardInfo.rank_from, to);


        }

        int count = 0;
        // Slots are filled in child order. Once count reaches the reward list size, the remaining
        // slots are skipped and keep their previous content. Rewards beyond the number of slots
        // are not shown.
        foreach (Transform item in _RankingItemParent.transform)
        {
            if (count >= rankingRewardInfo.reward_list.Count) continue;
            LoadItemIcons(item.gameObject, rankingRewardInfo.reward_list[count]);

            ++count;
        }
    }

    /// <summary>
    /// アイテムアイコン
    /// </summary>
    private void LoadItemIcons(GameObject item, Entity.RewardEntity.RewardInfo rewardInfo)
    {
        // Uses the same mapping as the point-reward row, applied to RewardInfo: the Score text is
        // set only for item and weapon rewards.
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
