/*
 * Builds the three story lists of the collection screen: main, per-character and per-event. The
 * source is the collection's story_list. In it, a CHARA or EVENT entry is keyed by quest_group_id
 * and holds its episodes in its own nested story_list. Each list creates views under its own root
 * and tracks them in its own field, so the matching Clear method can destroy them before a
 * rebuild. Tapping an episode asks for confirmation and records ApiCommonDto._storyId. PlayStory
 * then names this scene as the return target and moves to the story scene. On return,
 * StoryEndPlayAction uses _storyId to reopen the matching tab and list.
 */
using Entity;
using static Entity.UserListDto;
using static Entity.UnitEntity;
using Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Entity.ApiCommonDto;

public class CollectionSceneStoryController : MonoBehaviour {

    /// <summary>
    /// Each value is compared as a string against story_type_id, so MAIN matches "1", CHARA "2" and
    /// EVENT "3".
    /// </summary>
    public enum StoryType
    {
        MAIN = 1,   //メインストーリー
        CHARA = 2,  //キャラストーリー
        EVENT = 3,  //イベントストーリー
    };

    [SerializeField]
    CollectionStoryView itemPrefab;

    [SerializeField]
    GameObject itemPrefabEventBanner;

    [SerializeField]
    GameObject itemRoot;

    [SerializeField]
    ToggleGroup toggleGroup;

    [SerializeField]
    UnitItemView characterPrefab;

    [SerializeField]
    GameObject characterStoryList;

    [SerializeField]
    GameObject characterStoryListRoot;

    [SerializeField]
    GameObject characterList;


    [SerializeField]
    GameObject unitItemViewCtrl;


    [SerializeField]
    GameObject eventBannerPrefab;


    [SerializeField]
    GameObject eventList;

    [SerializeField]
    GameObject eventListRoot;

    [SerializeField]
    GameObject eventStory;

    [SerializeField]
    GameObject eventStoryListRoot;


    [SerializeField]
    Toggle mainStoryToggle;  // メインストーリーのトグル（初期表示用）

    [SerializeField]
    Toggle charaStoryToggle;  // キャラストーリーへ挑戦ページに遷移する用のトグル

    [SerializeField]
    Toggle eventStoryToggle;  // イベントストーリーへ挑戦ページに遷移する用のトグル

    private int sortingMode;
    private int sortingOrder;
    /// <summary>
    /// Each list holds the views of one root: main stories, the chosen character's stories, the
    /// chosen event's stories, and the event banners.
    /// </summary>
    private List<CollectionStoryView> child = new List<CollectionStoryView>();
    private List<CollectionStoryView> unitStory_child = new List<CollectionStoryView>();
    private List<CollectionStoryView> eventStory_child = new List<CollectionStoryView>();
    private List<EventBannerView> event_child = new List<EventBannerView>();

    /// <summary>
    /// These are set by a character toggle, an event banner click or StoryEndPlayAction, and read
    /// by the two episode-list builders.
    /// </summary>
    private string selectedUnitId;
    private string selectedEventId;

    /// <summary>
    /// Shown when RefreshEventList creates no banner.
    /// </summary>
    [SerializeField]
    GameObject _emptyEventListMessage;

    private List<UnitInfo> unit_list;
    public List<StoryInfo> charaStoryInfoList;
    public List<StoryInfo> eventStoryList;
    public List<StoryInfo> testStoryList;


