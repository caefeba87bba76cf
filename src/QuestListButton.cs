/*
 * Sets up one quest button in a quest list and, on click, opens support selection for that quest.
 * Init clears labels through Reset and applies the quest status icons. It then locks the button
 * when the quest is not open, shows either remaining plays or the quest number, and colors the AP
 * cost red when the user's stamina is short. Status and open flag are applied independently, so a
 * quest can show both a status icon and the lock.
 */
using Entity;
using Entity.Common;
using static Entity.UserQuestDto;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestListButton : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _active;
    [SerializeField]
    private GameObject _NewIcon;
    [SerializeField]
    private GameObject _ClearIcon;
    [SerializeField]
    private GameObject _QuestImage;
    [SerializeField]
    private GameObject _QuestNumber;
    [SerializeField]
    private GameObject _QuestLast;
    [SerializeField]
    private GameObject _QuestPlayCount;
    [SerializeField]
    private GameObject _QuestName;
    [SerializeField]
    private GameObject _QuestAp;
    [SerializeField]
    private GameObject _Arrow;
    [SerializeField]
    private GameObject _Lock;
    [SerializeField]
    private GameObject _QuestDescription;

    // having animation in index 
    private int _animationInIndex;

    private const string apString = "AP. {0}";
    private const string apShortString = "<color=red>AP. {0}</color>";

    private QuestInfo _QuestInfo;
    #endregion

    #region FUNCTION
    public void Init(QuestInfo questInfo, bool isLast, int index)
    {
        _QuestInfo = questInfo;
        // Reset runs after the quest is stored. It clears icons and texts but does not touch the
        // lock, button interactability, name visibility or the play-count object.
        Reset();
        // ステータスの変更
        switch (int.Parse(_QuestInfo.quest_status))
        {
            // A LOCK status hides the name and shows the lock but leaves the button interactable;
            // only the open-flag check below disables it.
            case Const.CONST.QUEST_STATUS.LOCK:
                // 非表示
                _QuestName.gameObject.SetActive(false);
                _Lock.SetActive(true);
                break;
            case Const.CONST.QUEST_STATUS.NEW:
                // New
                _NewIcon.SetActive(true);
                break;
            case Const.CONST.QUEST_STATUS.NOMAL:
                break;
            case Const.CONST.QUEST_STATUS.CLEAR:
                // Clear
                _ClearIcon.SetActive(true);
                break;
            default:
                break;
        }


        // open_flagの状態から表示変更
        if (!_QuestInfo.quest_open)
        {
            _QuestName.gameObject.SetActive(false);
            _Lock.SetActive(true);
            gameObject.GetComponent<Button>().interactable = false;
        }

        // 挑戦回数表示
        if (_QuestLast != null && _QuestInfo.max_play_count != string.Empty)
        {
            _QuestLast.SetActive(true);
            int nowCount = int.Parse(_QuestInfo.play_count);
            int maxCount = int.Parse(_QuestInfo.max_play_count);
            int plusNum = maxCount - nowCount;
            _QuestPlayCount.GetComponent<Text>().text = plusNum + "/" + _QuestInfo.max_play_count;
        }
        else
        {
            _QuestNumber.GetComponent<Text>().text = _QuestInfo.quest_no;
        }




        _QuestName.GetComponent<Text>().text = _QuestInfo.quest_title;
        _QuestDescription.GetComponent<Text>().text = _QuestInfo.description;

        // スタミナが足りない場合は表示に変更を加える
        if (int.Parse(SingletonMonoBehaviourFast<QuestSceneManager>.Instance._UserInfo.stamina) >= int.Parse(_QuestInfo.stamina))
        {
            _QuestAp.GetComponent<Text>().text = string.Format(apString, _QuestInfo.stamina);
        }
        else
        {
            _QuestAp.GetComponent<Text>().text = string.Format(apShortString, _QuestInfo.stamina);
        }

        // Every button except the last shows the arrow toward the next one.
        if (!isLast)
        {
            _Arrow.SetActive(true);
        }

        _animationInIndex = index;
        _active.SetActive(true);
        // The tween on the active object is turned off at setup; the index is only stored here.
        _active.GetComponent<uTools.uTweenPosition>().enabled = false;

    }

    public void Reset()
    {
        _NewIcon.SetActive(false);
        _ClearIcon.SetActive(false);
        _Arrow.SetActive(false);
        _QuestNumber.GetComponent<Text>().text = string.Empty;
        _QuestName.GetComponent<Text>().text = string.Empty;
        _QuestDescription.GetComponent<Text>().text = string.Empty;
        _QuestAp.GetComponent<Text>().text = string.Empty;


    }

    public void OnClickButton()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // サポート選択に移行する
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToSupportSelectView(_QuestInfo);

    }
    #endregion

}
