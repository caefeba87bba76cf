/*
 * Places a quest group marker on the map at the coordinates given in its data and opens that
 * group's quest list when tapped. The emphasis circle is switched from outside through
 * ActiveEmphasisCircle.
 */
using Entity;
using Entity.Common;
using static Entity.UserQuestDto;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestMapPointerButton : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _EmphasisCircle;
    private QuestGroupInfo _QuestGroupInfo;

    #endregion

    #region FUNCTION
    public void Init(QuestGroupInfo questGroupInfo,int index)
    {
        _QuestGroupInfo = questGroupInfo;
        Reset();

        Vector3 pos = gameObject.GetComponent<RectTransform>().localPosition;

        //座標を受け取ったデータ通りの場所に
        try
        {
            var position_x = questGroupInfo.x_position;
            var position_y = questGroupInfo.y_position; 
            // The coordinates are local to the parent RectTransform, with z set to 0.
            gameObject.GetComponent<RectTransform>().localPosition = new Vector3(position_x,position_y,0);
        }
        catch(System.Exception)
        {
            // Any failure is logged with the group info and rethrown, so setup stops at this
            // marker.
            Debug.Log(questGroupInfo + ": positionパースエラー");
            throw;
        }
       

    }

    public void Reset()
    {
        Vector3 pos = gameObject.GetComponent<RectTransform>().localPosition;
        pos = new Vector3(0, 0 , 0);
        
    }

    public void OnClickButton()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // The stored group info is handed to the map view singleton to open its quest list.
        QuestMapView.Instance.ToQuestListView(_QuestGroupInfo);

    }

    public void ActiveEmphasisCircle(bool active)
    {
        _EmphasisCircle.SetActive(active);
    }
    #endregion
}
