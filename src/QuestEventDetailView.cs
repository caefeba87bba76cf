/*
 * Fills the event detail screen from the shared ApiCommonDto.userQuestInfo.event_info: the
 * background, which action buttons show, up to two event items, the boss HP bar and the score.
 * Init first calls Reset, which hides every optional element and destroys spawned item rows, so
 * each Set method only has to switch on what its data calls for. Button handlers play a click cue
 * and hand navigation to QuestSceneManager or GlobalMenu. Reward claiming is posted through
 * UserQuestEventRewardApi.
 */
using Entity;
using Manager;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventDetailView : SingletonMonoBehaviourFast<QuestEventDetailView>
{
  [SerializeField]
  private GameObject _EventBg;
  [SerializeField]
  private GameObject _EventScore;
  [SerializeField]
  private GameObject _EventScoreArea;
  [SerializeField]
  private GameObject _EventItem;
  [SerializeField]
  private GameObject _EventItemParent;
  [SerializeField]
  private GameObject _EventItemBox;
  [SerializeField]
  private GameObject _EventBossHp;
  [SerializeField]
  private GameObject _EventBossHpGauge;
  [SerializeField]
  private GameObject _EventBossHpParent;
  [SerializeField]
  private GameObject _EventPushImage;
  [SerializeField]
  private GameObject _EventItemGetImage;
  [SerializeField]
  private GameObject _TapArea;
  [Header("ボタン")]
  [SerializeField]
  private GameObject _GachaButton;
  [SerializeField]
  private GameObject _ShopButton;
  [SerializeField]
  private GameObject _RankingButton;
  [SerializeField]
  private GameObject _RewardButton;
  [SerializeField]
  private GameObject _DescriptionButton;
  /// <summary>
  /// Holds the spawned item rows; Reset destroys them so re-running Init doesn't stack them.
  /// </summary>
  private List<GameObject> _EventItemList = new List<GameObject>();

  public void Init()
  {
    this.Reset();
    // The callback is a no-op, so nothing here reacts to the load result.
    this.LoadBgImage(loaded => { });
    this.SetButtons();
    this.SetEventItem();
    this.SetBossHp();
    this.SetScore();
  }

  public void OnClickToRanking()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventRankingView(true);
  }

  public void OnClickToReward()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventRewardView(true);
  }

  public void OnClickToDescription()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToEventDescriptionView(true);
  }

  public void OnClickToShop()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    ApiCommonDto._shopGroupId = ((int)UserShopDto.ShopGroupType.Event).ToString();
    SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnShop();
  }

  public void OnClickToGacha()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnGacha();
  }

  public void OnClickToQuestlist()
  {
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToQuestListView();
  }

  public void OnClickGetReward()
  {
    // Returns silently when ClickManager refuses the click, so no sound plays and nothing is
    // posted.
    if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
      return;
    SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    SingletonMonoBehaviourFast<QuestSceneManager>.Instance.GetComponent<UserQuestEventRewardApi>().PostData();
  }

  private void SetButtons()
  {
    if (ApiCommonDto.userQuestInfo.event_info.gacha_flag == "1")
      this._GachaButton.SetActive(true);
    // Requiring gacha_flag "0" keeps the shop and gacha buttons from showing together.
    if (ApiCommonDto.userQuestInfo.event_info.shop_flag == "1" && ApiCommonDto.userQuestInfo.event_info.gacha_flag == "0")
      this._ShopButton.SetActive(true);
    // One flag reveals both the ranking and the reward buttons.
    if (ApiCommonDto.userQuestInfo.event_info.ranking_flag == "1")
    {
      this._RankingButton.SetActive(true);
      this._RewardButton.SetActive(true);
    }
    if (ApiCommonDto.userQuestInfo.event_info.banner_list.Count > 0)
      this._DescriptionButton.SetActive(true);
    // Exactly one of the two reward images shows. The tap area is enabled only in the branch where
    // reward_flag is not "1".
    if (ApiCommonDto.userQuestInfo.event_info.reward_flag == "1")
    {
      this._EventItemGetImage.SetActive(true);
      this._TapArea.SetActive(false);
    }
    else
    {
      this._EventPushImage.SetActive(true);
      this._TapArea.SetActive(true);
    }
    // Checked last, so a closed event (event_open_flag "0") disables the tap area whatever the
    // reward branch set.
    if (!(ApiCommonDto.userQuestInfo.event_info.event_open_flag == "0"))
      return;
    this._TapArea.SetActive(false);
  }

  private void SetEventItem()
  {
    if (ApiCommonDto.userQuestInfo.event_info.item_list.Count == 0)
    {
      this._EventItemBox.SetActive(false);
    }
    else
    {
      this._EventItemBox.SetActive(true);
      int itemCount = 0;
      foreach (ItemEntity.ItemInfo itemInfo in ApiCommonDto.userQuestInfo.event_info.item_list)
      {
        // The counter is bumped before the test, so the third item triggers the break and at most
        // two rows are made.
        ++itemCount;
        if (itemCount > 2)
          break;
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._EventItem);
        gameObject.transform.SetParent(this._EventItemParent.transform, false);
        gameObject.SetActive(true);
        this.LoadItemImage(itemInfo.item_id, gameObject.transform.Find("ItemImage").gameObject);
        List<string> digits = new List<string>();
        // The count is padded to four digits and shown one digit per slot: "37" becomes "0037".
        string str = int.Parse(itemInfo.item_count).ToString("D4");
        for (int index = 0; index < 4; ++index)
          digits.Add(str[index].ToString());
        // The args are passed in reverse and the placeholders reverse them again, so the digits
        // print in normal order: 0037 yields "x 0 0 3 7", with the x at size 35.
        string format = "<size=35>x</size> {3} {2} {1} {0}";
        object[] digitArgs = new object[4]{ digits[3], digits[2], digits[1], digits[0] };
        gameObject.transform.Find("ItemCount").GetComponent<Text>().text = string.Format(format, digitArgs);
        this._EventItemList.Add(gameObject);
      }
    }
  }

  private void SetBossHp()
  {
    // An empty max_hp leaves the HP area hidden, as Reset set it.
    if (string.IsNullOrEmpty(ApiCommonDto.userQuestInfo.event_info.parent_boss_info.max_hp))
      return;
    decimal bossHp = decimal.Parse(ApiCommonDto.userQuestInfo.event_info.parent_boss_info.hp);
    decimal bossMaxHp = decimal.Parse(ApiCommonDto.userQuestInfo.event_info.parent_boss_info.max_hp);
    this._EventBossHpParent.SetActive(true);
    // N0 adds group separators for the current culture and drops decimals. Each character then
    // gets a leading space: 12345 becomes " 1 2 , 3 4 5" under a comma culture.
    string hpText = string.Format("{0:N0}", bossHp);
    string empty = string.Empty;
    foreach (char ch in hpText)
      empty = empty + " " + ch;
    this._EventBossHp.GetComponent<Text>().text = empty;
    // The fill is the HP ratio: 2500 of 10000 gives 0.25. A max_hp of "0" makes the decimal
    // division throw DivideByZeroException.
    float hpRate = (float) (bossHp / bossMaxHp);
    this._EventBossHpGauge.GetComponent<Image>().fillAmount = hpRate;
  }

  private void SetScore()
  {
    if (string.IsNullOrEmpty(ApiCommonDto.userQuestInfo.event_info.point))
    {
      this._EventScoreArea.SetActive(false);
    }
    else
    {
      this._EventScoreArea.SetActive(true);
      // Uses the same spacing as the boss HP: 1500 becomes " 1 , 5 0 0". int.Parse throws for a
      // point string that isn't an integer.
      string pointText = string.Format("{0:N0}", int.Parse(ApiCommonDto.userQuestInfo.event_info.point));
      string empty = string.Empty;
      foreach (char ch in pointText)
        empty = empty + " " + ch;
      this._EventScore.GetComponent<Text>().text = empty;
    }
  }

  private void LoadItemImage(string imageId, GameObject attachObject)
  {
    string imagePath = HttpManager.CreateContentsPath(0, 40, imageId, ".png", string.Empty, string.Empty);
    new HttpTextureManager(this).LoadTexture(0, imagePath, attachObject, true, null);
  }

  private void LoadBgImage(UnityEngine.Events.UnityAction<bool> callback = null)
  {
    // The quest group id appears twice in the path, along with the "_bg" suffix; the callback is
    // passed straight through to UrlLoadTexture.
    new HttpTextureManager(this).UrlLoadTexture(HttpManager.CreateContentsPath(1, 5, ApiCommonDto._questGroupId, ".png", ApiCommonDto._questGroupId, "_bg"), this._EventBg, true, callback);
  }

  private void Reset()
  {
    this._EventBg.GetComponent<RawImage>().texture = null;
    // Alpha 0 makes the cleared background invisible.
    this._EventBg.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0.0f);
    this._EventScore.GetComponent<Text>().text = string.Empty;
    this._EventScoreArea.SetActive(false);
    // Destroying and clearing here lets SetEventItem start from an empty list.
    foreach (GameObject itemObject in this._EventItemList)
      UnityEngine.Object.Destroy(itemObject);
    this._EventItemList.Clear();
    this._EventItemBox.SetActive(false);
    this._EventBossHp.GetComponent<Text>().text = string.Empty;
    this._EventBossHpParent.SetActive(false);
    this._EventBossHpGauge.GetComponent<Image>().fillAmount = 0.0f;
    // Every button starts hidden here, and SetButtons only ever turns buttons on.
    this._GachaButton.SetActive(false);
    this._ShopButton.SetActive(false);
    this._RankingButton.SetActive(false);
    this._RewardButton.SetActive(false);
    this._DescriptionButton.SetActive(false);
    this._EventPushImage.SetActive(false);
    this._EventItemGetImage.SetActive(false);
    this._TapArea.SetActive(false);
  }
}