    /// <summary>
    /// Rebuilds the main story list from top-level entries in story_list order. Their nested lists
    /// are not read.
    /// </summary>
    public void Refresh()
    {
        // The old views are destroyed first, so repeated calls do not stack duplicates.
        ListClear();
        //メインストーリーだけ取る
        foreach (StoryInfo story in ApiCommonDto.userCollectionInfo.story_list)
        {
            if (story.story_type_id != ((int)StoryType.MAIN).ToString())
            {
                continue;
            }

            var prefab = Instantiate(itemPrefab.gameObject);
            prefab.transform.SetParent(itemRoot.transform, false);
            prefab.transform.localScale = new Vector3(1, 1, 1);
            var view = prefab.GetComponent<CollectionStoryView>();
            view.SetData(story);
            // child was emptied above, so only the first main story added gets the arrow.
            if (child.Count == 0)
            {
                view.arrow.gameObject.SetActive(true);
            }
            child.Add(view);

            // The closure captures this iteration's story, so every button confirms and records
            // its own entry.
            prefab.GetComponent<Button>().onClick.AddListener(() =>
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", story.name + "を再生します", PlayStory, PopUpCancel, true, "OK", "キャンセル");
                ApiCommonDto._storyId = story.story_id;
            });
        }

    }

    public void OpenFilterDialog()
    {
        SingletonMonoBehaviourFast<UnitFilterController>.Instance.Ctrl.OpenWindow("CollectionCharaStory", RefreshCharacterList);
    }



    // キャラストーリー用の絞込み
    public void RefreshCharacterList()
    {
        // Uses the character-story filter key, which is separate from the character page's key, so
        // each page keeps its own filter settings.
        List<UnitInfo> unit_list = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetDataListSortAndFilter("CollectionCharaStory", ApiCommonDto.userCollectionInfo.unit_list);

        ItemViewToggleStatusType toggleStatusType = SingletonMonoBehaviourFast<UnitFilterController>.Instance.GetToggleStatusType();

        unitItemViewCtrl.GetComponent<ItemViewOnUpdateItem>().ClearItemData();

        int index = 0;
        foreach (UnitInfo unit in unit_list)
        {
            StoryInfo CharaStoryInfo = null;
            // This is a linear scan of every story for each unit. If several CHARA entries share a
            // unit id, the last one wins.
            foreach (StoryInfo story in SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.userCollectionInfo.story_list)
            {
                if (story.quest_group_id == unit.unit_id)
                {
                    if (story.story_type_id == ((int)StoryType.CHARA).ToString())
                    {
                        CharaStoryInfo = story;
                    }
                }
            }

            // Units without a character story are skipped before index is used, so the indices
            // passed to AddItemData stay contiguous.
            if (CharaStoryInfo == null || CharaStoryInfo.story_list == null)
            {
                continue;
            }

            var itemData = new ItemViewOnUpdateItem.ItemData();
            itemData.unitInfo = unit;
            itemData.toggleStatusType = toggleStatusType;
            // Switching on a character hides the character grid and shows that character's
            // episodes.
            itemData.ToggleEvent = new UnityEngine.Events.UnityAction<bool>((bool isOn) => {
                if (isOn == true)
                {
                    this.selectedUnitId = unit.unit_id;
                    this.characterStoryList.SetActive(true);
                    this.characterList.SetActive(false);
                    this.RefreshCharacterStoryList();
                }
            });

            this.unitItemViewCtrl.GetComponent<ItemViewOnUpdateItem>().AddItemData(index, itemData);

            index++;
        }

        this.unitItemViewCtrl.GetComponent<ItemViewOnUpdateItem>().CreateList(ItemViewOnUpdateItem.Type.Unit, 5, 0, string.Empty);
    }


    public void RefreshCharacterStoryList()
    {
        CharaStoryListClear();
        List<StoryInfo> result = null;
        foreach (StoryInfo story in SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.userCollectionInfo.story_list)
        {
            if (story.quest_group_id == selectedUnitId)
            {
                if (story.story_type_id == ((int)StoryType.CHARA).ToString())
                {
                    result = story.story_list;
                }
            }
        }
        // With no CHARA entry for selectedUnitId, the list stays empty, because it was cleared
        // above.
        if (result == null)
        {
            return;
        }
        // Newest first by numeric id: "3", "12", "7" become 12, 7, 3, so the arrow marks episode
        // 12.
        var unitStoryInfo = result.OrderByDescending((a) => int.Parse(a.story_id));

        int index = 0;
        foreach (StoryInfo story in unitStoryInfo)
        {
            var prefab = Instantiate(itemPrefab.gameObject);
            prefab.transform.SetParent(this.characterStoryListRoot.transform, false);
            prefab.transform.localScale = new Vector3(1, 1, 1);
            var view = prefab.GetComponent<CollectionStoryView>();
            view.SetData(story);
            unitStory_child.Add(view);
            if (index == 0)
            {
                view.arrow.gameObject.SetActive(true);
            }

            prefab.GetComponent<Button>().onClick.AddListener(() =>
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", story.name + "を再生します", PlayStory, PopUpCancel, true, "OK", "キャンセル");
                ApiCommonDto._storyId = story.story_id;
            });

            index++;
        }
    }

    public void RefreshEventList()
    {
        EventViewListClear();

        // The whole story_list is sorted before filtering, so event banners appear with the
        // highest story_id first.
        var eventInfo = SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.userCollectionInfo.story_list.OrderByDescending((a) => int.Parse(a.story_id));

        bool isEmpty = true;
        foreach (StoryInfo story in eventInfo)
        {
            if (story.story_type_id != ((int)StoryType.EVENT).ToString())
            {
                continue;
            }
            // Events without episodes get no banner, and they keep isEmpty true.
            if (story.story_list == null)
            {
                continue;
            }

            // Instantiate copies the template's active state, so the copy is switched on
            // explicitly.
            var prefab = Instantiate(itemPrefabEventBanner.gameObject);
            prefab.SetActive(true);
            prefab.transform.SetParent(this.eventListRoot.transform, false);
            prefab.transform.localScale = new Vector3(1, 1, 1);

            var view = prefab.GetComponent<EventBannerView>();
            view.SetData(story.title, story.quest_group_id);
            view.Refresh();
            event_child.Add(view);

            // A banner click records the event, swaps the banner list for the episode list and
            // builds it.
            prefab.GetComponent<Button>().onClick.AddListener(() =>
            {
                this.selectedEventId = story.quest_group_id;
                this.eventList.SetActive(false);
                this.eventStory.SetActive(true);
                this.RefreshEventStoryList();
            });

            // One visible banner is enough to hide the empty-list message.
            isEmpty = false;
        }

        //空だったら、表示を切り替え
        _emptyEventListMessage.SetActive(isEmpty);
    }

    public void RefreshEventStoryList()
    {
        Debug.LogWarning("イベントRefreshEventStoryList()");
        // Works like RefreshCharacterStoryList, but it matches EVENT entries by selectedEventId
        // and fills the event episode root.
        EventStoryListClear();
        List<StoryInfo> result = null;
        foreach (StoryInfo story in SingletonMonoBehaviourFast<CollectionSceneManager>.Instance.userCollectionInfo.story_list)
        {
            if (story.quest_group_id == selectedEventId)
            {
                if (story.story_type_id == ((int)StoryType.EVENT).ToString())
                {
                    result = story.story_list;
                }
            }
        }
        if (result == null)
        {
            return;
        }
        // Sorted newest first by numeric story_id; a non-numeric id throws.
        var eventStoryInfo = result.OrderByDescending((a) => int.Parse(a.story_id));

        int index = 0;
        foreach (StoryInfo story in eventStoryInfo)
        {
            var prefab = Instantiate(itemPrefab.gameObject);
            prefab.transform.SetParent(this.eventStoryListRoot.transform, false);
            prefab.transform.localScale = new Vector3(1, 1, 1);
            var view = prefab.GetComponent<CollectionStoryView>();
            view.SetData(story);
            eventStory_child.Add(view);
            if (index == 0)
            {
                view.arrow.gameObject.SetActive(true);
            }

            prefab.GetComponent<Button>().onClick.AddListener(() =>
            {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", story.name + "を再生します", PlayStory, PopUpCancel, true, "OK", "キャンセル");
            ApiCommonDto._storyId = story.story_id;
            });

            index++;
        }
    }

    /// <summary>
    /// This is the popup's OK action. The scene name stored first tells the story scene where to
    /// return.
    /// </summary>
    private void PlayStory()
    {
        Entity.ApiCommonDto._storyToSceneName = "SCENE_COLLECTION";
        NextSceneManager._nextSceneName = "SCENE_STORY";
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    //初期化用
    public void ListClear()
    {
        // Destroy only takes effect at frame end, but the list is emptied at once, so a second
        // call does not destroy the same views again.
        foreach (CollectionStoryView child in child)
        {
            Destroy(child.gameObject);
        }
        child.Clear();
    }

    public void CharaStoryListClear()
    {
        foreach (CollectionStoryView child in unitStory_child)
        {
            Destroy(child.gameObject);
        }
        unitStory_child.Clear();
    }


    public void EventViewListClear()
    {
        foreach (EventBannerView child in event_child)
        {
            Destroy(child.gameObject);
        }
        event_child.Clear();
    }

    public void EventStoryListClear()
    {
        foreach (CollectionStoryView child in eventStory_child)
        {
            Destroy(child.gameObject);
        }
        eventStory_child.Clear();
    }

    public void StoryEndPlayAction()
    {
        // The story's own entry, or the character or event entry whose list holds it. With no match,
        // nothing is restored.
        StoryInfo findStoryInfo = ApiCommonDto.userCollectionInfo.story_list.Find(x => x.story_id == ApiCommonDto._storyId || (x.story_list != null && x.story_list.Exists(c => c.story_id == ApiCommonDto._storyId)));
        if (findStoryInfo == null)
        {
            return;
        }

        // A non-numeric story_type_id throws here. A type outside 1 to 3 switches no tab.
        switch (Int32.Parse(findStoryInfo.story_type_id))
        {
            //メインストーリー
            case (int)StoryType.MAIN:
                mainStoryToggle.isOn = true;
                Refresh();
                break;

            //キャラストーリー
            case (int)StoryType.CHARA:
                charaStoryToggle.isOn = true;
                // The tab is switched on, then the group id is restored before the episode list
                // rebuild reads it.
                selectedUnitId = findStoryInfo.quest_group_id;
                RefreshCharacterStoryList();
                break;

            //イベントストーリー
            case (int)StoryType.EVENT:
                eventStoryToggle.isOn = true;
                selectedEventId = findStoryInfo.quest_group_id;
                RefreshEventStoryList();
                break;
        }

        // Cleared after the restore, so a later Start does not treat the scene as a return from a
        // story.
        ApiCommonDto._storyId = string.Empty;
    }

    private void PopUpCancel()
    {
    }

    //デバッグ用
    private StoryInfo TestStoryInfoList(int index,int groupId)
    {
        // Builds a dummy EVENT entry with no nested story_list, so RefreshEventList would skip it.
        StoryInfo result = new StoryInfo()
        {
            aduld_flag = "0",
            name = "イベントName" + index.ToString(),
            title = "イベントTitle" + index.ToString(),
            story_type_id = ((int)StoryType.EVENT).ToString(),
            quest_id = index.ToString(),
            quest_no = index.ToString(),
            story_id = index.ToString(),
            quest_group_id = groupId.ToString()
        };
        return result;
    }

}
