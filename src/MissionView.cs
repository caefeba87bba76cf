/*
 * Runs the mission screen: a tab for each PANEL_STATE_ID, a scrolling mission list, the badges for
 * each tab, and reward claims. Init takes the tab's list from ApiCommonDto.userMissionInfo into
 * _missionPanelObjectList and resets the scroll; the tab buttons call it with their own id.
 * Rewards are claimed one mission at a time. GetMissionReward or OnGetMissionRewardAll fills
 * _missionApiSendList, and MissionRewardApiSend posts the entry at _nowRewardSendApiCount.
 * MissionRewardApiSuccessCallBack then advances the counter and either schedules the next post or
 * shows the results and rebuilds the current tab.
 */
using Entity;
using Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MissionView : SingletonMonoBehaviourFast<MissionView>
{
    /// <summary>
    /// The int of each value is also the index into mission_list, _buttonSelectObjects and
    /// _presentBadgeList, so both object lists need one entry per value.
    /// </summary>
    public enum PANEL_STATE_ID
    {
        MISSION = 0,       // ミッション
        DAILY,             // デイリー
        WEEKLY,            // ウィークリー
        EVENT             // イベント
    }

    /// <summary>
    /// ゲーム内でのパネルの状態ステータス
    /// </summary>

    private PANEL_STATE_ID _stateID;

    /// <summary>
    /// ミッションの各コンテンツがセットされるコンテンツオブジェクト
    /// </summary>
    [SerializeField] private GameObject _contentsObject;

    /// <summary>
    /// 報酬のコンテンツがセットされるコンテンツオブジェクト
    /// </summary>
    [SerializeField] private GameObject _contentsRewardObject;

    /// <summary>
    /// 選択げーうジェクト
    /// </summary>
    [SerializeField] private GameObject _selectObject;

    /// <summary>
    /// 報酬受け取り結果画面パネルオブジェクト
    /// </summary>
    [SerializeField] private GameObject _getRewardPanel;

    /// <summary>
    /// ボタン選択オブジェクトリスト
    /// </summary>
    [SerializeField] private List<GameObject> _buttonSelectObjects;

    /// <summary>
    /// シーンタイトルテキスト
    /// </summary>
    [SerializeField] private GameObject _sceneTitleText;

    /// <summary>
    /// フッター説明文章
    /// </summary>
    [SerializeField] private GameObject _footerDescriptionText;

    /// <summary>
    /// ミッションリスト
    /// </summary>
    public List<UserMissionDto.MissionInfo> _missionPanelObjectList = new List<UserMissionDto.MissionInfo>();
    /// <summary>
    /// Missions whose rewards are being claimed or were claimed last, in posting order. It is
    /// cleared only when a new claim starts, so MissionRewardOnUpdateItem can still list their
    /// titles after the run.
    /// </summary>
    public List<UserMissionDto.MissionInfo> _missionApiSendList = new List<UserMissionDto.MissionInfo>();

    /// <summary>
    /// 受け取れる報酬テキスト
    /// </summary>
    [SerializeField] private GameObject _missionRewardText;

    /// <summary>
    /// ゲットした報酬一時保存リスト
    /// </summary>
    private List<UserMissionDto.UserMissionReward> _missionRewardList = new List<UserMissionDto.UserMissionReward>();

    /// <summary>
    /// 空リストに挿入されるメッセージ
    /// </summary>
    [SerializeField] private GameObject _emptyListMessage;

    /// <summary>
    /// プレゼントニューバッジリスト
    /// </summary>
    [SerializeField] private List<GameObject> _presentBadgeList;

    /// <summary>
    /// 報酬受け取りAPIの送信回数カウント
    /// </summary>
    private int _nowRewardSendApiCount;
    

    /// <summary>
    /// プレゼントのニューバッジ
    /// </summary>
    public void RefreshPresentBadge() {

        // Walks all four PANEL_STATE_ID indexes. A badge is lit only when that tab's list holds at
        // least one mission with status 1. It stays off when the data, the tab entry or its list
        // is missing.
        for (int i = 0; i < System.Enum.GetNames(typeof(MissionView.PANEL_STATE_ID)).Length; i++) {
            
            bool flg = false;
            
            if (ApiCommonDto.userMissionInfo != null && ApiCommonDto.userMissionInfo.mission_list.Count > i) {
                if(ApiCommonDto.userMissionInfo.mission_list[i].mission_info != null) {
                    List<UserMissionDto.MissionInfo> panelList = ApiCommonDto.userMissionInfo.mission_list[i].mission_info;
                    foreach (var info in panelList) {

                        if(info.mission_status == 1) {

                            flg = true;
                            // One claimable mission is enough, so the scan stops here.
                            break;
                        }
                    }
                }
            }

            _presentBadgeList[i].SetActive(flg);
        }
    }

    /// <summary>
    /// パネルを初期化する
    /// </summary>
    public void Init(PANEL_STATE_ID id)
    {

        _emptyListMessage.SetActive(false);

        if(ApiCommonDto.userMissionInfo != null) {

            if (ApiCommonDto.userMissionInfo.mission_list.Count > (int)id) {
               
                if (ApiCommonDto.userMissionInfo.mission_list[(int)id].mission_info != null) {
                   
                    _missionPanelObjectList = ApiCommonDto.userMissionInfo.mission_list[(int)id].mission_info;

                }
                else {

                    // A null tab list, a missing tab entry and missing data all end with an empty
                    // list and the empty message. Init then always has a list to count.
                    _missionPanelObjectList = new List<UserMissionDto.MissionInfo>();

                    _emptyListMessage.SetActive(true);

                    _emptyListMessage.GetComponent<Text>().text = "挑戦可能なミッションはありません";
                }

            }
            else {

                _missionPanelObjectList= new List<UserMissionDto.MissionInfo>();

                _emptyListMessage.SetActive(true);

                _emptyListMessage.GetComponent<Text>().text = "挑戦可能なミッションはありません";

            }
        }
        else {

            _missionPanelObjectList = new List<UserMissionDto.MissionInfo>();

            _emptyListMessage.SetActive(true);

            _emptyListMessage.GetComponent<Text>().text = "挑戦可能なミッションはありません";
        }

        _stateID = id;
        //テキスト
        _sceneTitleText.GetComponent<Text>().text = "■ミッション";
        _footerDescriptionText.GetComponent<Text>().text = "進行中のミッションを確認できます";

        //各リストの生成
        _contentsObject.GetComponent<MissionOnUpdateItem>().SetMax(_missionPanelObjectList.Count);
        _contentsObject.GetComponent<InfiniteScroll>().SetInstantiate(30);
        // Runs after SetMax above, so the scroll is reset once the new mission count is in place.
        _contentsObject.GetComponent<InfiniteScroll>().Reset();

        //ボタンの色情報再設定
        SelectButtonObjectSet(id);

        // The ScrollRect sits two levels above the content object; a value of 1 moves the view to
        // the top of the list.
        _contentsObject.transform.parent.parent.gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;

        // Badges are refreshed on every Init, so a rebuild after a claim updates them too.
        RefreshPresentBadge();
    }

    public void SelectButtonObjectSet(PANEL_STATE_ID id)
    {
        // Only the selection object whose index matches id is turned on; all others are turned
        // off.
        for (int i = 0; i < System.Enum.GetNames(typeof(PANEL_STATE_ID)).Length; i++)
        {
            if ((int)id == i)
            {
                _buttonSelectObjects[i].SetActive(true);
            }
            else
            {
                _buttonSelectObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// ミッションボタン
    /// </summary>
    public void OnMissionButton()
    {

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);

        Init(PANEL_STATE_ID.MISSION);

    }

    /// <summary>
    /// デイリーボタン
    /// </summary>
    public void OnDailyButton()
    {

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        Init(PANEL_STATE_ID.DAILY);

    }

    /// <summary>
    /// ウィークリーボタン
    /// </summary>
    public void OnWeeklyButton()
    {

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        Init(PANEL_STATE_ID.WEEKLY);

    }

    /// <summary>
    /// イベントボタン
    /// </summary>
    public void OnEventButton()
    {

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        Init(PANEL_STATE_ID.EVENT);

    }

    /// <summary>
    /// 指定ミッションの報酬を受け取る
    /// </summary>
    /// <param name="mission_data"></param>
    public void GetMissionReward(UserMissionDto.MissionInfo mission_data)
    {
        // Starts a run for one mission: the counter, the send list and the result list are all
        // reset before the first post.
        _nowRewardSendApiCount = 0;
        _missionApiSendList.Clear();
        _missionApiSendList.Add(mission_data);

        _missionRewardList.Clear();

        MissionRewardApiSend();
    }

    /// <summary>
    /// 全て受け取るを押下
    /// </summary>
    public void OnGetMissionRewardAll()
    {
        if (!SingletonMonoBehaviourFast<ClickManager>.Instance.isClickEvent())
        {
            return;
        }

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);

        // Only missions with status 1 are collected. If there are none, or the tab is empty, a
        // popup says there is nothing to receive and no request is sent.
        if (_missionPanelObjectList != null && _missionPanelObjectList.Count > 0)
        {
            _nowRewardSendApiCount = 0;
            _missionApiSendList.Clear();
            foreach (var info in _missionPanelObjectList)
            {
                if(info.mission_status == 1)
                {
                    _missionApiSendList.Add(info);
                }
            }

            if (_missionApiSendList.Count > 0)
            {
                _missionRewardList.Clear();

                MissionRewardApiSend();
            }
            else
            {
                SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "受取り可能な報酬がありません", () => {
                    return;
                }, null, true, "OK", "キャンセル");
            }
        }
        else
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("確認", "受取り可能な報酬がありません", () => {
                return;
            }, null, true, "OK", "キャンセル");
        }
    }


    /// <summary>
    /// ミッション報酬受け取りApi送信
    /// </summary>
    private void MissionRewardApiSend()
    {
        // Posts the mission_id at the current counter. Once the counter reaches the end of the
        // list, nothing is sent.
        if (_missionApiSendList.Count > _nowRewardSendApiCount)
        {
            SingletonMonoBehaviourFast<MissionSceneManager>.Instance.GetComponent<UserMissionRewardApi>().PostData(_missionApiSendList[_nowRewardSendApiCount].mission_id);
        }
    }

    /// <summary>
    /// ミッション報酬受け取り送信後成功時のコールバック
    /// </summary>
    /// <param name="reward_info"></param>
    public void MissionRewardApiSuccessCallBack(UserMissionDto.UserMissionReward reward_info)
    {

        // The counter advances only here, after a success, so each post waits for the previous
        // answer. With three missions, indexes 0, 1 and 2 are posted in turn, and after the third
        // success the count is 3 and the results appear.
        _nowRewardSendApiCount++;
        _missionRewardList.Add(reward_info);

        // 連続送信はさせない
        if (_missionApiSendList.Count > _nowRewardSendApiCount)
        {
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(true);
            // Invoke looks up the method by its name string, so renaming MissionRewardApiSend
            // breaks this call. The loading indicator covers the half-second wait.
            Invoke("MissionRewardApiSend", .5f);
        }
        else //報酬受け取りAPIの送信終了時
        {
            //ローディングアイコンを非表示
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SetLoadingActive(false);
            //結果画面を表示
            _getRewardPanel.SetActive(true);
            //効果音
            SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_Other, 111);

            // 表示内容初期化
            _missionRewardText.GetComponent<Text>().text = string.Empty;
            // 実施した内容に対しての結果内容を表示
            foreach (var info in _missionRewardList){
                // A claim result can carry several rewards. Each one becomes a line of the form
                // name, " × ", count, newline.
                foreach(var result_info in info.reward_list) {

                    _missionRewardText.GetComponent<Text>().text += result_info.reward_name + " × " + result_info.reward_count + "\n";

                }
            }

            // 結果情報をリセット
            _missionRewardList.Clear();

            // Rebuilds the current tab from ApiCommonDto.userMissionInfo. _missionApiSendList is
            // left as it is.
            Init(_stateID);

        }
    }

    /// <summary>
    /// プレゼントシーンへ飛ぶ
    /// </summary>
    public void GoPresentScene()
    {
        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        NextSceneManager._nextSceneName = Definition.SCENE_NAME_PRESENT;
        SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
    }

    /// <summary>
    /// 報酬受け取り結果画面を閉じる
    /// </summary>
    public void CloseRewardPanel()
    {

        SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue((int)CriSoundManager.eCueSheet_ID.CUE_SHEET_system, Definition.CueName_CS_SE_System, 102);
        _getRewardPanel.SetActive(false);
        // Rebuilds the current tab once the result panel is hidden.
        Init(_stateID);

    }
}
