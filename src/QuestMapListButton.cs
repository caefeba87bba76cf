/*
 * Shows one chapter entry in the map list and switches the quest screen to that chapter on click.
 * Init picks open or unknown backgrounds and arrows from the chapter's open flag. It also marks
 * the entry matching the scene manager's selected chapter. A click stores the chapter id both in
 * the scene manager and in PlayerPrefs before opening the quest menu.
 */
using Entity;
using Entity.Common;
using static Entity.UserQuestDto;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestMapListButton : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private Text _Text;
    [SerializeField]
    private GameObject _ActiveBg;
    [SerializeField]
    private GameObject _ActiveArrow;
    [SerializeField]
    private GameObject _UnknownBg;
    [SerializeField]
    private GameObject _UnknownArrow;
    [SerializeField]
    private GameObject _CurrentImage;

    private MapInfo _MapInfo;
    public bool _IsOpenLast;
    #endregion

    #region FUNCTION
    public void Init(MapInfo mapInfo, bool isLast, bool isOpenLast)
    {
        _MapInfo = mapInfo;
        Reset();

        if (_MapInfo.open_flag == Const.CONST.MAP_POINTER.OPEN)
        {
            _Text.text = _MapInfo.chapter_name;
            _ActiveBg.SetActive(true);

            // For the last opened chapter, the arrow toward the next entry uses the unknown style.
            if (isOpenLast)
            {
                _UnknownArrow.SetActive(true);
            }
            else
            {
                _ActiveArrow.SetActive(true);
            }
        }
        else
        {
            _UnknownBg.SetActive(true);
            _UnknownArrow.SetActive(true);
        }

        // The final entry shows no arrow at all, overriding both branches above.
        if (isLast)
        {
            _ActiveArrow.SetActive(false);
            _UnknownArrow.SetActive(false);
        }

        // 現在のアイコンを表示する
        if (SingletonMonoBehaviourFast<QuestSceneManager>.Instance._SelectChapterId == _MapInfo.chapter_id)
        {
            _CurrentImage.SetActive(true);
        }

    }

    public void Reset()
    {
        _Text.text = string.Empty;
        _ActiveBg.SetActive(false);
        _ActiveArrow.SetActive(false);
        _UnknownBg.SetActive(false);
        _UnknownArrow.SetActive(false);
        _CurrentImage.SetActive(false);
    }

    public void OnClickButton()
    {
        //OPENではなかったら処理を行わない
        if(_MapInfo.open_flag == Const.CONST.MAP_POINTER.CLOSE)
        {
            // Only CLOSE blocks the click; any other open_flag value proceeds.
            return;
        }


        SingletonMonoBehaviourFast<QuestSceneManager>.Instance._SelectChapterId = _MapInfo.chapter_id;
        PlayerPrefs.SetString(Const.CONST.PLAYER_PREFERENCES_KEY.QUEST_CHAPTER_ID, _MapInfo.chapter_id);
        // Save writes the preference to disk, so the chapter choice survives a restart.
        PlayerPrefs.Save();

        SingletonMonoBehaviourFast<GlobalMenu>.Instance.OnQuest();

    }
    #endregion
}
