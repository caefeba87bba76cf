/*
 * Shows the event ranking under two tabs: the overall top list and the slice of ranks around the
 * player. Init clears the view, sets the title from the scene's quest group info and builds the
 * current tab. OnClickView switches tabs by destroying the rows and rebuilding them. Reset does
 * not touch _QuestRankingTabType, so reopening keeps the last chosen tab. The player's own rank
 * label always comes from my_ranking_list, whichever tab is shown.
 */
using Entity;
using Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventRankingPopupView : QuestPopupBase
{
  [SerializeField]
  private GameObject _Title;
  [Header("サイドバー")]
  [SerializeField]
  private GameObject _Top100ImageOn;
  [SerializeField]
  private GameObject _Top100ImageOff;
  [SerializeField]
  private GameObject _CloseImageOn;
  [SerializeField]
  private GameObject _CloseImageOff;
  [SerializeField]
  private GameObject _InfoTop100;
  [SerializeField]
  private GameObject _InfoCloseRank;
  [SerializeField]
  private GameObject _CurrentRank;
  [Header("プレイヤーリスト")]
  [SerializeField]
  private GameObject _PlayerItem;
  [SerializeField]
  private GameObject _PlayerTopItem;
  [SerializeField]
  private GameObject _PlayerItemParent;
  private UserQuestDto.EventInfo _EventInfo;
  private QuestRankingTabType _QuestRankingTabType;
  /// <summary>
  /// Holds the spawned rows for the current tab; ResetPlayerList destroys them before each rebuild.
  /// </summary>
  private List<GameObject> _PlayerItemList = new List<GameObject>();

  public void Init(UserQuestDto.EventInfo eventInfo)
  {
    this._EventInfo = eventInfo;
    this.Reset();
    this._Title.GetComponent<Text>().text = string.Format("{0} ランキング（{1}）", SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.title, SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.open_schedule);
    this.UpdateView();
  }

  public void OnClickClose()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventRankingView(false);
  }

  public void OnClickView(int questRankingTabType)
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    // Values other than 0 and 1 keep the current tab, but the list is still rebuilt.
    switch (questRankingTabType)
    {
      case 0:
        this._QuestRankingTabType = QuestRankingTabType.TopRank;
        break;
      case 1:
        this._QuestRankingTabType = QuestRankingTabType.CloseRank;
        break;
    }
    this.ResetPlayerList();
    this.UpdateView();
  }

  private void UpdateView()
  {
    int index = -1;
    switch (this._QuestRankingTabType)
    {
      case QuestRankingTabType.TopRank:
        this._Top100ImageOn.SetActive(true);
        this._Top100ImageOff.SetActive(false);
        this._CloseImageOn.SetActive(false);
        this._CloseImageOff.SetActive(true);
        this._InfoTop100.SetActive(true);
        this._InfoCloseRank.SetActive(false);
        // FindIndex gives -1 when the player isn't in the top list. CreatePlayerList then
        // highlights no row, since its counter starts at 0.
        index = this._EventInfo.total_ranking_list.FindIndex(val => val.user_id == ApiCommonDto.userQuestInfo.user_id);
        this.CreatePlayerList(this._EventInfo.total_ranking_list, index);
        break;
      case QuestRankingTabType.CloseRank:
        this._Top100ImageOn.SetActive(false);
        this._Top100ImageOff.SetActive(true);
        this._CloseImageOn.SetActive(true);
        this._CloseImageOff.SetActive(false);
        this._InfoTop100.SetActive(false);
        this._InfoCloseRank.SetActive(true);
        index = this._EventInfo.my_ranking_list.FindIndex(val => val.user_id == ApiCommonDto.userQuestInfo.user_id);
        // When the player is absent from my_ranking_list, this tab stays empty.
        if (index >= 0 && index < this._EventInfo.my_ranking_list.Count)
        {
          this.CreatePlayerList(this._EventInfo.my_ranking_list, index);
          break;
        }
        break;
    }
    // Searched again whatever the tab, so the label shows on both tabs. With no match, it keeps
    // the empty text Reset set.
    int num = this._EventInfo.my_ranking_list.FindIndex(val => val.user_id == ApiCommonDto.userQuestInfo.user_id);
    if (num < 0)
      return;
    this._CurrentRank.GetComponent<Text>().text = this._EventInfo.my_ranking_list[num].rank;
  }

  private void CreatePlayerList(List<UserQuestDto.RankingInfo> rankingInfoList, int myRankIndex)
  {
    int num = 0;
    foreach (UserQuestDto.RankingInfo rankingInfo in rankingInfoList)
    {
      GameObject gameObject = null;
      bool topRanker = false;
      // The highlight is chosen by position in the list, not by user id.
      bool myRank = num == myRankIndex;
      // Ranks 1 to 3 use the top-rank template, and rank 4 and above use the plain one. int.Parse
      // throws on a non-numeric rank.
      if (int.Parse(rankingInfo.rank) < 4)
      {
        gameObject = UnityEngine.Object.Instantiate<GameObject>(this._PlayerTopItem);
        topRanker = true;
      }
      else
        gameObject = UnityEngine.Object.Instantiate<GameObject>(this._PlayerItem);
      // Passing false keeps the prefab's local layout under the list parent.
      gameObject.transform.SetParent(this._PlayerItemParent.transform, false);
      gameObject.SetActive(true);
      gameObject.GetComponent<QuestEventRankingPlayerListItem>().Init(rankingInfo, topRanker, myRank);
      this._PlayerItemList.Add(gameObject);
      ++num;
    }
  }

  /// <summary>
  /// Clears the tab visuals, rank label and rows; UpdateView then turns on one tab's set.
  /// </summary>
  private void Reset()
  {
    this._Top100ImageOn.SetActive(false);
    this._Top100ImageOff.SetActive(false);
    this._CloseImageOn.SetActive(false);
    this._CloseImageOff.SetActive(false);
    this._InfoTop100.SetActive(false);
    this._InfoCloseRank.SetActive(false);
    this._CurrentRank.GetComponent<Text>().text = string.Empty;
    this.ResetPlayerList();
  }

  private void ResetPlayerList()
  {
    foreach (GameObject playerObject in this._PlayerItemList)
      UnityEngine.Object.Destroy(playerObject);
    this._PlayerItemList.Clear();
  }
}
