/*
 * Builds the story map screen from userQuestMapInfo, with one QuestMapListButton per map and one
 * pointer button per unlocked quest group. The footer is set to STORY. Init resets before
 * creating, so items never pile up across calls. ToQuestListView updates the group held by
 * QuestSceneManager and posts UserQuestApi.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class QuestMapView : SingletonMonoBehaviourFast<QuestMapView>
{
    [SerializeField] private GameObject _QuestCommonFooterText;
    [SerializeField] private GameObject _QuestMapListButton;
    [SerializeField] private GameObject _ParentQuestMapListButton;
    [SerializeField] private GameObject _QuestMapPointerButton;
    [SerializeField] private GameObject _ParentQuestMapPointerButton;

    /// <summary>
    /// Map buttons and pointer buttons are tracked in separate lists, but Reset destroys and clears
    /// both.
    /// </summary>
    private List<GameObject> _QuestMapList = new List<GameObject>();
    private List<GameObject> _QuestMapPointerList = new List<GameObject>();

    public void Init()
    {                
        Reset();
        _QuestCommonFooterText.GetComponent<Text>().text = "STORY";
        CreateMapList();
        CreateMapPointer();
    }

    public void Reset()
    {
        foreach(var _ in _QuestMapList)
        {
            Destroy(_);
        }

        foreach (var _ in _QuestMapPointerList)
        {
            Destroy(_);
        }

        _QuestMapList.Clear();
        _QuestMapPointerList.Clear();
    }

    /// <summary>
    /// Unlike QuestEventView.OnClickBannerButton, this copies only title and open_schedule into the
    /// group object QuestSceneManager already holds instead of replacing it. That object must
    /// therefore already exist.
    /// </summary>
    public void ToQuestListView(Entity.UserQuestDto.QuestGroupInfo questGroupInfo)
    {
        Entity.ApiCommonDto._questGroupId = questGroupInfo.quest_group_id;
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.title = questGroupInfo.title;
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.open_schedule = questGroupInfo.open_schedule;

        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.GetComponent<UserQuestApi>().PostData();
    }

    private void CreateMapList()
    {
        // Counts the maps whose open_flag is "1".
        int openedMapNum = Entity.ApiCommonDto.userQuestMapInfo.map_list.Where(mapInfo => mapInfo.open_flag == "1").Count();

        int i = 0;
        foreach (var mapInfo in Entity.ApiCommonDto.userQuestMapInfo.map_list)
        {
            i++;

            GameObject questMapListButton = Instantiate(_QuestMapListButton);
            questMapListButton.transform.SetParent(_ParentQuestMapListButton.transform, false);
            bool isLast = Entity.ApiCommonDto.userQuestMapInfo.map_list.Count <= i;
            // i is 1-based, and isOpened is true once i reaches the open count. Example: with 4
            // maps and 2 open, i = 1 gives false and i = 2, 3, 4 give true. isLast is true only
            // for the final map.
            bool isOpened = openedMapNum <= i;
            questMapListButton.SetActive(true);
            questMapListButton.GetComponent<QuestMapListButton>().Init(mapInfo, isLast, isOpened);


            _QuestMapList.Add(questMapListButton);
        }
    }

    /// <summary>
    /// Groups with open_flag "0" get no pointer, and num counts only the pointers created, starting
    /// at 0. The component of the last pointer created is kept so that only it gets the emphasis
    /// circle; with no unlocked groups, none is shown.
    /// </summary>
    private void CreateMapPointer()
    {
        // Mapポインタ生成
        QuestMapPointerButton questMapPointerButtonComponent = null;
        int num = 0;
        foreach (var questGroupInfo in Entity.ApiCommonDto.userQuestMapInfo.quest_group_list)
        {
            if (questGroupInfo.open_flag == "0")
            {
                continue;
            }

            GameObject questMapListButton = Instantiate(_QuestMapPointerButton);
            questMapListButton.transform.SetParent(_ParentQuestMapPointerButton.transform, false);
            questMapListButton.SetActive(true);
            questMapListButton.GetComponent<QuestMapPointerButton>().Init(questGroupInfo, num);

            _QuestMapPointerList.Add(questMapListButton);

            questMapPointerButtonComponent = questMapListButton.GetComponent<QuestMapPointerButton>();
            num++;
        }

        if(null != questMapPointerButtonComponent)
        {
            questMapPointerButtonComponent.ActiveEmphasisCircle(true);
        }
    }
}
