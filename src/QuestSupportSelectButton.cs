/*
 * Shows one friend as a support candidate, with ranks, names, last login and unit image, and
 * passes that friend to party selection on click.
 */
using Entity;
using Entity.Common;
using Manager;
using UnityEngine;
using UnityEngine.UI;

public class QuestSupportSelectButton : MonoBehaviour
{
    #region FIELD
    [SerializeField]
    private GameObject _CharacterImage;
    [SerializeField]
    private Text _Rank;
    [SerializeField]
    private Text _PlayerName;
    [SerializeField]
    private Text _Lv;
    [SerializeField]
    private Text _CharacterName;
    [SerializeField]
    private GameObject _FriendIcon;
    [SerializeField]
    private Text _LoginTime;

    private UserInfoEntity.FriendInfo _FriendInfo;
    #endregion
    #region FUNCTION
    public void Init(UserInfoEntity.FriendInfo friendInfo)
    {
        _FriendInfo = friendInfo;
        _Rank.text = _FriendInfo.player_lv;
        _PlayerName.text = _FriendInfo.user_name;
        _Lv.text = _FriendInfo.unit_lv;
        _CharacterName.text = _FriendInfo.unit_name;
        _LoginTime.text = _FriendInfo.login_date;

        // The friend icon is shown only for status 3. It is never hidden here, because there is no
        // reset step.
        if (friendInfo.status == 3)
        {
            _FriendIcon.SetActive(true);
        }

        SetImage(_FriendInfo.unit_id, _CharacterImage);
    }

    public void OnClick()
    {
        CriSoundManager.Instance.PlayCue(2, "CS-SE-System", 102);

        // The stored friend info goes to the scene manager, which performs the view change.
        SingletonMonoBehaviourFast<QuestSceneManager>.Instance.ToPartySelectView(_FriendInfo);

    }

    /// <summary>
    /// アイコン画像をセットする
    /// </summary>
    private void SetImage(string imageId, GameObject attachObject)
    {
        // The unit image URL passes the unit id twice and adds the "_quest" suffix.
        var url = HttpManager.CreateContentsPath(
            0,
            Const.CONST.FILE_TYPE.UNIT,
            imageId,
            Const.CONST.FILE_EXTENSION.IMAGE,
            imageId,
            "_quest");

        new HttpTextureManager(this).LoadTexture(0, url, attachObject, true, null);
    }
    #endregion
}
