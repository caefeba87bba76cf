/*
 * Lists the quests of the group chosen on the event or map screen. Init destroys the previous
 * buttons, takes the title from QuestSceneManager._QuestGroupInfo and creates one QuestListButton
 * per entry of userQuestInfo.quest_list. Unless the view type is the normal one, it also shows the
 * side menu with the current tab highlighted. A side-menu tap stores the new tab and returns to
 * the event view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestListView : SingletonMonoBehaviourFast<QuestListView>
{
    [SerializeField] private Text _QuestTitle;
    [SerializeField] private GameObject _QuestListButton;
    [SerializeField] private GameObject _ParentQuestListButton;
    [SerializeField] private GameObject _SideMenuView;
    [SerializeField] private GameObject _SideMenuMaterialCurrent;
    [SerializeField] private GameObject _SideMenuBossCurrent;
    [SerializeField] private GameObject _SideMenuCharacterCurrent;
    [SerializeField] private GameObject _SideMenuEventCurrent;

    /// <summary>
    /// Buttons created by the last Init; Reset destroys and clears them.
    /// </summary>
    private List<GameObject> _QuestListButtonList = new List<GameObject>();

    public void Init()
    {
        Reset();

        _QuestTitle.text = SingletonMonoBehaviourFast<QuestSceneManager>.Instance._QuestGroupInfo.title;

        // i is 1-based because it is incremented before use, so the first button gets 1 and the
        // last gets quest_list.Count. isLastButton becomes true only at that last position; e.g.
        // with 3 quests only the third button is marked last.
        int i = 0;

        foreach(var questInfo in Entity.ApiCommonDto.userQuestInfo.quest_list)
        {
            i++;
            GameObject questListButton = Instantiate(_QuestListButton);
            questListButton.transform.SetParent(_ParentQuestListButton.transform, false);
            questListButton.SetActive(true);
            bool isLastButton = Entity.ApiCommonDto.userQuestInfo.quest_list.Count <= i;
            questListButton.GetComponent<QuestListButton>().Init(questInfo, isLastButton, i);

            _QuestListButtonList.Add(questListButton);
        }        

        if(Entity.ApiCommonDto.questViewTypeId != (int)QuestType.QUEST_NORMAL)
        {
            SetSideMenu();   
        }    
    }

    /// <summary>
    /// Stores the tab in questTabTypeId, which QuestEventView.Init reads to choose what to build.
    /// The common menu's button action is cleared before going back to the event view.
    /// </summary>
    public void OnClickSideMenu(int questTabTypeId)
    {
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-System", 102);
        Entity.ApiCommonDto.questTabTypeId = questTabTypeId;

        SingletonMonoBehaviourFast<CommonMenuView>.Instance.RemoveButtonAction();
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.BackToEventView();
    }

    public void Reset()
    {
        foreach(var _ in _QuestListButtonList)
        {
            Destroy(_);
        }
        _QuestListButtonList.Clear();

        // The side menu starts hidden here; only SetSideMenu shows it again.
        _SideMenuView.SetActive(false);
        _SideMenuMaterialCurrent.SetActive(false);
        _SideMenuBossCurrent.SetActive(false);
        _SideMenuCharacterCurrent.SetActive(false);
        _SideMenuEventCurrent.SetActive(false);
    }

    private void SetSideMenu()
    {
        _SideMenuView.SetActive(true);

        switch(Entity.ApiCommonDto.questTabTypeId)
        {
            case (int)QuestTabType.MATERIAL:
                _SideMenuMaterialCurrent.SetActive(true);
                break;
            case (int)QuestTabType.BOSS:
                _SideMenuBossCurrent.SetActive(true);
                break;
            case (int)QuestTabType.CHARACTER:
                _SideMenuCharacterCurrent.SetActive(true);
                break;
            case (int)QuestTabType.EVENT:
                _SideMenuEventCurrent.SetActive(true);
                break;
        }
    }

}
