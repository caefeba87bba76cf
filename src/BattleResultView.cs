/*
 * Drives the battle result screen as a sequence of pages: clear info (rank and unit experience),
 * rewards, event score and friend request. It then returns to the quest scene or opens a story.
 * _resultType records the current page, and OnNextResult uses it together with
 * ApiCommonDto.userBattleResultInfo to choose the next page. The rank experience gauge follows the
 * same level-up loop as BattleResultUnit: ClearInfo prepares the tween, RankInfoComplete enables
 * it, and FinishGauge replays it once per extra level. Sending a friend request needs two taps on
 * the apply button.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Entity;
using Helper;
using Manager;
using System;
using UniRx;
using uTools;

public class BattleResultView : SingletonMonoBehaviourFast<BattleResultView> {

    [SerializeField]
    private GameObject _Background;

    [SerializeField]
    private GameObject _ResultTitle;

    [SerializeField]
    private GameObject _ClearInfoView;

    [SerializeField]
    private GameObject _RankExp;

    [SerializeField]
    private GameObject _RankExpGauge;

    [SerializeField]
    private GameObject _RankNextExp;

    [SerializeField]
    private GameObject _RankUpTitle;

    [SerializeField]
    private GameObject _RankUpInfo;

    [SerializeField]
    private GameObject _ResultApParamater;

    [SerializeField]
    private GameObject _AddAp;

    [SerializeField]
    private GameObject _UnitExp;

    [SerializeField]
    private List<GameObject> _UnitList;

    [SerializeField]
    private GameObject _RewardView;

    [SerializeField]
    private GameObject _ItemInfo;

    [SerializeField]
    private GameObject _Gold;

    [SerializeField]
    private GameObject _ItemContent;

    [SerializeField]
    private GameObject _Viewport;

    [SerializeField]
    private GameObject _FriendView;

    [SerializeField]
    private GameObject _FriendPanel;

    [SerializeField]
    private GameObject _ApplyButton;

    [SerializeField]
    private GameObject _CancelButton;

    [SerializeField]
    private GameObject _EventView;

    [SerializeField]
    private GameObject _ScoreList;

    [SerializeField]
    private GameObject _TotalScore;

    [SerializeField]
    private GameObject _PushBg;

    /// <summary>
    /// Current page: 1 clear info, 2 rewards, 3 event score, 9 friend. While it is still 0,
    /// OnNextResult does nothing.
    /// </summary>
    private int _resultType;
    private bool _isLvup;
    /// <summary>
    /// Extra full rank-gauge fills still to play. It is counted the same way as in
    /// BattleResultUnit.
    /// </summary>
    private int _lvupLoopCount; 

    //クリア結果の表示
    public void ClearInfo(){
        // Closes the battle command menu if it is open, so it does not stay over the result
        // screen.
        if(SingletonMonoBehaviourFast<BattleCommondView>.Instance.isMenuActive()){
            SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuClose();
        }
        // Marks the battle as being in its result state. With this status BattleSceneManager.Start
        // skips the start effect and reopens the result directly.
        ApiCommonDto.userBattleInfo.view_info.battleStatus = BattleStatus.BATTLE_RESULT;
        _resultType = 1;

        _RankExp.GetComponent<Text>().text = "+" + ApiCommonDto.userBattleResultInfo.view_info.player_exp;
        _RankNextExp.GetComponent<Text>().text = "NEXT " + ApiCommonDto.userBattleResultInfo.player_exp_info.after_next_exp.ToString();
        // A rank-up shows the rank-up title and info. The AP line appears only if stamina rose,
        // for example 50 to 55 shows "+5".
        if (ApiCommonDto.userBattleResultInfo.player_exp_info.before_lv < ApiCommonDto.userBattleResultInfo.player_exp_info.after_lv) {
            _isLvup = true;
            _RankUpTitle.SetActive (true);
            _RankUpInfo.SetActive (true);
			if (ApiCommonDto.userBattleResultInfo.player_exp_info.before_stamina < ApiCommonDto.userBattleResultInfo.player_exp_info.after_stamina) {
				_ResultApParamater.SetActive (true);
				_AddAp.GetComponent<Text>().text = "+" + (ApiCommonDto.userBattleResultInfo.player_exp_info.after_stamina - ApiCommonDto.userBattleResultInfo.player_exp_info.before_stamina).ToString();
			}
        }

        //プレイヤーの経験値ゲージ
        float playerGaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_PLAYER.x, 
            (float)ApiCommonDto.userBattleResultInfo.player_exp_info.before_exp, (float)(ApiCommonDto.userBattleResultInfo.player_exp_info.before_exp + ApiCommonDto.userBattleResultInfo.player_exp_info.before_next_exp));
        _RankExpGauge.GetComponent<RectTransform>().sizeDelta = 
            new Vector2(playerGaugeSize, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);
        // The tween endpoints are set only when experience changed. Otherwise the gauge tween
        // keeps whatever from and to it already has.
        if (ApiCommonDto.userBattleResultInfo.player_exp_info.before_exp != ApiCommonDto.userBattleResultInfo.player_exp_info.after_exp) {
            _RankExpGauge.GetComponent<uTweenRect>().from = new Vector2(playerGaugeSize, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);

            // On a rank-up the first fill runs to the full width and the extra levels are left for
            // FinishGauge. Without one the gauge tweens straight to the after-battle fraction.
            if (_isLvup) {
                // Example: rank 10 to 12 gives one extra full fill after this one.
                _lvupLoopCount = ApiCommonDto.userBattleResultInfo.player_exp_info.after_lv - ApiCommonDto.userBattleResultInfo.player_exp_info.before_lv - 1;
                _RankExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(BattleConstants.GAUGE_EXP_MAX_PLAYER.x, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            } else {
                playerGaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_PLAYER.x, 
                    (float)ApiCommonDto.userBattleResultInfo.player_exp_info.after_exp, (float)(ApiCommonDto.userBattleResultInfo.player_exp_info.after_exp + ApiCommonDto.userBattleResultInfo.player_exp_info.after_next_exp));
                _RankExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(playerGaugeSize, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            }
        }

        _UnitExp.GetComponent<Text>().text = "+" + ApiCommonDto.userBattleResultInfo.view_info.unit_exp;

        // Slots in _UnitList are filled in order from unit_exp_info. Slots beyond the list's count
        // are left untouched, and entries beyond the slot count are not shown.
        int index = 0;
        UserBattleDto.ExpInfo unitInfo = null;
        foreach(GameObject obj in _UnitList){
            if(index < ApiCommonDto.userBattleResultInfo.unit_exp_info.Count){
                unitInfo = ApiCommonDto.userBattleResultInfo.unit_exp_info[index];
                obj.GetComponent<CommonIconView>().SetUnitIcon(unitInfo.unit_id, unitInfo.rarity, unitInfo.attribute_id, unitInfo.awake_rank, false);
				// Each unit row is initialised before it is activated, so its gauge and level text
				// are ready when it appears.
				obj.GetComponent<BattleResultUnit>().Init(unitInfo);
                obj.SetActive(true);
            }

            index++;
        }

        _ClearInfoView.SetActive(true);
    }

    //RANK情報完了
    public void RankInfoComplete(){
        _RankExpGauge.GetComponent<uTweenRect>().enabled = true;
    }


    //ユニット情報完了
    public void UnitInfoComplete(){
        // Uses the same index rule as ClearInfo, so only slots that were filled get their gauge
        // tween enabled.
        int index = 0;

        foreach(GameObject obj in _UnitList){
            if(index < ApiCommonDto.userBattleResultInfo.unit_exp_info.Count){
                obj.GetComponent<BattleResultUnit>().UnitInfoComplete();
            }
            index++;
        }
    }
		
	/// <summary>
	/// UTween用のステータス.
	/// </summary>
	public void FinishGauge(){
        // Same loop as BattleResultUnit.FinishGauge but for the player rank and without a sound.
        // Each call with a level-up pending restarts the gauge from empty.
        if (_isLvup) {
            if(_lvupLoopCount == 0){
                _isLvup = false;
            }

			_RankExpGauge.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, _RankExpGauge.GetComponent<RectTransform> ().sizeDelta.y);
			_RankExpGauge.GetComponent<uTweenRect> ().from = new Vector2 (0f, _RankExpGauge.GetComponent<RectTransform> ().sizeDelta.y);

            // The last level fills to the after-battle fraction. Any other level fills completely
            // and decrements the count.
            if (_lvupLoopCount == 0){
                float playerGaugeSize = GaugeHelper.GaugeSize(BattleConstants.GAUGE_EXP_MAX_PLAYER.x, 
                    (float)ApiCommonDto.userBattleResultInfo.player_exp_info.after_exp, (float)(ApiCommonDto.userBattleResultInfo.player_exp_info.after_exp + ApiCommonDto.userBattleResultInfo.player_exp_info.after_next_exp));
                _RankExpGauge.GetComponent<uTweenRect>().to =
					new Vector2(playerGaugeSize, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);
            }else{
				_RankExpGauge.GetComponent<uTweenRect>().to =
                    new Vector2(BattleConstants.GAUGE_EXP_MAX_PLAYER.x, _RankExpGauge.GetComponent<RectTransform>().sizeDelta.y);
                _lvupLoopCount--;
            }

            // Rewind before Play so the replay starts from the freshly set zero width.
            _RankExpGauge.GetComponent<uTweenRect>().ResetToBeginning();
			_RankExpGauge.GetComponent<uTweenRect> ().Play (true);
        }
    }


    //報酬情報
    public void RewardInfo(){
        // Rewards page: the gold text first, then one panel per reward.
        _resultType = 2;

        _Gold.GetComponent<Text>().text = "+" + ApiCommonDto.userBattleResultInfo.view_info.gold;

        // One panel is created from the prefab for each reward and parented under the list content
        // without keeping world position. file_type_id 10 gets a unit icon, 30 a weapon icon, and
        // any other value an item icon.
        foreach(RewardEntity.RewardInfo _ in ApiCommonDto.userBattleResultInfo.reward_list){
            GameObject mapPanelObj = Instantiate(Resources.Load("Prefab/Battle/BattleRewardPanel")) as GameObject;
            mapPanelObj.transform.SetParent(_ItemContent.transform, false);
            if(_.file_type_id == 10){
                mapPanelObj.GetComponent<CommonIconView>().SetUnitIcon(_.image_id, _.rarity, _.attribute_id, "0", false);
            }else if(_.file_type_id == 30){
                mapPanelObj.GetComponent<CommonIconView>().SetWeaponIcon(_.image_id, _.rarity, _.attribute_id, "0", false);
            }else{
                mapPanelObj.GetComponent<CommonIconView>().SetItemIcon(_.image_id, _.rarity, false);
            }
			// The panel adds its receive-type badge and count after the icon is set.
			mapPanelObj.GetComponent<BattleRewardPanel>().Init(_);
        }

        // With at least one reward the item section is shown. A sound plays 0.3 seconds later, and
        // AddTo(this) ties that timer to this component's lifetime.
        if(0 < ApiCommonDto.userBattleResultInfo.reward_list.Count){
            _ItemInfo.SetActive(true);
            Observable.Timer(TimeSpan.FromSeconds(0.3)).
                Subscribe(_ => { 
					SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 205);
            }).AddTo(this);

            // With more than 10 rewards the viewport image starts receiving pointer events.
            if(10 < ApiCommonDto.userBattleResultInfo.reward_list.Count){
                _Viewport.GetComponent<Image>().raycastTarget = true;
            }
        }

        // Swaps the clear-info page for the rewards page.
        _ClearInfoView.SetActive(false);
        _RewardView.SetActive(true);
    }


    //追加表示
	//イベント報酬
    public void EventInfo(){
        _resultType = 3;
		_TotalScore.GetComponent<Text> ().text = "+" + ApiCommonDto.userBattleResultInfo.event_info.total_score;

		// Each score row's fade-in delay is 0.3 + 0.2 × its index, so the third row (index 2)
		// waits 0.7 seconds.
		float scoreTime = 0.3f;
		int scoreIndex = 0;

		foreach (UserBattleDto.ScoreInfo _ in ApiCommonDto.userBattleResultInfo.event_info.score_list) {
			GameObject scoreObj = Instantiate (Resources.Load ("Prefab/Battle/BattleScoreInfo")) as GameObject;
			scoreObj.transform.SetParent (_ScoreList.transform, false);
			scoreObj.GetComponent<BattleScoreInfo> ().Init(_.score_name, _.score, 
                scoreTime + (0.2f * scoreIndex));
			scoreIndex++;
		}

        // Swaps the rewards page for the event page.
        _RewardView.SetActive(false);
        _EventView.SetActive(true);
    }

    public void FriendInfo(){
        _resultType = 9;
        // Disables the background button so a tap on the background has no effect while the friend
        // page is shown.
        _Background.GetComponent<Button>().enabled = false;
        _ResultTitle.GetComponent<Text>().text = "FRIEND";
        _FriendPanel.GetComponent<BattleFriendPanel>().Init(ApiCommonDto.userBattleResultInfo.friend_info);
        _RewardView.SetActive(false);
        _EventView.SetActive(false);
        _FriendView.SetActive(true);
    }

    public void OnFriendApply(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);

        // The first tap only swaps images (apply on, cancel off). A tap with the apply image
        // already enabled posts the request with the friend's user_id and the FRIEND_APPLY_SEND
        // code as a string.
        if(!_ApplyButton.GetComponent<Image>().enabled){
            _ApplyButton.GetComponent<Image>().enabled = true;
            _CancelButton.GetComponent<Image>().enabled = false;
        }else{
            BattleSceneManager.Instance.GetComponent<UserFriendUpdateApi>().PostData(ApiCommonDto.userBattleResultInfo.friend_info.user_id, ((int)UserFriendUpdateApi.UpdateType.FRIEND_APPLY_SEND).ToString());
        }
    }

    public void OnFriendCancel(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);
        // Cancelling sends nothing and leaves the result screen at once.
        BackToQuest();
    }

    //フレンド申請完了
    public void FriendApplyComplete(){
        // After the popup is closed OnNextResult runs, and with _resultType 9 it calls
        // BackToQuest.
        CommonLoading.Instance.SystemPopup("確認", "フレンド申請しました", OnNextResult);
    }

    //戻る
    public void BackToQuest(){
        // Unloads the per-unit sound sheets registered in BattleSceneManager.Start. The sheet for
        // user_info.unit_id is kept.
        foreach(UnitEntity.UnitBattleInfo _ in ApiCommonDto.userBattleInfo.battle_unit_list){
            if (ApiCommonDto.userBattleInfo.user_info.unit_id != _.unit_id){
                SingletonMonoBehaviourFast<CriSoundManager>.Instance.RemoveCueSheet("CS-SE-UnitBattle" + _.unit_id);
            }
        }

		// An uncleared story (clear_story_id not "0" and clear_count 0) sets the story and the
		// quest scene to return to, then posts the story request. Otherwise it moves straight to
		// the quest scene.
		if (ApiCommonDto.userBattleInfo.view_info.clear_story_id != "0" &&
		    ApiCommonDto.userBattleInfo.view_info.clear_count == 0) {
			ApiCommonDto._storyId = ApiCommonDto.userBattleInfo.view_info.clear_story_id;
			ApiCommonDto._storyToSceneName = "SCENE_QUEST";
			SceneLoadManager._sceneName = "SCENE_STORY";
			HttpManager.Instance.GetComponent<UserStoryApi> ().PostData ();
		}else{
			NextSceneManager._nextSceneName = "SCENE_QUEST";
			NextSceneManager.Instance.NextView();
		}
    }

    public void OnNextResult(){
		SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);

        // Page order: 1 goes to rewards. 2 goes to event if total_score is non-null, else to
        // friend if friend_apply_flag is "1", else back to quest. 3 goes to friend or back to
        // quest. 9 goes back to quest.
        if(_resultType == 1){
            RewardInfo();
        }else if (_resultType == 2){
            if(ApiCommonDto.userBattleResultInfo.event_info.total_score == null){
                if(ApiCommonDto.userBattleResultInfo.view_info.friend_apply_flag == "1"){
                    FriendInfo();
                }else{
                    BackToQuest();
                }
            }else{
                EventInfo();
            }
        }else if (_resultType == 3){
            if(ApiCommonDto.userBattleResultInfo.view_info.friend_apply_flag == "1"){
                FriendInfo();
            }else{
                BackToQuest();
            }
        }else if(_resultType == 9){
            BackToQuest();
        }
    }
}
