/*
 * Shows an event's rewards under two tabs: ranking rewards and point rewards. Init resets to the
 * ranking tab, sets the title and builds the rows. Tab clicks destroy the rows and rebuild them
 * for the chosen tab. Both tabs keep their rows in one list, so a single cleanup covers either.
 * The reward button's visibility depends on both lists, not on the tab shown.
 */
using Entity;
using Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRewardPopupView : QuestPopupBase
{
  [SerializeField]
  private GameObject _Title;
  [SerializeField]
  private GameObject _RewardButton;
  [Header("タブボタン")]
  [SerializeField]
  private GameObject _TabRankingOn;
  [SerializeField]
  private GameObject _TabRankingOff;
  [SerializeField]
  private GameObject _TabRewardOn;
  [SerializeField]
  private GameObject _TabRewardOff;
  [SerializeField]
  private GameObject _DescriptionRanking;
  [SerializeField]
  private GameObject _DescriptionReward;
  [Header("報酬リスト")]
  [SerializeField]
  private GameObject _RankingRewardList;
  [SerializeField]
  private GameObject _RankingRewardListParent;
  [SerializeField]
  private GameObject _RankingRewardScrollRect;
  [SerializeField]
  private GameObject _RewardAchieveList;
  [SerializeField]
  private GameObject _RewardAchieveListParent;
  [SerializeField]
  private GameObject _RankingRewardAchieveScrollRect;
  private UserQuestDto.EventInfo _EventInfo;
  private QuestRewardTabType _QuestRewardTabType;
  /// <summary>
  /// Holds the rows of whichever tab was built; ResetRewardList destroys them before each rebuild.
  /// </summary>
  private List<GameObject> _RewardGameObjectList = new List<GameObject>();

  public void Init(UserQuestDto.EventInfo eventInfo)
  {
    this._EventInfo = eventInfo;
    this.Reset();
    // The title uses the group info held by QuestSceneManager, not eventInfo.
    this._Title.GetComponent<Text>().text = string.Format("{0} 報酬一覧", SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.title);
    this.UpdateView();
  }

  public void OnClickSwicthTab(int questRewardTabType)
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    // Values other than 0 and 1 leave the tab as it is, while the list is still rebuilt.
    switch (questRewardTabType)
    {
      case 0:
        this._QuestRewardTabType = QuestRewardTabType.Ranking;
        break;
      case 1:
        this._QuestRewardTabType = QuestRewardTabType.Reward;
        break;
    }
    // Without this, returning to a tab would add a second copy of its rows.
    this.ResetRewardList();
    this.UpdateView();
  }

  public void OnClickClose()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventRewardView(false);
  }

  private void UpdateView()
  {
    switch (this._QuestRewardTabType)
    {
      case QuestRewardTabType.Ranking:
        this._TabRankingOn.SetActive(true);
        this._TabRankingOff.SetActive(false);
        this._TabRewardOn.SetActive(false);
        this._TabRewardOff.SetActive(true);
        this._DescriptionRanking.SetActive(true);
        this._DescriptionReward.SetActive(false);
        // Only one scroll area is active at a time, so each tab shows just its own rows.
        this._RankingRewardScrollRect.SetActive(true);
        this._RankingRewardAchieveScrollRect.SetActive(false);
        // Makes one row per ranking reward entry; an empty list leaves the area blank.
        foreach (UserQuestDto.RankingRewardInfo current in this._EventInfo.ranking_reward_list)
        {
          GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._RankingRewardList);
          // Passing false keeps the template's local layout under the parent.
          gameObject.transform.SetParent(this._RankingRewardListParent.transform, false);
          gameObject.SetActive(true);
          gameObject.GetComponent<QuestEventRewardRankingList>().Init(current);
          this._RewardGameObjectList.Add(gameObject);
        }
        break;
      case QuestRewardTabType.Reward:
        this._TabRankingOn.SetActive(false);
        this._TabRankingOff.SetActive(true);
        this._TabRewardOn.SetActive(true);
        this._TabRewardOff.SetActive(false);
        this._DescriptionRanking.SetActive(false);
        this._DescriptionReward.SetActive(true);
        this._RankingRewardScrollRect.SetActive(false);
        this._RankingRewardAchieveScrollRect.SetActive(true);
        // Point rewards go under a different parent from ranking rewards.
        foreach (UserQuestDto.PointRewardInfo current in this._EventInfo.point_reward_list)
        {
          GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._RewardAchieveList);
          gameObject.transform.SetParent(this._RewardAchieveListParent.transform, false);
          gameObject.SetActive(true);
          gameObject.GetComponent<QuestEventRewardAchieveList>().Init(current);
          this._RewardGameObjectList.Add(gameObject);
        }
        break;
    }
    // Hidden when either list is empty, for example ranking rewards with no point rewards; shown
    // only when both have entries.
    if (this._EventInfo.ranking_reward_list.Count == 0 || this._EventInfo.point_reward_list.Count == 0)
      this._RewardButton.SetActive(false);
    else
      this._RewardButton.SetActive(true);
  }

  private void Reset()
  {
    this._TabRankingOn.SetActive(false);
    this._TabRankingOff.SetActive(false);
    this._TabRewardOn.SetActive(false);
    this._TabRewardOff.SetActive(false);
    this._DescriptionRanking.SetActive(false);
    this._DescriptionReward.SetActive(false);
    this._RankingRewardScrollRect.SetActive(false);
    this._RankingRewardAchieveScrollRect.SetActive(false);
    // Unlike tab clicks, Init always returns to the ranking tab through here.
    this._QuestRewardTabType = QuestRewardTabType.Ranking;
    // Clears the rows before UpdateView fills them again.
    this.ResetRewardList();
  }

  private void ResetRewardList()
  {
    foreach (GameObject rewardObject in this._RewardGameObjectList)
      UnityEngine.Object.Destroy(rewardObject);
    this._RewardGameObjectList.Clear();
  }
}
