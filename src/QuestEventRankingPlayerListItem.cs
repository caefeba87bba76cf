/*
 * Fills one row of an event ranking list from a RankingInfo entry. Init clears the row, then shows
 * either an atlas rank image with the player's unit icon for top entries or plain rank text for
 * the others. It also sets the name, the formatted score and a highlight for the player's own row.
 */
using Entity;
using Entity.Common;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRankingPlayerListItem : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _TopRankImage;
    [SerializeField]
    private GameObject _RankText;
    [SerializeField]
    private GameObject _PlayerIcon;
    [SerializeField]
    private GameObject _PlayerName;
    [SerializeField]
    private GameObject _PlayerScore;
    [SerializeField]
    private GameObject _MyRankingBg;

    private Entity.UserQuestDto.RankingInfo _RankingInfo;
    #endregion

    #region FUNCTION
    public void Init(Entity.UserQuestDto.RankingInfo rankingInfo, bool isTop, bool isMyRank)
    {
        Reset();
        _RankingInfo = rankingInfo;

        if (isTop)
        {
            // The sprite name comes from the rank, e.g. rank "2" selects ranking_2. Alpha 1 undoes
            // the transparency set in Reset.
            _TopRankImage.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/QuestScene/QuestEventAtlas", string.Format("ranking_{0}", rankingInfo.rank));
            _TopRankImage.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            LoadUnitIcon();
        }
        else
        {
            _RankText.GetComponent<Text>().text = _RankingInfo.rank;
        }
        _PlayerName.GetComponent<Text>().text = _RankingInfo.user_name;
        // The point string is parsed as int and shown with group separators, e.g. 1234567 as
        // 1,234,567 under a comma-using culture.
        _PlayerScore.GetComponent<Text>().text = string.Format("{0:N0}", int.Parse(_RankingInfo.point));

        if (isMyRank)
        {
            _MyRankingBg.SetActive(true);
        }
    }

    /// <summary>
    /// 表示を初期化する
    /// </summary>
    private void Reset()
    {
        // Only the rank image and the rank text are null-checked; the other fields must be
        // assigned.
        if (_TopRankImage != null)_TopRankImage.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        if (_RankText != null)_RankText.GetComponent<Text>().text = string.Empty;
        _MyRankingBg.SetActive(false);
        _PlayerName.GetComponent<Text>().text = string.Empty;
        _PlayerScore.GetComponent<Text>().text = string.Empty;
    }

    private void LoadUnitIcon()
    {
        // The unit icon uses the ranking entry's image, rarity, attribute and awake rank.
        _PlayerIcon.GetComponent<CommonIconView>().SetUnitIcon(_RankingInfo.image_id, _RankingInfo.rarity, _RankingInfo.attribute_id, _RankingInfo.awake_rank, true);
    }
    #endregion
}
