/*
 * Fills one row of the mission list from a MissionInfo record and handles that row's buttons. Init
 * must run first: it stores the record in _data, which the receive and challenge handlers later
 * pass on to MissionView and CommonLink. The record's mission_status picks which of three buttons
 * is visible. The reward's file_type_id picks which CommonIconView setter draws the reward icon on
 * this same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanel : MonoBehaviour
{
    [SerializeField] private GameObject _titleText;
    [SerializeField] private GameObject _rewardText;
    [SerializeField] private GameObject _rateText;

    [SerializeField] private GameObject _ChallengeButton;
    [SerializeField] private GameObject _ReceiveButton;
    [SerializeField] private GameObject _alreadyReceivedButton;

    /// <summary>
    /// Record given to the last Init call; it stays null until then, so both button handlers depend
    /// on Init having run.
    /// </summary>
    private Entity.UserMissionDto.MissionInfo _data;


    /// <summary>
    /// 各ミッションを初期化する
    /// </summary>
    /// <param name="info"></param>
    public void Init(Entity.UserMissionDto.MissionInfo info)
    {

        _data = info;

        _titleText.GetComponent<Text>().text = info.title;
        // Cleared first so that a reused row shows no old reward name when reward_list is null.
        _rewardText.GetComponent<Text>().text = string.Empty;
        if(info.reward_list != null)
        {
            _rewardText.GetComponent<Text>().text = info.reward_list.reward_name;
        }
        // Unity rich text: with complete_count 3 and mission_count 5 this gives
        // "<size=90>3</size>/5", which changes the font size of the first number only.
        _rateText.GetComponent<Text>().text = "<size=90>" + info.complete_count + "</size>/" + info.mission_count;
        // Status 0 shows the challenge button, 1 the receive button and 2 the already-received
        // button. Any other value leaves all three buttons as they were.
        switch (info.mission_status) {
            case 0:
                _ChallengeButton.SetActive(true);
                _ReceiveButton.SetActive(false);
                _alreadyReceivedButton.SetActive(false);
                break;
            case 1:
                _ChallengeButton.SetActive(false);
                _ReceiveButton.SetActive(true);
                _alreadyReceivedButton.SetActive(false);
                break;
            case 2:
                _ChallengeButton.SetActive(false);
                _ReceiveButton.SetActive(false);
                _alreadyReceivedButton.SetActive(true);
                break;
        }

        if (info.reward_list != null)
        {
            // Types 10, 30 and 40 draw a unit, weapon or item icon. Other types leave the icon as
            // it was.
            switch (info.reward_list.file_type_id) {
                case 10:
                    this.gameObject.GetComponent<CommonIconView>().SetUnitIcon(info.reward_list.image_id, info.reward_list.rarity, info.reward_list.attribute_id, "0", true);
                    break;
                case 30:
                    this.gameObject.GetComponent<CommonIconView>().SetWeaponIcon(info.reward_list.image_id, info.reward_list.rarity, info.reward_list.attribute_id, "0", true);
                    break;
                case 40:
                    this.gameObject.GetComponent<CommonIconView>().SetItemIcon(info.reward_list.image_id, info.reward_list.rarity, true);
                    break;
            }
        }

    }

    /// <summary>
    /// 受け取りボタン
    /// </summary>
    public void OnReceiveButton()
    {

        // When ClickManager rejects the click, the tap is ignored and neither the sound nor the
        // reward request happens.
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
        {
            return;
        }
        SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue((int)Manager.CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        SingletonMonoBehaviourFast<MissionView>.Instance.GetMissionReward(_data);

    }

    /// <summary>
    /// 挑戦ボタン
    /// </summary>
    public void OnChallengeButton()
    {
        SingletonMonoBehaviourFast<CommonLink>.Instance.LinkButton(_data.link_type_id,string.Empty);
    }
}
