/*
 * Builds the tabbed quest-group screen. It reads the current tab from
 * Entity.ApiCommonDto.questTabTypeId and filters the shared quest_group_list down to that tab. The
 * result fills either a banner list or, for the character tab, a grid of unit buttons. Init is the
 * single entry point: it clears previous items and side-menu highlights through Reset, builds the
 * items, then sets title, highlight and footer through SetView. Tapping an unlocked item stores
 * its group globally and on QuestSceneManager, then posts UserQuestApi. Each item's image loads
 * through HttpTextureManager from a path made by HttpManager.CreateContentsPath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventView : SingletonMonoBehaviourFast<QuestEventView>
{
    [SerializeField] private GameObject _QuestCommonFooterText;
    [SerializeField] private GameObject _EventTitle;
    [SerializeField] private GameObject _QuestListView;
    [SerializeField] private GameObject _QuestUnitButtonView;
    [SerializeField] private GameObject _QuestListBanner;
    [SerializeField] private GameObject _ParentQuestListBanner;
    [SerializeField] private GameObject _QuestUnitButton;
    [SerializeField] private GameObject _ParentQuestUnitButton;
    /// <summary>
    /// Four highlight objects, one per side-menu tab. Reset turns all of them off and SetView turns
    /// on the one for the current tab.
    /// </summary>
    [SerializeField] private GameObject _SideMenuMaterialCurrent;
    [SerializeField] private GameObject _SideMenuBossCurrent;
    [SerializeField] private GameObject _SideMenuCharacterCurrent;
    [SerializeField] private GameObject _SideMenuEventCurrent;
    /// <summary>
    /// Shown when a build produces no items, or when the boss tab is locked. Its Text holds the
    /// reason shown to the player.
    /// </summary>
    [SerializeField] private GameObject _emptyListMessage;

    /// <summary>
    /// Holds every banner or unit button created by the current build, whichever kind it is. Reset
    /// destroys and clears it, and both builders test its Count to decide whether the empty message
    /// appears.
    /// </summary>
    private List<GameObject> _QuestBannerList = new List<GameObject>();

    /// <summary>
    /// fromGlobalMenu maps the incoming view type to a starting tab. Calls with false keep whatever
    /// tab is already stored.
    /// </summary>
    public void Init(bool fromGlobalMenu = false)
    {
        // Hidden first so a message left by a previous tab does not linger. The builders re-enable
        // it if their list comes out empty.
        if(null != _emptyListMessage)
        {
            _emptyListMessage.SetActive(false);
        }

        // Only the event and special view types are remapped, event to the EVENT tab and special
        // to the MATERIAL tab. Any other view type leaves questTabTypeId as it was.
        if(fromGlobalMenu)
        {
            if(Entity.ApiCommonDto.questViewTypeId == (int)QuestType.QUEST_EVENT)
            {
                Entity.ApiCommonDto.questTabTypeId = (int)QuestTabType.EVENT;
            }
            else if(Entity.ApiCommonDto.questViewTypeId == (int)QuestType.QUEST_SP)
            {
                Entity.ApiCommonDto.questTabTypeId = (int)QuestTabType.MATERIAL;
            }
        }

        // Reset must run before building and before SetView. It empties _QuestBannerList, which
        // the builders' empty checks rely on, and clears every highlight before SetView lights
        // one.
        Reset();

        // The character tab uses the unit-button grid. Every other tab value, including one
        // SetView has no case for, uses the banner list.
        if (Entity.ApiCommonDto.questTabTypeId == (int)QuestTabType.CHARACTER)
        {
            _QuestListView.SetActive(false);
            _QuestUnitButtonView.SetActive(true);
            SetQuestUnitButtons();
        }
        else
        {
            _QuestListView.SetActive(true);
            _QuestUnitButtonView.SetActive(false);
            SetEventBannerList();
        }

        SetView();
    }

    /// <summary>
    /// Bound to the side-menu buttons with a tab id. It stores that id and rebuilds through
    /// Init(false), so the global-menu remapping never runs here.
    /// </summary>
    public void OnClickSideMenu(int questTabTypeId)
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        Entity.ApiCommonDto.questTabTypeId = questTabTypeId;

        Init(false);

        Debug.Log("OnClickSideMenu : " + Entity.ApiCommonDto.userQuestEventInfo.boss_open_flag);

        // For the boss tab with boss_open_flag other than "1", the message set by Init is replaced
        // with a lock message and a confirmation popup opens. PopupClose is the popup's callback
        // and only plays the system sound.
        if (questTabTypeId == (int)QuestTabType.BOSS && Entity.ApiCommonDto.userQuestEventInfo.boss_open_flag != "1")
        {
            _emptyListMessage.SetActive(true);
            _emptyListMessage.GetComponent<Text>().text = "ストーリーを進めると解放されます";

            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "ボスクエストはメインストーリー2章5-8をクリアすることで解放されます", PopupClose, null, true, "OK", "キャンセル");
        }
    }
    void PopupClose()
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
    }

    /// <summary>
    /// Opens a quest group. ClickManager drops a repeated tap; otherwise the group id is stored in
    /// ApiCommonDto and the whole group in QuestSceneManager before UserQuestApi posts.
    /// QuestListView.Init later reads its title from that stored group.
    /// </summary>
    public void OnClickBannerButton(Entity.UserQuestDto.QuestGroupInfo questGroupInfo)
    {
        // ダブルクリック防止策
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        Entity.ApiCommonDto._questGroupId = questGroupInfo.quest_group_id;
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo = questGroupInfo;

        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.GetComponent<UserQuestApi>().PostData();
    }

    public void Reset()
    {
        // Each item's listeners are removed and the object is queued for destruction, which Unity
        // carries out at the end of the frame. Clearing the list lets the next build start from
        // zero.
        foreach(GameObject banner in _QuestBannerList)
        {
            banner.GetComponent<Button>().onClick.RemoveAllListeners();
            Destroy(banner);
        }
        _QuestBannerList.Clear();

        _SideMenuMaterialCurrent.SetActive(false);
        _SideMenuBossCurrent.SetActive(false);
        _SideMenuCharacterCurrent.SetActive(false);
        _SideMenuEventCurrent.SetActive(false);
    }

    /// <summary>
    /// Creates one banner per group whose tab_type_id, parsed as an integer, equals the current
    /// tab; int.Parse throws if tab_type_id is not numeric. Example: with tab ids "1", "2", "1" and
    /// current tab 1, two banners are built in list order.
    /// </summary>
    private void SetEventBannerList()
    {
        // Questグループ生成
        foreach (var questGroupInfo in Entity.ApiCommonDto.userQuestEventInfo.quest_group_list)
        {
            if (int.Parse(questGroupInfo.tab_type_id) == Entity.ApiCommonDto.questTabTypeId)
            {
                GameObject eventBanner = Instantiate(_QuestListBanner);
                // Passing false keeps the prefab's local layout under the new parent instead of
                // preserving its world position.
                eventBanner.transform.SetParent(_ParentQuestListBanner.transform, false);
                setImage(questGroupInfo.quest_group_id, eventBanner);

                eventBanner.transform.Find("Text").GetComponent<Text>().text = questGroupInfo.open_schedule;
                // An open_flag of "0" marks a locked group: its Overlay child is shown and no
                // listener is added, so tapping does nothing. Any other value wires the tap to
                // OnClickBannerButton with this group.
                if (questGroupInfo.open_flag == "0")
                {
                    eventBanner.transform.Find("Overlay").gameObject.SetActive(true);
                }
                else
                {
                    eventBanner.GetComponent<Button>().onClick.AddListener(() => OnClickBannerButton(questGroupInfo));
                }
                eventBanner.SetActive(true);
                _QuestBannerList.Add(eventBanner);
            }
        }

        // The empty-list text depends on the tab. MATERIAL shows the message object with an empty
        // string, and a tab outside the three cases keeps the text already in the component.
        if(_QuestBannerList.Count == 0)
        {
            _emptyListMessage.SetActive(true);

            if (Entity.ApiCommonDto.questTabTypeId == (int)QuestTabType.MATERIAL)
            {
                _emptyListMessage.GetComponent<Text>().text = string.Empty;
            }
            else if (Entity.ApiCommonDto.questTabTypeId == (int)QuestTabType.BOSS)
            {
                _emptyListMessage.GetComponent<Text>().text = "ストーリーを進めると解放されます";
            }
            else if (Entity.ApiCommonDto.questTabTypeId == (int)QuestTabType.EVENT)
            {
                _emptyListMessage.GetComponent<Text>().text = "現在、イベントは開催されておりません";
            }
        }
    }

    /// <summary>
    /// Applies the same tab filter as the banner list, but builds unit buttons with a rarity frame
    /// and no schedule text.
    /// </summary>
    private void SetQuestUnitButtons()
    {
        // Questグループ生成
        foreach (var questGroupInfo in Entity.ApiCommonDto.userQuestEventInfo.quest_group_list)
        {
            if (int.Parse(questGroupInfo.tab_type_id) == Entity.ApiCommonDto.questTabTypeId)
            {
                GameObject _Button = Instantiate(_QuestUnitButton);
                _Button.SetActive(true);
                _Button.transform.SetParent(_ParentQuestUnitButton.transform, false);
                setUnitImage(questGroupInfo.quest_group_id, _Button);

                if (questGroupInfo.open_flag == "0")
                {
                    _Button.transform.Find("Overlay").gameObject.SetActive(true);
                }
                else
                {
                    _Button.GetComponent<Button>().onClick.AddListener(() => OnClickBannerButton(questGroupInfo));
                }

                // The frame sprite is looked up in the common atlas by rarity, e.g. rarity "3"
                // looks up frame_3; an empty rarity leaves the prefab's sprite. Whenever the Image
                // ends up with no sprite, the frame is hidden.
                GameObject frame = _Button.transform.Find("Frame").gameObject;
                if (questGroupInfo.rarity != string.Empty)
                {
                    frame.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/CommonAtlas", "frame_" + questGroupInfo.rarity);
                    frame.SetActive(true);
                }
                if (frame.GetComponent<Image>().sprite == null)
                {
                    frame.SetActive(false);
                }

                _QuestBannerList.Add(_Button);
            }
        }

        // Only one empty message is used because this builder is called only for the character
        // tab.
        if (_QuestBannerList.Count == 0)
        {
            _emptyListMessage.SetActive(true);
            _emptyListMessage.GetComponent<Text>().text = "キャラクタークエストはありません";
        }
    }

    /// <summary>
    /// Sets the title, the single side-menu highlight and the footer for the current tab; the
    /// footer shows the enum member's name via ToString. A tab value matching no case leaves all
    /// three untouched, with every highlight still off from Reset.
    /// </summary>
    private void SetView()
    {
        switch(Entity.ApiCommonDto.questTabTypeId)
        {
            case (int)QuestTabType.MATERIAL:
                _EventTitle.GetComponent<Text>().text = "■ マテリアルクエスト-素材を集めてギアやキャラクターを強化しましょう-";
                _SideMenuMaterialCurrent.SetActive(true);
                _QuestCommonFooterText.GetComponent<Text>().text = QuestTabType.MATERIAL.ToString();
                break;
            case (int)QuestTabType.BOSS:
                _EventTitle.GetComponent<Text>().text = "■ ボスクエスト-強敵に勝利し、特別なギアを手に入れましょう-";
                _SideMenuBossCurrent.SetActive(true);
                _QuestCommonFooterText.GetComponent<Text>().text = QuestTabType.BOSS.ToString();
                break;
            case (int)QuestTabType.CHARACTER:
                _EventTitle.GetComponent<Text>().text = "■ キャラクタークエスト";
                _SideMenuCharacterCurrent.SetActive(true);
                _QuestCommonFooterText.GetComponent<Text>().text = QuestTabType.CHARACTER.ToString();
                break;
            case (int)QuestTabType.EVENT:
                _EventTitle.GetComponent<Text>().text = "■ イベントクエスト";
                _SideMenuEventCurrent.SetActive(true);
                _QuestCommonFooterText.GetComponent<Text>().text = QuestTabType.EVENT.ToString();
                break;
        }
    }

    /// <summary>
    /// Builds the banner image path with the group id as both name parts and a _list suffix. The
    /// image loads into the banner through a new HttpTextureManager bound to this component.
    /// </summary>
    private void setImage(string imageId, GameObject attachGameObject)
    {
        string path = Manager.HttpManager.CreateContentsPath(1,
                                                            5,
                                                            imageId,
                                                            ".png",
                                                            imageId, 
                                                            "_list");
        Manager.HttpTextureManager httpTextureManager = new Manager.HttpTextureManager(this);
        httpTextureManager.UrlLoadTexture(path, attachGameObject, true, null);
    }

    /// <summary>
    /// Unit-button variant of the above: it builds the same id-based path with the _s suffix and
    /// different path arguments, and loads it through LoadTexture instead of UrlLoadTexture.
    /// </summary>
    private void setUnitImage(string imageId, GameObject attachGameObject)
    {
        string path = Manager.HttpManager.CreateContentsPath(0,
                                                            10,
                                                            imageId,
                                                            ".png",
                                                            imageId,
                                                            "_s");
        Manager.HttpTextureManager httpTextureManager = new Manager.HttpTextureManager(this);
        httpTextureManager.LoadTexture(0, path, attachGameObject, true, null);
    }
}
