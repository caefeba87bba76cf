/*
 * Drives the party-selection screen before a battle. Init stores the quest, deck, friend and user
 * data, resets the screen and resolves the starting deck index from the stored deck id. It then
 * fills the deck slider, the support member and the boost item. OnClickToBattle checks AP, writes
 * the quest, support friend and boost flag into Entity.ApiCommonDto, and switches to the battle
 * scene. UpdateDeckNum saves the selected deck id to PlayerPrefs, and UpdateParams re-checks AP
 * after the data is refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPartySelectView : SingletonMonoBehaviourFast<QuestPartySelectView>
{
    [SerializeField] private Text _AP;
    [SerializeField] private GameObject _DeckNum;
    [SerializeField] private GameObject _SupportSelectView;
    [SerializeField] private GameObject _ParentSupportSelectView;
    [SerializeField] private GameObject _NonSupportSelect;
    [SerializeField] private GameObject _BoostItemImage;
    [SerializeField] private GameObject _BoostItemNum;
    [SerializeField] private Text _BoostDescription;
    [SerializeField] private GameObject _BoostOnButton;
    [SerializeField] private GameObject _BoostOffButton;

    [SerializeField] private QuestPartySlider _QuestPartySlider;

    /// <summary>
    /// Instance of the support view created by SetSupportMember and destroyed by Reset.
    /// </summary>
    private GameObject _SupportSelectViewPrefab;

    private Entity.UserQuestDto.UserQuestInfo _UserQuestInfo;
    private Entity.UserQuestDto.QuestInfo _QuestInfo;
    private Entity.UserInfoEntity.FriendInfo _FriendInfo;
    private Entity.UserInfoEntity.UserInfo _UserInfo;

    /// <summary>
    /// Item id searched for in item_list and used to build the boost image path.
    /// </summary>
    private const string _BoostItemId = "4040001";
    private const int _ReduceBoostItemNum = 1;

    /// <summary>
    /// Whether the boost is toggled on; it is sent as the ticket flag when the battle starts.
    /// </summary>
    private bool _IsBoostOn = false;

    /// <summary>
    /// 0-based index into deck_list. UpdateDeckNum reads it, and the slider receives it to set its
    /// position.
    /// </summary>
    public int _DeckIndex = 0;

    public void Init(Entity.UserQuestDto.UserQuestInfo userQuestInfo,
                     Entity.UserQuestDto.QuestInfo questInfo,
                     Entity.UserInfoEntity.FriendInfo friendInfo,
                     Entity.UserInfoEntity.UserInfo userInfo)
    {
        _UserQuestInfo = userQuestInfo;
        _QuestInfo = questInfo;
        _FriendInfo = friendInfo;
        _UserInfo = userInfo;

        Reset();
        _AP.text = "AP " +  _QuestInfo.stamina;

        string deckId = Entity.ApiCommonDto._deckId;

        int i = 0;
        // Finds the index of the stored deck id. An empty id selects deck 0 at once; otherwise the
        // last match wins, and with no match the index keeps its earlier value.
        foreach (var deckInfo in userQuestInfo.deck_list)
        {
            if(string.IsNullOrEmpty(deckId))
            {
                _DeckIndex = 0;
                break;
            }

            if(deckInfo.deck_id == deckId)
            {
                _DeckIndex = i;
            }

            i++;
        }

        // QuestPartySlider turns this 0-based index into its 1-based carousel position by adding
        // one.
        _QuestPartySlider.Init(_UserQuestInfo.deck_list, _DeckIndex);
        SetSupportMember();
        SetBoostItem();
    }

    public void OnClickToBattle()
    {
        // ダブルクリック防止策
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);

        // The quest's stamina is parsed and compared with the header's current value. If it needs
        // more, the AP-shortage view opens instead of the battle. Example: a quest cost of 10 with
        // 8 in the header is blocked, while 8 with 8 proceeds.
        if (int.Parse(_QuestInfo.stamina) > SingletonMonoBehaviourFast<CommonHeader>.Instance._stamina)
        {
            SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToApShortView(true);
        }
        else
        {
            Entity.ApiCommonDto._questId = _QuestInfo.quest_id;

            // With no support friend, both friend ids are sent as "0".
            if (_FriendInfo == null)
            {
                Entity.ApiCommonDto._friendUserId = "0";
                Entity.ApiCommonDto._friendUnitId = "0";
            }
            else
            {
                Entity.ApiCommonDto._friendUserId = _FriendInfo.user_id;
                Entity.ApiCommonDto._friendUnitId = _FriendInfo.unit_id;
            }

            // The boost state is sent as "1" or "0".
            Entity.ApiCommonDto._ticketFlag = _IsBoostOn ? "1" : "0";

            Entity.ApiCommonDto._questBackFlag = true;

            NextSceneManager._nextSceneName = "SCENE_BATTLE";
            SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
        }
    }

    /// <summary>
    /// Exactly one of the on/off buttons is shown, mirroring _IsBoostOn.
    /// </summary>
    public void OnClickBoostButton()
    {
        _IsBoostOn = !_IsBoostOn;
        _BoostOnButton.SetActive(_IsBoostOn);
        _BoostOffButton.SetActive(!_IsBoostOn);
    }

    /// <summary>
    /// Reloads user and quest data from ApiCommonDto.userQuestInfo, then shows or hides the
    /// AP-shortage view. Equal stamina counts as enough.
    /// </summary>
    public void UpdateParams()
    {
        _UserInfo = Entity.ApiCommonDto.userQuestInfo.user_info;
        _UserQuestInfo = Entity.ApiCommonDto.userQuestInfo;

        if (int.Parse(_UserInfo.stamina) >= int.Parse(_QuestInfo.stamina))
        {
            SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToApShortView(false);
        }
        else
        {
            SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToApShortView(true);
        }
    }

    public void UpdateDeckNum()
    {
        // The label shows the 1-based party number, e.g. index 0 shows PARTY 1. The deck id is
        // also stored globally and saved under quest_deck_id; an index outside deck_list throws.
        _DeckNum.GetComponent<Text>().text = $"<size=50>PARTY</size> {_DeckIndex + 1}";
        Entity.ApiCommonDto._deckId = _UserQuestInfo.deck_list[_DeckIndex].deck_id;

        PlayerPrefs.SetString("quest_deck_id", Entity.ApiCommonDto._deckId);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears the AP text, the support view and the boost image, leaving the image fully
    /// transparent with alpha 0. It does not touch the boost toggle.
    /// </summary>
    public void Reset()
    {
        _AP.text = string.Empty;

        if (null != _SupportSelectViewPrefab)
        {
            Destroy(_SupportSelectViewPrefab);
        }
        _BoostItemImage.GetComponent<RawImage>().texture = null;
        _BoostItemImage.GetComponent<RawImage>().color = new Color(1, 1, 1, 0);

        _NonSupportSelect.SetActive(false);
    }

    /// <summary>
    /// With no friend, the placeholder is shown. Otherwise a support view is created with its
    /// Button disabled, so here it only displays the friend.
    /// </summary>
    private void SetSupportMember()
    {
        if (_FriendInfo == null)
        {
            _NonSupportSelect.SetActive(true);
        }
        else
        {
            // サポートメンバー生成
            _SupportSelectViewPrefab = Instantiate(_SupportSelectView);
            _SupportSelectViewPrefab.transform.SetParent(_ParentSupportSelectView.transform, false);
            _SupportSelectViewPrefab.GetComponent<Button>().enabled = false;
            _SupportSelectViewPrefab.GetComponent<QuestSupportSelectButton>().Init(_FriendInfo);
        }
    }

    private void SetBoostItem()
    {
        // Takes the first item with the boost id. If there is none, the method returns early and
        // the description, count, toggle and image are left as they were.
        Entity.ItemEntity.ItemInfo boostItemInfo = null;
        foreach (var item in _UserQuestInfo.item_list)
        {
            if (item.item_id == _BoostItemId)
            {
                boostItemInfo = item;
                break;
            }
        }

        if(boostItemInfo == null)
        {
            return;
        }

        _BoostDescription.text = $"{boostItemInfo.item_name}を消費してこのバトルに限り下記取得を50%アップ。\nプレイヤー経験値・キャラクター経験値・ドロップアイテム・ゴールド";

        // Each build starts with the boost off.
        _IsBoostOn = false;
        _BoostOffButton.SetActive(true);
        _BoostOnButton.SetActive(false);

        _BoostItemNum.GetComponent<Text>().text = "×" + boostItemInfo.item_count;

        // With at least one item, the off button is interactable and has no grey material. With
        // zero, it is made non-interactable and greyed with the DefultGray material on both the
        // image and its text.
        if (int.Parse(boostItemInfo.item_count) >= 1)
        {
            _BoostOffButton.GetComponent<Button>().interactable = true;
            _BoostOffButton.GetComponent<Image>().material = null;
            _BoostOffButton.transform.Find("Text").GetComponent<Text>().material = null;
        }
        else
        {
            _BoostOffButton.GetComponent<Button>().interactable = false;
            _BoostOffButton.GetComponent<Image>().material = Resources.Load("Material/DefultGray") as Material;
            _BoostOffButton.transform.Find("Text").GetComponent<Text>().material = Resources.Load("Material/DefultGray") as Material;
        }

        SetImage(_BoostItemId, _BoostItemImage);
    }

    /// <summary>
    /// The boost item image path uses the item id with empty name parts, and loads through a new
    /// HttpTextureManager.
    /// </summary>
    private void SetImage(string imageId, GameObject attachObject)
    {
        string path = Manager.HttpManager.CreateContentsPath(0,
                                                            40,
                                                            imageId,
                                                            ".png",
                                                            string.Empty,
                                                            string.Empty);
        Manager.HttpTextureManager httpTextureManager = new Manager.HttpTextureManager(this);
        httpTextureManager.LoadTexture(0, path, attachObject, true, null);
    }
}
