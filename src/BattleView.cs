/*
 * Runs a wave-based battle screen in Unity. It loads each wave's backgrounds and monsters from
 * ApiCommonDto.userBattleInfo, builds a per-turn action queue of party units and monsters, and
 * walks that queue one entry per ActionNext call. When the index passes the last entry, TurnFinish
 * runs the end-of-turn checks and schedules the next turn. A party chain can interrupt the queue;
 * it runs through OnChain, OnChainDeck, OnChainDeckFinish, OnChainAttack and SPFXChainFinish, and
 * the last of these resumes the queue. When every monster has fallen, NextBattleStep,
 * NextBattleUnitMove and NextBattleMove move to the next wave, or QuestClear finishes the log list
 * that QuestClearApi posts. Staging is chained through UniRx timers tied to this component, and
 * _battleStep, _turn, _actionNo and the chain counters are shared state across all these methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using uTools;
using Manager;
using Spine.Unity;
using SPFX;
using Entity;
using UniRx;
using Helper;
using BattleAction = GumbitActionType;

/// <summary>
/// Other code reaches the one scene instance through
/// SingletonMonoBehaviourFast&lt;BattleView&gt;.Instance, and WaveStartOut and SetWave read their
/// own state through that path too.
/// </summary>
public class BattleView : SingletonMonoBehaviourFast<BattleView> {
	// 背景
	[SerializeField] private GameObject _MoveBg;
	/// <summary>
	/// The static background for the current wave. NextBattleMove hides it while _MoveBg scrolls,
	/// and WaveStartOut fades it back in from alpha 0 for every wave after the first.
	/// </summary>
	[SerializeField] private GameObject _CenterBg;

	// その他
	[SerializeField] private GameObject _TopGroup;
	/// <summary>
	/// In BigBossBattle mode Init shows this group in place of _TopGroup, and the boss HP and SP
	/// gauges below live there.
	/// </summary>
	[SerializeField] private GameObject _TopHpGroup;
	/// <summary>
	/// UpdateBossSp sets this mask's width and the percent text below it.
	/// </summary>
	[SerializeField] private GameObject _SpGaugeMask;
	[SerializeField] private GameObject _SpGaugeText;
	/// <summary>
	/// UpdateBossHp changes this mask's width at once. _HpGaugeAdd is a second bar that
	/// UpdateBossHpAdd tweens from its own size to this mask's size, so it trails the real value.
	/// </summary>
	[SerializeField] private GameObject _HpGaugeMask;
	[SerializeField] private GameObject _HpGaugeAdd;
	/// <summary>
	/// A boss icon texture is loaded into this only when BigBossBattle() is true.
	/// </summary>
	[SerializeField] private GameObject _MonsterIcon;
	/// <summary>
	/// OnSpSkillEffect rotates this to the flipped or identity pose and then fires its SPFXInstance
	/// trigger.
	/// </summary>
	[SerializeField] private GameObject _BattleLimitBg;

	// ユニット
	[SerializeField] private GameObject _UnitGroup;
	/// <summary>
	/// One slot per party unit. Init removes and destroys the slots beyond battle_unit_list. Slots
	/// 4 and 5 are the substitutes that AliveCheck and AlivePartyCheck swap in, and
	/// PanelOutComplete puts only slots 0 to 3 into battle.
	/// </summary>
	[SerializeField] private List<GameObject> _UnitGroupList;
	[SerializeField] private GameObject _UnitEffectCenter;

	// モンスター
	[SerializeField] private GameObject _MonsterGroup;
	/// <summary>
	/// MonsterCreate replaces this list on each wave, in creation order, which runs from the last
	/// monster_list entry to the first.
	/// </summary>
	[SerializeField] private List<GameObject> _MonsterGroupList;
	/// <summary>
	/// Indexed by the same creation counter as BattleConstants.MonsterPositionList. Each list needs
	/// at least as many entries as the largest wave has monsters.
	/// </summary>
	[SerializeField] private List<GameObject> _MonsterEffectGroupList;
	[SerializeField] private List<GameObject> _MonsterBattleGroupList;
	[SerializeField] private GameObject _MonsterEffectCenter;

	// ユニットデッキ
	[SerializeField] private GameObject _UnitDeckGroup;
	/// <summary>
	/// OnChain picks cards 0 to 2 for a three-unit chain, 4 to 5 for two and 3 to 6 for four, so
	/// this list is indexed up to 6.
	/// </summary>
	[SerializeField] private List<GameObject> _UnitDeckList;
	[SerializeField] private GameObject _UnitDeckDummyGroup;
	/// <summary>
	/// The dummy cards are always used from index 0, one per chain unit.
	/// </summary>
	[SerializeField] private List<GameObject> _UnitDeckDummyList;

	// バトル演出
	[SerializeField] private GameObject _SkillTextAnimation;
	/// <summary>
	/// SetWave writes the 1-based wave number here. The On/Off objects below are wave markers that
	/// SetWave toggles.
	/// </summary>
	[SerializeField] private GameObject _WaveCount;
	[SerializeField] private GameObject _WaveOff1;
	[SerializeField] private GameObject _WaveOn1;
	[SerializeField] private GameObject _WaveOff2;
	[SerializeField] private GameObject _WaveOn2;
	[SerializeField] private GameObject _WaveOff3;
	[SerializeField] private GameObject _WaveOn3;
	/// <summary>
	/// Shows _itemCount; Init writes it zero-padded to three digits.
	/// </summary>
	[SerializeField] private GameObject _ItemCount;
	/// <summary>
	/// GetComponents&lt;uTweenRect&gt;()[0] plays when a wave starts and on each new turn, and [1]
	/// plays at the end of TurnDisplay, so the object needs at least two such components.
	/// </summary>
	[SerializeField] private GameObject _TurnLine;
	[SerializeField] private GameObject _TurnText;
	[SerializeField] private GameObject _WaveGroup;
	[SerializeField] private GameObject _WaveNoBg;
	[SerializeField] private GameObject _WaveNoText;
	[SerializeField] private GameObject _WaveStartBg;
	[SerializeField] private GameObject _StartText;
	/// <summary>
	/// Boss intro; shown before the final wave and destroyed by BossAppearFinish.
	/// </summary>
	[SerializeField] private GameObject _BossAppear;
	[SerializeField] private GameObject _AppearImage;
	[SerializeField] private GameObject _UIEffect;
	/// <summary>
	/// Its BattleResultView is cleared and the object is shown by CallBackQuestClear.
	/// </summary>
	[SerializeField] private GameObject _BattleResultView;

	// 設定値
	public bool _autoBattle;
	public bool _autoSkill;
	public bool _autoSp;
	/// <summary>
	/// 1-based turn within the current wave; TurnFinish increments it and NextBattleMove resets it
	/// to 1.
	/// </summary>
	public int _turn = 1;
	/// <summary>
	/// Running total of wave rewards; SetItemCount adds to it after animating the display.
	/// </summary>
	private int _itemCount = 0;
	/// <summary>
	/// Zero-based index into battle_wave_info. The final wave is reached when
	/// battle_wave_info.Count == _battleStep + 1.
	/// </summary>
	public int _battleStep = 0;
	/// <summary>
	/// Number of party SP-skill entries this turn. ActionNext compares it to _actionNo to decide
	/// when the chain fires, and the TurnFinish timer and NextBattleMove reset it to 0.
	/// </summary>
	public int _spCount = 0;
	/// <summary>
	/// -1 means no chain. BattleStart sets -1 and adds one per living party SP-skill actor, so
	/// three such actors give 2; a chain needs at least 1, meaning two actors. SPFXChainFinish sets
	/// -1 again.
	/// </summary>
	private int _chainCount = -1;
	/// <summary>
	/// Base damage of the chain; this class only reads it in OnChainAttack and resets it to 0 in
	/// SPFXChainFinish.
	/// </summary>
	public int _chainDamage = 0;
	/// <summary>
	/// Attribute and unit id of the actor OnChainDeck picks at random. The attribute selects the
	/// chain effect prefab and damage affinity, and the id selects voice cues.
	/// </summary>
	public string _chainUnitId;
	public int _chainAttributeId = 0;
	/// <summary>
	/// Monsters hit by the current chain, kept so SPFXChainFinish can restore their visuals and run
	/// their death check.
	/// </summary>
	public List<GameObject> _chainTargetList = new List<GameObject>();

	/// <summary>
	/// BattleMonster's names for an action (BattleConstants.ACTION_*; CHAIN is the party chain), a
	/// side (UnitType) and an HP change (HpType).
	/// </summary>
	public enum EXIT_TYPE { ATTACK = BattleConstants.ACTION_ATTACK, ACTIVE_SKILL = BattleConstants.ACTION_ACTIVE_SKILL, SP_SKIL = BattleConstants.ACTION_SP_SKILL, CHAIN = 5 }
	public enum TARGET_TYPE { UNIT = BattleConstants.UNIT_TYPE_PARTY, MONSTER = BattleConstants.UNIT_TYPE_ENEMY }
	public enum UPDATE_HP_TYPE { RECOCERY = (int)HpType.RECOVERY }

	// ターン制御
	public class ActiveInfo {
	    /// <summary>
	    /// Party or enemy constant; it decides whether gameObj is read as a BattleUnit or a
	    /// BattleMonster.
	    /// </summary>
	    public int unitType;
	    /// <summary>
	    /// The default 1 stays on entries that ChangeParty appends, which never set it.
	    /// </summary>
	    public int actionType = 1;
	    /// <summary>
	    /// Sort key: the agility stat plus bonuses plus a random fraction, so equal stats still
	    /// break ties.
	    /// </summary>
	    public float agi;
	    public GameObject gameObj;
	}
	/// <summary>
	/// Rebuilt by each BattleStart and extended by ChangeParty. TargetSearch, OnChain and
	/// OnChainDeck read it, so they see only actors present at turn start plus swapped-in reserves.
	/// </summary>
	private List<ActiveInfo> _activeOrderList;
	/// <summary>
	/// Index of the next queue entry to act. ActionNext advances it before starting that actor; the
	/// TurnFinish timer and NextBattleMove reset it to 0.
	/// </summary>
	private int _actionNo = 0;
	/// <summary>
	/// The monster picked manually through SetTarget. TurnDisplayFinish redraws its marker each
	/// manual turn.
	/// </summary>
	public GameObject _userTargetObj = null;
	public string _userTargetMonsterId = string.Empty;
	/// <summary>
	/// Set by ChangeParty so that the next actor ActionNext starts waits 1.5 seconds for the
	/// swap-in to play. Only that one actor waits, because ActionNext clears the flag.
	/// </summary>
	private bool _isRevive = false;

	// ユーザーバトルログ保存
	public UserBattleDto.BattleLog _battleLog = null;
	/// <summary>
	/// Completed per-wave logs. NextBattleMove and QuestClear append to this list, and
	/// QuestClearApi posts it.
	/// </summary>
	public List<UserBattleDto.BattleLog> _battleLogList = new List<UserBattleDto.BattleLog>();

	// ボス系モンスター対策
	private int _maxBossHp = 0;
	/// <summary>
	/// _maxBossHp and _maxBossSp come from the last monster of the final wave, and only in
	/// BigBossBattle mode. They are the denominators for the boss gauges; SP stays 0 when that
	/// monster has no SP skill id.
	/// </summary>
	private int _maxBossSp = 0;

	// ユニットグループリスト
    public List<GameObject> UnitGroupList() { return _UnitGroupList; }

    // ユニットエフェクト追加場所
    public GameObject UnitEffectCenter() { return _UnitEffectCenter; }

	// モンスターグループリスト
    public List<GameObject> MonsterGroupList() { return _MonsterGroupList; }
    public List<GameObject> MonsterEffectGroupList() { return _MonsterEffectGroupList; }
    public List<GameObject> MonsterBattleGroupList() { return _MonsterBattleGroupList; }

    // モンスターエフェクト追加場所
    public GameObject MonsterEffectCenter() { return _MonsterEffectCenter; }

    // 背景
    public void SetBackground() {
    	// The path is built from the battle background id. The "_loop" variant for the scrolling
    	// background is fetched only when there is more than one wave to travel between.
    	string contentsPath = HttpManager.CreateContentsPath(0, (int)FileType.Background, ApiCommonDto.userBattleInfo.view_info.battle_bg_id, ".png", "battle", "");
		new HttpTextureManager(this).LoadTexture(0, contentsPath, _CenterBg, true, null);

		if (1 < ApiCommonDto.userBattleInfo.battle_wave_info.Count) {
    		contentsPath = HttpManager.CreateContentsPath(0, (int)FileType.Background, ApiCommonDto.userBattleInfo.view_info.battle_bg_id, ".png", "battle", "_loop");
			new HttpTextureManager(this).LoadTexture(0, contentsPath, _MoveBg, false, null);
		}
    }

    // 初期化
    public void Init() {
    	// チュートリアル用仮データ
    	if (ApiCommonDto.tutorialFlag) {
    	 	// The tutorial always starts with all auto modes off and never reads the saved
    	 	// preferences.
    	 	_autoBattle = false;
    		_autoSkill = false;
    		_autoSp = false;
    	} else {
	    	// A stored value of 1 turns a flag on. Any other value, including the default 0,
	    	// leaves the field as it already is.
	    	int tmpInt = PlayerPrefs.GetInt("battle_auto", 0);
	    	if (tmpInt == 1) { _autoBattle = true; }
	    	tmpInt = PlayerPrefs.GetInt("battle_auto_skill", 0);
	    	if (tmpInt == 1) { _autoSkill = true; }
	    	tmpInt = PlayerPrefs.GetInt("battle_auto_sp", 0);
	    	if (tmpInt == 1) { _autoSp = true; }
    	}

		// Called after the flags are settled so the command view can reflect them.
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnFirstAutoSetting();

    	// ボス系モンスター対策
    	if (BigBossBattle()) {
    		_TopHpGroup.SetActive(true);
    	} else {
    		_TopGroup.SetActive(true);
    	}

    	// ウェーブアイテム読み込み
    	int waveSize = ApiCommonDto.userBattleInfo.battle_wave_info.Count;
    	// Stops if _battleStep points past the wave list, e.g. 1 wave with _battleStep 1.
    	if (waveSize < (_battleStep + 1)) { Debug.LogError("Wave load error\n" + waveSize + ":" + (_battleStep + 1)); return; }
		_itemCount = 0;
		_ItemCount.GetComponent<Text>().text = _itemCount.ToString("D3");

    	// ユニット1～6読み込み
    	int battleUnitCount = ApiCommonDto.userBattleInfo.battle_unit_list.Count;
    	int currentWaveMonterCount = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list.Count;
    	int i = 0;
    	// Iterates a copy so the Remove below does not disturb the loop. The sibling indexes are
    	// recorded first so swaps and panel resets can restore the order later.
    	foreach (GameObject targetObj in _UnitGroupList.ToArray()) {
    		targetObj.GetComponent<BattleUnit>()._orgIndex = targetObj.transform.GetSiblingIndex();
    		targetObj.GetComponent<BattleUnit>()._nowIndex = targetObj.transform.GetSiblingIndex();

			// Slot i takes battle unit i. With 4 units, slots 4 and 5 are removed and destroyed;
			// since i still counts every slot, the mapping stays 0..3.
			if (i < battleUnitCount) {
				targetObj.GetComponent<BattleUnit>().Init(ApiCommonDto.userBattleInfo.battle_unit_list[i], i);
			} else {
				// 配置ユニットが6以下の場合は初回Setting
				_UnitGroupList.Remove(targetObj);
				Destroy(targetObj);
			}
			i++;
		}

		// ログ更新
		_battleLog = new UserBattleDto.BattleLog();
		UserBattleDto.BattleUnitLog tmpBattleUnitLog = null;
		foreach (UnitEntity.UnitBattleInfo tmpBattleUnitInfo in ApiCommonDto.userBattleInfo.battle_unit_list) {
			tmpBattleUnitLog = new UserBattleDto.BattleUnitLog();
			tmpBattleUnitLog.unit_id = tmpBattleUnitInfo.unit_id;
			_battleLog.unit_log.Add(tmpBattleUnitLog);
		}

    	// ウェーブ数が1つの場合はここでボス設定
    	if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == 1) {
    		string imageId = string.Empty;
    		int hp = 0;
    		int sp = 0;

    		int bossMonsterCount = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list.Count - 1;
			UnitEntity.MonsterInfo tmpMonsterInfo = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list[bossMonsterCount];
			imageId = tmpMonsterInfo.image_id;
			hp = tmpMonsterInfo.hp;
			if (tmpMonsterInfo.sp_skill_info.sp_skill_id != null) { sp = tmpMonsterInfo.sp_skill_info.active_param; }

    		string monsterImagePath = HttpManager.CreateContentsPath(0, (int)FileType.Monster, imageId, ".png", "", "");
			new HttpTextureManager(this).LoadTexture(0, monsterImagePath, _AppearImage, false, null);
			_BossAppear.SetActive(true);

			// ボス系モンスターの場合はテクスチャ取得
			if (BigBossBattle()) {
	    		monsterImagePath = HttpManager.CreateContentsPath(0, (int)FileType.Monster, imageId, ".png", "", "_icon");
				new HttpTextureManager(this).LoadTexture(0, monsterImagePath, _MonsterIcon, true, null);

				_maxBossHp = hp;
   				_maxBossSp = sp;
			}
    	} else {
			// 初期設定
			FirstSetting();
    	}
    }

	/// <summary>
	/// Builds the first wave's monsters, hands the unit and monster groups to the command view,
	/// sets the wave markers, starts the wave banner tween and plays a voice from a random unit.
	/// </summary>
	private void FirstSetting() {
    	// モンスター1～6読み込み
		int battleUnitCount = ApiCommonDto.userBattleInfo.battle_unit_list.Count;

    	// Runs before BattleCommondView.Init because that call receives _MonsterGroup, which must
    	// already hold this wave's monsters.
    	MonsterCreate();
    	SingletonMonoBehaviourFast<BattleCommondView>.Instance.Init(battleUnitCount, _UnitGroup, _MonsterGroup);

    	// ウェーブ演出
    	SetWave();

		// スタートボタン演出
		_StartText.GetComponent<Text>().enabled = false;
		_WaveStartBg.SetActive(false);

		// テロテロ開始
		_WaveNoText.GetComponent<Text>().text = string.Format("W A V E {0}", _battleStep + 1);
		_WaveGroup.SetActive(true);
		_WaveNoBg.GetComponent<uTweenImage>().ResetToBeginning();
		_WaveNoBg.GetComponent<uTweenImage>().Play(true);

		// 開始SE
		int randomBegin = UnityEngine.Random.Range(0, ApiCommonDto.userBattleInfo.battle_unit_list.Count);
		string cueTitle = ApiCommonDto.userBattleInfo.battle_unit_list[randomBegin].unit_id;

		CriSoundManager.Instance.PlayCue(SoundPlayerType.VOICE, "CS-SE-UnitBattle" + cueTitle, (int)SeDefine.UnitBattle);
    }

    /// <summary>
    /// Shows the start banner, blinks the start text and then hands off to WaveStartOut.
    /// </summary>
    public void WaveStart() {
    	// SE
		CriSoundManager.Instance.PlayCue(SoundPlayerType.SE, "CS-SE-Battle", (int)SeDefine.VOICE_BATTLE_WAVE);

    	// スタートボタン
		_WaveNoText.GetComponent<Text>().text = string.Empty;
		_WaveStartBg.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		_WaveStartBg.SetActive(true);

		_StartText.GetComponent<Text>().enabled = true;
		// Blink sequence: show, then after 0.1 s hide, 0.05 s show, 0.05 s hide, 0.05 s show, then
		// WaveStartOut 0.2 s later, 0.45 s in all. AddTo(this) disposes each pending timer if this
		// component is destroyed.
		Observable.Timer(System.TimeSpan.FromSeconds(0.1)).Subscribe(x1 => {
			_StartText.SetActive(false);

			Observable.Timer(System.TimeSpan.FromSeconds(0.05)).Subscribe(x2 => {
				_StartText.SetActive(true);

				Observable.Timer(System.TimeSpan.FromSeconds(0.05)).Subscribe(x3 => {
					_StartText.SetActive(false);

					Observable.Timer(System.TimeSpan.FromSeconds(0.05)).Subscribe(x4 => {
						_StartText.SetActive(true);

						Observable.Timer(System.TimeSpan.FromSeconds(0.2)).Subscribe(x5 => {
							WaveStartOut();
			 			}).AddTo(this);
			 		}).AddTo(this);
			 	}).AddTo(this);
		 	}).AddTo(this);
	 	}).AddTo(this);
    }

    /// <summary>
    /// Plays the banner exit tweens. For waves after the first it also builds and animates the new
    /// monsters and wakes the surviving units.
    /// </summary>
    public void WaveStartOut() {
		_WaveGroup.GetComponent<uTweenScale>().ResetToBeginning();
		_WaveGroup.GetComponent<uTweenColor>().ResetToBeginning();
		_WaveGroup.GetComponent<uTweenScale>().Play(true);
		_WaveGroup.GetComponent<uTweenColor>().Play(true);

		// The first wave's monsters already exist from FirstSetting, so they are created here only
		// from the second wave on.
		if (0 < _battleStep) {
			// モンスター入場演出
			_CenterBg.GetComponent<RawImage>().color = new Color(1, 1, 1, 0f);
			_CenterBg.GetComponent<RawImage>().enabled = true;
			_CenterBg.GetComponent<uTweenAlpha>().ResetToBeginning();
			_CenterBg.GetComponent<uTweenAlpha>().Play(true);
			
			// モンスター1～6読み込み
			MonsterCreate();

    		int i = 0;
	    	foreach (GameObject gameObj in SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList()) {
				// Monster entrances are staggered 0.3 s apart: the first at 0 s, the third at 0.6
				// s.
				Observable.Timer(System.TimeSpan.FromSeconds(0.3 * i)).Subscribe(x0 => {
					gameObj.GetComponent<BattleMonster>().SetAnimation();
				}).AddTo(this);
				
				i++;
			}

			// Only living units resume their animation. The gear effect is turned back on because
			// NextBattleUnitMove turned it off for the wave transition.
			foreach (GameObject tmpUnitObj in _UnitGroupList) {
				if (0 < tmpUnitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
					tmpUnitObj.GetComponent<BattleUnit>().SetAnimation(false);

					// 装備中は連続で発動希望とのこと
					if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive) {
						tmpUnitObj.GetComponent<BattleUnit>().UnitEffect().GetComponent<BattleEffects>().GearEffectEnable(true);
					}
				}
			}
		}
    }

    /// <summary>
    /// Stops the scrolling background once the new wave's area is shown.
    /// </summary>
    public void WaveBgOpen() {
		_MoveBg.GetComponent<RawImage>().enabled = false;
		_MoveBg.GetComponent<uTweenPosition>().enabled = false;
    }

    /// <summary>
    /// Resets the banner scale to 1 and plays the first turn line tween.
    /// </summary>
    public void WaveStartFinish() {
		_StartText.GetComponent<Text>().enabled = false;
		_WaveGroup.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

		_TurnLine.GetComponents<uTweenRect>()[0].ResetToBeginning();
		_TurnLine.GetComponents<uTweenRect>()[0].Play(true);
    }

    // ターン表示
    public void TurnDisplay() {
		// Sets "T U R N n", blinks it (hide after 0.15 s, show after 0.08 s), clears it 0.35 s
		// later and plays the second turn line tween.
		_TurnText.GetComponent<Text>().text = string.Format("T U R N {0}", _turn);
		Observable.Timer(System.TimeSpan.FromSeconds(0.15)).Subscribe(x1 => {
			_TurnText.SetActive(false);
			
			Observable.Timer(System.TimeSpan.FromSeconds(0.08)).Subscribe(x2 => {
				_TurnText.SetActive(true);
				
				Observable.Timer(System.TimeSpan.FromSeconds(0.35)).Subscribe(x3 => {
					_TurnText.GetComponent<Text>().text = string.Empty;

					_TurnLine.GetComponents<uTweenRect>()[1].ResetToBeginning();
					_TurnLine.GetComponents<uTweenRect>()[1].Play(true);
				}).AddTo(this);
			}).AddTo(this);
		}).AddTo(this);
    }

    /// <summary>
    /// Runs after the turn banner. It fires tutorial steps, re-enables the menu button and either
    /// starts the turn (auto) or shows the commands (manual).
    /// </summary>
    public void TurnDisplayFinish() {
    	Debug.Log("TurnDisplayFinish");

    	// チュートリアル対応(資料Ver0.2参照)
    	if (ApiCommonDto.tutorialFlag) {
    		if (ApiCommonDto._questId == "900101") {
		    	if (_battleStep == 0 && _turn == 1) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance.SetTutorial(1);
		    	} else if (_battleStep == 0 && _turn == 2) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance.SetTutorial(3);
		    	} else if (_battleStep == 1 && _turn == 2) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance.SetTutorial(6);
		    	}
		    } else if (ApiCommonDto._questId == "900102") {
		    	if (_battleStep == 0 && _turn == 1) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance._isTarget = true;
		    	} else if (_battleStep == 0 && _turn == 2) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance.SetTutorial(9);
		    	} else if (_battleStep == 1 && _turn == 2) {
		    		SingletonMonoBehaviourFast<BattleTutorialView>.Instance.SetTutorial(13);
		    	}
		    }
		}

	    // コマンド類表示
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuButton().GetComponent<Button>().enabled = true;
		if (_autoBattle) {
			// 装備オートで発動させると装備を展開するのを待たずにターンが進行してしまうので対策
			if (_battleStep == 0 && _turn == 1) {
				SingletonMonoBehaviourFast<BattleCommondView>.Instance.SetCommondActive(true);
		    } else {
		    	BattleStart();
		    }
		} else {
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.SetAutoBattle(_autoBattle);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.SetCommondActive(true);

			// ユーザーターゲット維持
			if (_userTargetObj != null) {
				_userTargetObj.GetComponent<BattleMonster>().OnTargetDisplay();
			}
		}
    }

    /// <summary>
    /// Records the manual target and clears the marker on every other living monster. Monsters
    /// sharing the same monsterId keep theirs.
    /// </summary>
    public void SetTarget(GameObject targetObject, string monsterId) {
		_userTargetObj = targetObject;
		_userTargetMonsterId = monsterId;

    	foreach (GameObject monsterObject in _MonsterGroupList) {
    		if (0 < monsterObject.GetComponent<BattleMonster>().statusInfo.Hp 
    			&& monsterObject.GetComponent<BattleMonster>().statusInfo.monsterId != monsterId) {
				monsterObject.GetComponent<BattleMonster>().OnTargetRelease();
			}
    	}
    }

    /// <summary>
    /// Builds this turn's action queue and starts it. Each living party unit (at most four) and
    /// each living monster chooses an action through SetAction, and its entry is sorted by agility.
    /// </summary>
    public void BattleStart() {
		Debug.Log("BattleStart");

    	foreach (GameObject monsterObject in _MonsterGroupList) {
    		if (0 < monsterObject.GetComponent<BattleMonster>().statusInfo.Hp) {
				monsterObject.GetComponent<BattleMonster>().OnTargetRelease();
			}
    	}

    	bool burstFlag = false;
    	// Auto burst is tried only in auto mode while gear is not already active. A true result
    	// makes the queue wait 0.5 s for the burst to show.
    	if (_autoBattle && !SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive) {
			burstFlag = SingletonMonoBehaviourFast<BattleCommondView>.Instance.OnAutoGearBurst();
    	}

    	// Resets the chain counter; each party SP-skill actor below raises it by one.
    	_chainCount = -1;
		List<ActiveInfo> activeList = new List<ActiveInfo>();
		List<ActiveInfo> spSkillList = new List<ActiveInfo>();
    	string actionOrderLog = "Unit \n";

    	int i = 0;
    	foreach (GameObject unitObj in _UnitGroupList) {
    		if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
    			// 行動設定
    			unitObj.GetComponent<BattleUnit>().SetAction();

				ActiveInfo tmpActiveInfo = new ActiveInfo();
				tmpActiveInfo.unitType = BattleConstants.UNIT_TYPE_PARTY;
				tmpActiveInfo.gameObj = unitObj;
				tmpActiveInfo.actionType = unitObj.GetComponent<BattleUnit>().statusInfo.actionType;
				
				// 加速度上昇値
				int agiUpPercent = 0;
				// Gear burst level 1, 2 and 3 adds 5, 10 and 20 percent agility; with gear
				// inactive or any other level the bonus is 0.
				if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive) {
					// 装備スキルの分
					if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 1) {
						agiUpPercent = agiUpPercent + 5;
					} else if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 2) {
						agiUpPercent = agiUpPercent + 10;
					} else if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 3) {
						agiUpPercent = agiUpPercent + 20;
					}
				}
			
				// 乱数追加(小数点第2位までのランダム)
				int agi = unitObj.GetComponent<BattleUnit>().statusInfo.Agi;
				// Example: Agi 100 at burst level 2 gives 100 + 100 * 0.10 + r = 110 + r, where r
				// is a float from 0 to 1 inclusive.
				tmpActiveInfo.agi = agi + (agi * (agiUpPercent / 100.0f)) + UnityEngine.Random.Range(0.0f, 1.0f);

				// HSKL追加
				if (tmpActiveInfo.actionType == BattleConstants.ACTION_SP_SKILL) {
					spSkillList.Add(tmpActiveInfo);

					// チェイン数取得
					_spCount++;
					_chainCount++;
				} else {
					activeList.Add(tmpActiveInfo);
				}

				// パーティログ
	    		switch (tmpActiveInfo.actionType) {
	    			case BattleConstants.ACTION_ATTACK:
	    				actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.ATTACK + "\n";
	    			break;
	    			case BattleConstants.ACTION_ACTIVE_SKILL:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.ACTIVE_SKILL + "\n";
	    			break;
	    			case BattleConstants.ACTION_SP_SKILL:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.SP_SKILL + "\n";
	    			break;
	    			case BattleConstants.ACTION_NONE:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.NONE + "\n\n";
	    			break;
	    		}

				// Only living units are counted, so if slot 0 is dead, slots 1 to 4 act; the loop
				// stops after the fourth living unit.
				i++;
				// Cardは4枚まで
				if (i == 4) break;
			}
    	}
    	actionOrderLog = actionOrderLog + "Monster \n";

    	// Monsters hide their status panel while acting. Their agility gets the random fraction
    	// but no gear bonus.
    	foreach (GameObject monsterObj in _MonsterGroupList) {
    		if (0 < monsterObj.GetComponent<BattleMonster>().statusInfo.Hp) {
    			monsterObj.GetComponent<BattleMonster>().MonsterStatus().SetActive(false);
    			
    			// 行動設定
    			monsterObj.GetComponent<BattleMonster>().SetAction();

				ActiveInfo tmpActiveInfo = new ActiveInfo();
				tmpActiveInfo.unitType = BattleConstants.UNIT_TYPE_ENEMY;
				tmpActiveInfo.gameObj = monsterObj;
				tmpActiveInfo.actionType = monsterObj.GetComponent<BattleMonster>().statusInfo.actionType;
				// 乱数追加(小数点第2位までのランダム)
				tmpActiveInfo.agi = monsterObj.GetComponent<BattleMonster>().statusInfo.Agi + UnityEngine.Random.Range(0.0f, 1.0f);

				// HSKL追加
				if (tmpActiveInfo.actionType == BattleConstants.ACTION_SP_SKILL) {
					spSkillList.Add(tmpActiveInfo);
				} else {
					activeList.Add(tmpActiveInfo);
				}

				// モンスターログ
	    		switch (tmpActiveInfo.actionType) {
	    			case BattleConstants.ACTION_ATTACK:
	    				actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.ATTACK + "\n";
	    			break;
	    			case BattleConstants.ACTION_ACTIVE_SKILL:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.ACTIVE_SKILL + "\n";
	    			break;
	    			case BattleConstants.ACTION_SP_SKILL:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.SP_SKILL + "\n";
	    			break;
	    			case BattleConstants.ACTION_NONE:
						actionOrderLog = actionOrderLog + tmpActiveInfo.unitType + " : " + BattleAction.NONE + "\n\n";
	    			break;
	    		}
			}
    	}
    	actionOrderLog = actionOrderLog + "Sort \n";

		// 優先順位整理
		var activeOrder = spSkillList.OrderBy(a => a.unitType).ThenByDescending(a => a.agi);
		var spOrder = activeList.OrderByDescending(a => a.agi);

		// SP-skill entries come first in the queue and the rest follow.
		_activeOrderList = new List<ActiveInfo>();
		foreach (ActiveInfo tmpActive in activeOrder) {
	    	_activeOrderList.Add(tmpActive);
		}
		foreach (ActiveInfo tmpSp in spOrder) {
	    	_activeOrderList.Add(tmpSp);
		}

    	Debug.Log("行動順設定\n" + actionOrderLog);

    	if (burstFlag) {
			// 装備発動待ち時間
			Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(x0 => {
    			ActionNext();
			}).AddTo(this);
    	} else {
			ActionNext();
    	}
    }

    public void ActionNext() {
    	// AliveCheck runs before every step, so a wiped party or a cleared wave stops the queue
    	// mid-turn. A substitute it swaps in is appended to _activeOrderList before the end check
    	// below reads Count.
    	Debug.Log("ActionNext " + _actionNo + "/" + _activeOrderList.Count);

		// HPチェック
		if (!AliveCheck()) { return; }

    	// ターン超えたらターン終了
    	if (_actionNo == _activeOrderList.Count) { 
    		// Every entry has acted, so the turn ends.
    		TurnFinish();
    		return;
    	}

		// チェインチェック
		if (0 < _chainCount && _spCount == _actionNo) {
			// Fires once the index reaches the count of party SP-skill entries and at least two
			// such actors exist. _actionNo is not advanced, so after SPFXChainFinish resets
			// _chainCount to -1, the next call continues with the same entry.
			OnChain();
			return;
		}

    	int i = 0;
    	// Linear scan to entry _actionNo. The index advances before the actor starts, so a later
    	// call moves on to the following entry.
    	foreach(ActiveInfo tmpActiveOrder in _activeOrderList) {
    		if (i == _actionNo) {
    			_actionNo++;
		    	if (tmpActiveOrder.unitType == BattleConstants.UNIT_TYPE_PARTY) {
	    			if (0 < tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				    	Debug.Log("Action : " + tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.unitId);

				    	// The first actor after a swap waits 1.5 s for the swap-in animation;
				    	// later actors start at once.
				    	if (_isRevive) {
				    		_isRevive = false;
				    		Observable.Timer(System.TimeSpan.FromSeconds(1.5)).Subscribe(x1 => {
				    			tmpActiveOrder.gameObj.GetComponent<BattleUnit>().ActionStart();
				    		}).AddTo(this);
				    	} else {
				    		tmpActiveOrder.gameObj.GetComponent<BattleUnit>().ActionStart();
				    	}
			    	} else {
			    		// Dead actors are skipped by recursing straight to the next entry.
			    		ActionNext();
			   		}
    			} else if (tmpActiveOrder.unitType == BattleConstants.UNIT_TYPE_ENEMY) {
	    			if (0 < tmpActiveOrder.gameObj.GetComponent<BattleMonster>().statusInfo.Hp) {
				    	Debug.Log("Action : " + tmpActiveOrder.gameObj.GetComponent<BattleMonster>().statusInfo.monsterId);
			    		
			    		if (_isRevive) {
				    		_isRevive = false;
				    		Observable.Timer(System.TimeSpan.FromSeconds(1.5)).Subscribe(x1 => {
				    			tmpActiveOrder.gameObj.GetComponent<BattleMonster>().ActionStart();
				    		}).AddTo(this);
				    	} else {
				    		tmpActiveOrder.gameObj.GetComponent<BattleMonster>().ActionStart();
				    	}
			    	} else {
			    		ActionNext();
			    	}
	    		}
		    	break;
    		}
    		i++;
    	}
    }

    /// <summary>
    /// Plays the "limitskill" Spine animation once on track 0. OnSkillTextAnimationComplete hides
    /// the graphic when it ends.
    /// </summary>
    public void OnSpSkillCutIn(string unitId) {
		var skeletonGraphic = _SkillTextAnimation.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.Complete += OnSkillTextAnimationComplete;
		skeletonGraphic.AnimationState.ClearTrack(0);
		skeletonGraphic.AnimationState.SetAnimation(0, "limitskill", false);
		skeletonGraphic.enabled = true;
    }

    /// <summary>
    /// isFlip selects the flipped rotation of the limit background and otherwise restores identity;
    /// the attribute id is passed as the SPFX trigger.
    /// </summary>
    public void OnSpSkillEffect(int attributeId, bool isFlip = false) {
    	if (isFlip) {
			_BattleLimitBg.transform.localRotation = new Quaternion(0f, 180f, 0f, 0f);
		} else {
    		_BattleLimitBg.transform.localRotation = Quaternion.identity;
    	}

		_BattleLimitBg.GetComponent<SPFXInstance>().KickTrigger(attributeId);
    }

    // チェイン発動
    private void OnChain() {
    	// Starts the chain staging: one card per living party SP-skill actor, a deck slide tween
    	// and a "chain-N" text animation.
    	Debug.Log("OnChain");

    	// チェインが発動するユニットを取得
    	List<string> tmpUnitIdList = new List<string>();
    	// Collects the units in queue order, and only those still alive with an SP-skill action,
    	// so a unit that died before the chain is left out.
    	foreach(ActiveInfo tmpActiveOrder in _activeOrderList) {
    		if (tmpActiveOrder.unitType == BattleConstants.UNIT_TYPE_PARTY 
    			&& 0 < tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.Hp 
    			&& tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.actionType == BattleConstants.ACTION_SP_SKILL) {
		    	tmpUnitIdList.Add(tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.unitId);
			}
		}

    	// 画像設定
    	int i = 0;
    	GameObject tmpUnitDeckObject = null;
    	GameObject tmpUnitDeckDummyObject = null;
		foreach(string tmpUnitId in tmpUnitIdList) {
			tmpUnitDeckDummyObject = _UnitDeckDummyList[i];
			// Card slots depend on the count: 3 units use 0, 1, 2; 2 units use 4, 5; 4 units use
			// 3, 4, 5, 6. The same texture goes on each real card and its dummy.
			if (tmpUnitIdList.Count == 3) {
				tmpUnitDeckObject = _UnitDeckList[i];
			} else if (tmpUnitIdList.Count == 2) {
				tmpUnitDeckObject = _UnitDeckList[i + 4];
			} else if (tmpUnitIdList.Count == 4) {
				tmpUnitDeckObject = _UnitDeckList[i + 3];
			}

    		tmpUnitDeckObject.SetActive(true);
			tmpUnitDeckDummyObject.SetActive(true);
			string resourcePath = HttpManager.CreateContentsPath(0, (int)FileType.Unit, tmpUnitId, ".png", tmpUnitId, "_deck");
			new HttpTextureManager(this).LoadTexture(0, resourcePath, tmpUnitDeckObject, true, null);
			new HttpTextureManager(this).LoadTexture(0, resourcePath, tmpUnitDeckDummyObject, false, null);

			i++;
		}

		// スキル実行カード位置リセット
		foreach (GameObject unitDeckObj in _UnitDeckList) {
			if (unitDeckObj.activeSelf) {
    			// Each active card restarts from zero width before its widening tween plays.
    			unitDeckObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 316f);
    			unitDeckObj.GetComponent<uTweenRect>().ResetToBeginning();
    			unitDeckObj.GetComponent<uTweenRect>().Play(true);
    		}
		}
		_UnitDeckGroup.GetComponent<uTweenRect>().ResetToBeginning();
    	_UnitDeckGroup.GetComponent<uTweenRect>().Play(true);
    	
		// チェイン文章表示
		var skeletonGraphic = _SkillTextAnimation.GetComponent<SkeletonGraphic>();
		skeletonGraphic.AnimationState.Complete += OnSkillTextAnimationComplete;
		skeletonGraphic.AnimationState.ClearTrack(0);
		// The animation name is the unit count minus one; three units play "chain-1"'s successor
		// "chain-2", two units play "chain-1".
		skeletonGraphic.AnimationState.SetAnimation(0, "chain-" + (tmpUnitIdList.Count - 1), false);
		skeletonGraphic.enabled = true;
    }

	/// <summary>
	/// Spine completion handler shared by the SP cut-in and the chain text; it hides the text
	/// graphic.
	/// </summary>
	public void OnSkillTextAnimationComplete(Spine.TrackEntry trackEntry) {
		// 終了
    	_SkillTextAnimation.GetComponent<SkeletonGraphic>().enabled = false;
	}

    // 属性抽選
    public void OnChainDeck() {
    	// Picks the chain's attribute and lead unit at random among the living SP-skill actors,
    	// then animates the dummy and real cards and plays the chain sounds.
    	Debug.Log("OnChainDeck");

    	// チェインが発動するユニットを取得
    	List<int> tmpAttributeIdList = new List<int>();
    	List<string> tmpUnitIdList = new List<string>();
    	foreach(ActiveInfo tmpActiveOrder in _activeOrderList) {
	    	if (tmpActiveOrder.unitType == BattleConstants.UNIT_TYPE_PARTY
	    		&& 0 < tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.Hp 
	    		&& tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.actionType == BattleConstants.ACTION_SP_SKILL) {
	    		tmpAttributeIdList.Add(tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.attributeId);
	    		tmpUnitIdList.Add(tmpActiveOrder.gameObj.GetComponent<BattleUnit>().statusInfo.unitId);
	    	}
    	}

    	// One random index selects both lists, so the attribute and unit id always come from the
    	// same actor.
    	int randomId = UnityEngine.Random.Range(0, tmpAttributeIdList.Count);
		_chainAttributeId = tmpAttributeIdList[randomId];
		_chainUnitId = tmpUnitIdList[randomId];

		Observable.Timer(System.TimeSpan.FromSeconds(0.1)).Subscribe(x1 => {
			// SE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.SE, "CS-SE-Battle", (int)SeDefine.VOICE_BATTLE_CHAIN_CARD);

			foreach (GameObject tmpUnitDeckDummyObj in _UnitDeckDummyList) {
				if (tmpUnitDeckDummyObj.activeSelf) {
	    			tmpUnitDeckDummyObj.GetComponent<RawImage>().enabled = true;
	    			tmpUnitDeckDummyObj.GetComponent<uTweenScale>().ResetToBeginning();
	    			tmpUnitDeckDummyObj.GetComponent<uTweenAlpha>().ResetToBeginning();
	    			tmpUnitDeckDummyObj.GetComponent<uTweenScale>().Play(true);
	    			tmpUnitDeckDummyObj.GetComponent<uTweenAlpha>().Play(true);
	    		}
			}

			// The grid layout is turned off so the tweens can move the dummy cards; OnChainAttack
			// turns it back on.
			_UnitDeckDummyGroup.GetComponent<GridLayoutGroup>().enabled = false;
			_UnitDeckDummyGroup.GetComponent<uTweenRect>().ResetToBeginning();
			_UnitDeckDummyGroup.GetComponent<uTweenRect>().Play(true);

	    	// j starts at 3 (odd), so the first active card tweens 30 units down, the second 30
	    	// up, and so on alternately.
	    	int j = 3;
			foreach (GameObject tmpUnitDeckObj in _UnitDeckList) {
				if (tmpUnitDeckObj.activeSelf) {
					Vector3 tmpDeckVector = tmpUnitDeckObj.GetComponent<RectTransform>().localPosition;
	    			tmpUnitDeckObj.GetComponent<uTweenPosition>().from = new Vector3(tmpDeckVector.x, tmpDeckVector.y, tmpDeckVector.z);
	    			if (j % 2 == 1) {
	    				tmpUnitDeckObj.GetComponent<uTweenPosition>().to = new Vector3(tmpDeckVector.x, tmpDeckVector.y - 30f, tmpDeckVector.z);
	    			} else {
	    				tmpUnitDeckObj.GetComponent<uTweenPosition>().to = new Vector3(tmpDeckVector.x, tmpDeckVector.y + 30f, tmpDeckVector.z);
	    			}
	    			tmpUnitDeckObj.GetComponent<uTweenPosition>().ResetToBeginning();
	    			tmpUnitDeckObj.GetComponent<uTweenPosition>().Play(true);
	    			j++;
	    		}
			}

			// チェインユニットSE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.VOICE, "CS-SE-UnitBattle" + _chainUnitId, (int)SeDefine.UnitBattleVoice);

			_UnitDeckGroup.GetComponent<uTweenPosition>().ResetToBeginning();
    		_UnitDeckGroup.GetComponent<uTweenPosition>().Play(true);
		}).AddTo(this);
    }

	/// <summary>
	/// Plays the scale and alpha exit tweens on each active card and on the deck group.
	/// </summary>
	public void OnChainDeckFinish() {
		Debug.Log("OnChainDeckFinish");

    	foreach (GameObject tmpUnitDeckObj in _UnitDeckList) {
    		if (tmpUnitDeckObj.activeSelf) {
    			tmpUnitDeckObj.GetComponent<uTweenScale>().ResetToBeginning();
    			tmpUnitDeckObj.GetComponent<uTweenAlpha>().ResetToBeginning();
    			tmpUnitDeckObj.GetComponent<uTweenScale>().Play(true);
    			tmpUnitDeckObj.GetComponent<uTweenAlpha>().Play(true);
    		}
		}
		_UnitDeckGroup.GetComponent<uTweenScale>().ResetToBeginning();
		_UnitDeckGroup.GetComponent<uTweenScale>().Play(true);
	}

    /// <summary>
    /// Clears the chain cards, spawns the attribute's chain effect, shakes the screen and applies
    /// chain damage to every targeted monster after 1 s.
    /// </summary>
    public void OnChainAttack() {
    	Debug.Log(_chainCount + "チェイン発動!!!!!");

		// UIカード削除
    	foreach (GameObject tmpUnitDeckObj in _UnitDeckList) {
    		if (tmpUnitDeckObj.activeSelf) {
    			// Restores each card's fixed scale and tween start position, clears its texture
    			// and hides it, so the next chain starts from the same layout.
    			tmpUnitDeckObj.GetComponent<RectTransform>().localScale = new Vector3(3.417f, 3.417f, 1f);
    			tmpUnitDeckObj.GetComponent<RectTransform>().localPosition = tmpUnitDeckObj.GetComponent<uTweenPosition>().from;
    			tmpUnitDeckObj.GetComponent<RawImage>().enabled = false;
    			tmpUnitDeckObj.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
    			tmpUnitDeckObj.GetComponent<RawImage>().texture = null;
    			tmpUnitDeckObj.SetActive(false);
    		}
		}
    	foreach (GameObject tmpUnitDeckDummyObj in _UnitDeckDummyList) {
    		if (tmpUnitDeckDummyObj.activeSelf) {
    			tmpUnitDeckDummyObj.GetComponent<RectTransform>().localScale = new Vector3(3.417f, 3.417f, 1f);
    			tmpUnitDeckDummyObj.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 0f);
    			tmpUnitDeckDummyObj.GetComponent<RawImage>().enabled = false;
    			tmpUnitDeckDummyObj.GetComponent<RawImage>().texture = null;
    			tmpUnitDeckDummyObj.SetActive(false);
    		}
		}
    	_UnitDeckDummyGroup.GetComponent<GridLayoutGroup>().enabled = true;

		// エフェクト
    	GameObject tmpEffectObj = Instantiate(Resources.Load("SPARKGEAR/BattleChain" + _chainAttributeId.ToString())) as GameObject;
		tmpEffectObj.transform.SetParent(_MonsterEffectCenter.transform, false);

		SingletonMonoBehaviourFast<BattleShake>.Instance.Play(4, 1f, true);

		int effectNumber = 0;
		// The effect trigger and sound follow the chain size: chain 1 and 2 use trigger 1, chain 3
		// uses trigger 3, and any other size uses trigger 0 with no sound.
		if (_chainCount == 1) {
			effectNumber = 1;

			// SE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.SE, "CS-SE-Battle", (int)SeDefine.VOICE_BATTLE_CHAIN);
		} else if (_chainCount == 2) {
			effectNumber = 1;

			// SE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.SE, "CS-SE-Battle", (int)SeDefine.VOICE_BATTLE_CHAIN2);
		} else if (_chainCount == 3) {
			effectNumber = 3;

			// SE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.SE, "CS-SE-Battle", (int)SeDefine.VOICE_BATTLE_CHAIN3);
		}
		var spfxInstance = tmpEffectObj.GetComponent<SPFXInstance>();
		// The chain resumes only when this effect raises StoppedEvent, which runs SPFXChainFinish.
		spfxInstance.StoppedEvent += SPFXChainFinish;
		tmpEffectObj.GetComponent<SPFXInstance>().KickTrigger(effectNumber);

		// Hits every living monster that is in this turn's queue, ordered by jsonKey.
		_chainTargetList = TargetSearch(BattleConstants.UNIT_TYPE_ENEMY, 1);

		Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(x1 => {
			// ダメージ
	    	foreach (GameObject targetObj in _chainTargetList) {
	    		int attributeAssist = BattleDamage.AttributeRate(_chainAttributeId, targetObj.GetComponent<BattleMonster>().statusInfo.attributeId, BattleConstants.UNIT_TYPE_PARTY);
				float damageRandom = UnityEngine.Random.Range((-1f) , 1f) / 100f;
				// Example: _chainDamage 1000, attribute assist 120 and rate R from
				// chainRate[_chainCount - 1] give 1000 * R * 1.2.
				float damageValue = _chainDamage * BattleConstants.chainRate[_chainCount - 1] * (attributeAssist / 100.0f);
				// The random factor is between -1% and +1%, and the adjustment is truncated toward
				// zero: 1200 at +0.5% becomes 1206.
				damageValue = damageValue + (int)(damageValue * damageRandom);

	    		// 攻撃を受ける演出
	    		targetObj.GetComponent<BattleMonster>().MonsterImage().GetComponent<RawImage>().color = new Color(1f, 150 / 255.0f, 150 / 255.0f, 1);

	    		// HPゲージ表示
	    		if (BigBossBattle() && targetObj.GetComponent<BattleMonster>()._bigBossFlag) {
	    			UpdateBossHp((int)damageValue, BattleConstants.UPDATE_DAMAGE_DOWN);
	    		} else {
		    		targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive(true);
		    	}
	    		targetObj.GetComponent<BattleMonster>().UpdateHp(string.Empty, 
	    														 5, 
	    														 (int)damageValue, 
	    														 BattleConstants.UNIT_TYPE_PARTY, 
	    														 UnitEntity.UpdateHpReasonType.HSKL_CHAIN, 
	    														 false,
	    														 _chainAttributeId,
	    														 attributeAssist);

	    		Observable.Timer(System.TimeSpan.FromSeconds(0.3)).Subscribe(x2 => {
					// 攻撃を受ける演出
		    		targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive(false);
				}).AddTo(this);
	    	}
		}).AddTo(this);
    }

    /// <summary>
    /// Ends the chain once the effect stops. It unsubscribes and destroys the effect, restores each
    /// target, runs its death check, resets the chain state and resumes the queue after 0.2 s.
    /// </summary>
    private void SPFXChainFinish(GameObject spfxObject) {
		var spfxInstance = spfxObject.GetComponent<SPFXInstance>();
		spfxInstance.StoppedEvent -= SPFXChainFinish;

		Destroy(spfxObject);

		bool isAllDead = false;
    	foreach (GameObject targetObj in _chainTargetList) {
    		targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive(false);
    		targetObj.GetComponent<BattleMonster>().MonsterImage().GetComponent<RawImage>().color = Color.white;
    		targetObj.GetComponent<BattleMonster>().SPFXEnable(false);
    		// isAllDead becomes true when at least one target's DeadAction returns true, and that
    		// plays the chain unit's defeat voice.
    		bool deadFlag = targetObj.GetComponent<BattleMonster>().DeadAction();

    		if (deadFlag) { isAllDead = true; }
    	}

    	if (isAllDead) {
			// ユニットチェイン撃破SE
			CriSoundManager.Instance.PlayCue(SoundPlayerType.VOICE, "CS-SE-UnitBattle" + _chainUnitId, (int)SeDefine.UnitBattleVoice3);
		}

    	// Resets the chain so the _chainCount check in ActionNext will not fire again this turn.
    	_chainCount = -1;
    	_chainDamage = 0;
		_chainTargetList = new List<GameObject>();

		Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(x1 => {
			ActionNext();
		}).AddTo(this);
    }

    // ターゲット選択
    public List<GameObject> TargetSearch(int unitType, int actionTarget) {
    	// Returns every living actor of the given side in this turn's queue, in the order
    	// actionTarget names. It never returns just one target.
    	List<GameObject> tmpTargetGameObjectList = new List<GameObject>();
    	List<ActiveInfo> tmpAliveList = new List<ActiveInfo>();

    	// Orders: 1 by jsonKey, 2 random via Guid.NewGuid, 3/4 by Hp up/down, 5/6 by MaxHp
    	// up/down, 7/8 by Atk up/down, 9/10 by Def up/down, 11/12 by Agi up/down.
    	if (unitType == BattleConstants.UNIT_TYPE_PARTY) { 
    		switch (actionTarget) {
    			case 1:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.jsonKey).ToList();
    			break;
    			case 2:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => Guid.NewGuid()).ToList();
    			break;
    			case 3:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp).ToList();
    			break;
    			case 4:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp).ToList();
    			break;
    			case 5:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.MaxHp).ToList();
    			break;
    			case 6:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.MaxHp).ToList();
    			break;
    			case 7:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Atk).ToList();
    			break;
    			case 8:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Atk).ToList();
    			break;
    			case 9:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Def).ToList();
    			break;
    			case 10:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Def).ToList();
    			break;
    			case 11:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Agi).ToList();
    			break;
    			case 12:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Agi).ToList();
    			break;
    		}

    		// An actionTarget outside 1 to 12 leaves the list empty, so it falls back to a random
    		// order. If no one of that side is alive, the fallback is empty too and so is the
    		// result.
    		if (0 < tmpAliveList.Count) {
    			foreach (ActiveInfo tmpActive in tmpAliveList) {
		    		tmpTargetGameObjectList.Add(tmpActive.gameObj);
		    	}
    		} else {
    			tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_PARTY).Where(a => a.gameObj.GetComponent<BattleUnit>().statusInfo.Hp > 0).OrderBy(a => Guid.NewGuid()).ToList();
    			foreach (ActiveInfo tmpActive in tmpAliveList) {
		    		tmpTargetGameObjectList.Add(tmpActive.gameObj);
		    	}
    		}
    	} else if (unitType == BattleConstants.UNIT_TYPE_ENEMY) { 
    		switch (actionTarget) {
    			case 1:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.jsonKey).ToList();
    			break;
    			case 2:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => Guid.NewGuid()).ToList();
    			break;
    			case 3:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp).ToList();
    			break;
    			case 4:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp).ToList();
    			break;
    			case 5:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.MaxHp).ToList();
    			break;
    			case 6:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.MaxHp).ToList();
    			break;
    			case 7:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Atk).ToList();
    			break;
    			case 8:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Atk).ToList();
    			break;
    			case 9:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Def).ToList();
    			break;
    			case 10:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Def).ToList();
    			break;
    			case 11:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Agi).ToList();
    			break;
    			case 12:
					tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderByDescending(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Agi).ToList();
    			break;
    		}

    		if (0 < tmpAliveList.Count) {
    			foreach (ActiveInfo tmpActive in tmpAliveList) {
		    		tmpTargetGameObjectList.Add(tmpActive.gameObj);
		    	}
    		} else {
    			tmpAliveList = _activeOrderList.Where(a => a.unitType == BattleConstants.UNIT_TYPE_ENEMY).Where(a => a.gameObj.GetComponent<BattleMonster>().statusInfo.Hp > 0).OrderBy(a => Guid.NewGuid()).ToList();
    			foreach (ActiveInfo tmpActive in tmpAliveList) {
		    		tmpTargetGameObjectList.Add(tmpActive.gameObj);
		    	}
    		}
    	}

		// Any other unitType returns an empty list.
		return tmpTargetGameObjectList;
    }

    // ターン終了時の処理
    public void TurnFinish(bool isContinue = false) {
		// Ends a turn: it spends a gear turn, ticks turn-based effects, syncs the boss trailing
		// gauge, handles dead units and monsters, then after 0 or 1 s resets the queue state and
		// starts the next turn's line tween.
		Debug.Log("TurnFinish");
		// isContinue is true only from PanelOutComplete, where the forced end must not spend a
		// gear turn.
		if (!isContinue) {
			// ARIA装備ターン消費
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.GearTurnUpdate();
		}
		
		// ターンが進む場合に効果が終了するスキル効果終了チェック
		TurnFinishSkillEffect();

		// ボスハンマーHP初期化
		if (BigBossBattle()) {
			UpdateBossHpAdd();
		}
		
		double nextTimer = 0.0;
		int alivePartyCount = AlivePartyCheck();
		// With no living unit the continue screen is already scheduled and the turn stops here.
		if (alivePartyCount == BattleConstants.ALIVE_ERROR) {
			return;
		} else if (1 <= alivePartyCount) {
			// When AlivePartyCheck swapped a substitute in, the next turn waits 1 s for the swap.
			nextTimer = 1.0;
		}
		Debug.Log("alivePartyCount : " + alivePartyCount);

		// A cleared wave has already moved to the next wave or the quest clear inside
		// AliveEnemyCheck.
		if (!AliveEnemyCheck()) {
			return;
		}

		Observable.Timer(System.TimeSpan.FromSeconds(nextTimer)).Subscribe(x1 => {
			_actionNo = 0;
			_isRevive = false;
			_turn++;
			_spCount = 0;

			_TurnLine.GetComponents<uTweenRect>()[0].ResetToBeginning();
			_TurnLine.GetComponents<uTweenRect>()[0].Play(true);

			// In manual mode the status panel comes back on every living monster, but only outside
			// boss battles.
			if (!_autoBattle) {
				// 一周したら表示
				foreach (GameObject monsterObject in _MonsterGroupList) {
					if (0 < monsterObject.GetComponent<BattleMonster>().statusInfo.Hp 
						&& (!BigBossBattle() && !monsterObject.GetComponent<BattleMonster>()._bigBossFlag)) {
						monsterObject.GetComponent<BattleMonster>().MonsterStatus().SetActive(true);
					}
				}

				// パネル変更
				SingletonMonoBehaviourFast<BattleCommondView>.Instance.SetAutoBattle(_autoBattle);
			}
		}).AddTo(this);
    }

    /// <summary>
    /// Creates this wave's monster objects from the prefab. Each takes a fixed position, an effect
    /// slot and a battle slot from creation counter cnt, and the final wave's boss is marked in
    /// boss battles.
    /// </summary>
    private void MonsterCreate() {
    	_MonsterGroupList = new List<GameObject>();

    	// モンスター作成処理
    	int cnt = 0;
    	UnitEntity.MonsterInfo monsterInfo = null;
    	int waveId = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list.Count - 1;
	    int waveCnt = ApiCommonDto.userBattleInfo.battle_wave_info.Count - 1;
		int monsterCnt = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list.Count - 1;
    	// Walks monster_list backwards, so the last entry takes position 0, and each object is
    	// named by its 1-based list index.
    	for (int i = waveId; 0 <= i; i--) {
    		monsterInfo = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list[i];
			
			var monsterObject = Instantiate(Resources.Load("Prefab/Battle/MonsterInfo") as GameObject);
			monsterObject.name = "MonsterInfo" + (i + 1);
			monsterObject.transform.SetParent(_MonsterGroup.transform, false);
			Vector3 monsterVector = BattleConstants.MonsterPositionList[cnt];
			monsterObject.GetComponent<RectTransform>().localPosition = monsterVector;
    		// The entrance tween slides in from 40 units left to the position; both ends sit 50
    		// units above it.
    		monsterObject.GetComponent<uTweenPosition>().from = new Vector3(monsterVector.x - 40f, monsterVector.y + 50f, 0);
    		monsterObject.GetComponent<uTweenPosition>().to = new Vector3(monsterVector.x, monsterVector.y + 50f, 0);

    		monsterObject.GetComponent<BattleMonster>().SetMonsterEffect(MonsterEffectGroupList()[cnt]);
    		monsterObject.GetComponent<BattleMonster>().Init(monsterInfo, i);

    		monsterObject.GetComponent<BattleMonster>().SetMonsterEffect(_MonsterEffectGroupList[cnt]);
    		monsterObject.GetComponent<BattleMonster>().SetMonsterBattle(_MonsterBattleGroupList[cnt]);
    		_MonsterBattleGroupList[cnt].GetComponent<RectTransform>().localPosition = monsterVector;

    		// Only the last monster_list entry of the final wave is flagged as big boss, and only
    		// in BigBossBattle mode.
    		if (BigBossBattle() && waveCnt == _battleStep && monsterCnt == i) {
    			monsterObject.GetComponent<BattleMonster>()._bigBossFlag = true;
    		}

    		_MonsterGroupList.Add(monsterObject);
			cnt++;
		}
		
		foreach(GameObject targetObj in _MonsterGroupList) {
			// Moves the child at sibling index 2 to the front, then records every monster's draw
			// order as its original and current index.
			if (targetObj.transform.GetSiblingIndex() == 2) {
				targetObj.transform.SetSiblingIndex(0);
			}
		}

		foreach(GameObject targetObj in _MonsterGroupList) {
    		targetObj.GetComponent<BattleMonster>()._orgIndex = targetObj.transform.GetSiblingIndex();
    		targetObj.GetComponent<BattleMonster>()._nowIndex = targetObj.transform.GetSiblingIndex();
		}
    }

    // ターン開始時生存確認処理(Party)
    private bool AliveCheck() {
		// Before each action it checks the party first. Dead members not yet replaced are swapped
		// for a substitute, and an empty party opens the continue screen after 1 s. It then checks
		// the monsters and handles a cleared wave. It returns true only when both sides still have
		// someone alive.
		int alive = 0;
		foreach (GameObject unitObj in _UnitGroupList) {
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				alive++;
			} else {
				// 戦闘メンバーの交代
				if (!unitObj.GetComponent<BattleUnit>()._isBattleChanged && 5 <= _UnitGroupList.Count) {
					if (!_UnitGroupList[4].GetComponent<BattleUnit>()._isBattle) {
						ChangeParty(unitObj, _UnitGroupList[4]);
					} else if (6 <= _UnitGroupList.Count && !_UnitGroupList[5].GetComponent<BattleUnit>()._isBattle) {
						ChangeParty(unitObj, _UnitGroupList[5]);
					}
				}
			}
		}

		// ユニット
		if (alive == 0) {
			Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(x1 => {
				SingletonMonoBehaviourFast<BattleContinueView>.Instance.Init();
	 		}).AddTo(this);

			return false;
		} else {
			// モンスター
			alive = 0;
			foreach(GameObject tmpMonsterObj in _MonsterGroupList) {
				if (0 < tmpMonsterObj.GetComponent<BattleMonster>().statusInfo.Hp) {
					alive++;
				}
			}

			// モンスター
			if (alive == 0) {
				// ボスハンマーHP初期化
				if (BigBossBattle()) {
					UpdateBossHpAdd();
				}

				Debug.Log("ウェーブクリア " + ApiCommonDto.userBattleInfo.battle_wave_info.Count + ":" + (_battleStep + 1));
				// On the last wave, e.g. 3 waves with _battleStep 2, the quest is cleared;
				// otherwise the monsters are destroyed and the next wave is prepared.
				if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == _battleStep + 1) {
					// クエストクリア処理
					QuestClear();
				} else {
					// 次バトル処理
					foreach (GameObject objBattleMonster in _MonsterGroupList.ToArray()) {
						Destroy(objBattleMonster);
					}
					foreach (GameObject tmpMonsterEffect in _MonsterEffectGroupList) {
						tmpMonsterEffect.SetActive(false);
					}

					// Turn effects and swaps are settled here because TurnFinish is not reached
					// when the wave ends mid-turn.
					TurnFinishSkillEffect();

					double nextTimer = 0.0;
					int alivePartyCount = AlivePartyCheck();
					// No living unit: the continue screen is already scheduled.
					if (alivePartyCount == BattleConstants.ALIVE_ERROR) {
						return false;
					} else if (1 <= alivePartyCount) {
						nextTimer = 1.0;
					}

					Observable.Timer(System.TimeSpan.FromSeconds(nextTimer)).Subscribe(x1 => {
						NextBattleStep();
	 				}).AddTo(this);
				}

				return false;
			}

			return true;
		}
    }

    // ターン開始時生存確認処理(Party)
    private int AlivePartyCheck() {
    	// End-of-turn party check. It plays death for dead units and swaps in substitutes as
    	// AliveCheck does. It returns the number of swaps, or ALIVE_ERROR with the continue screen
    	// scheduled when no unit is alive.
    	Debug.Log("AlivePartyCheck");

		int aliveCount = 0;
		int alive = 0;
		foreach (GameObject unitObj in _UnitGroupList) {
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				alive++;
			} else {
				// DEADアクション
				unitObj.GetComponent<BattleUnit>().DeadAction();

				// 戦闘メンバーの交代
				if (!unitObj.GetComponent<BattleUnit>()._isBattleChanged && 5 <= _UnitGroupList.Count) {
					if (!_UnitGroupList[4].GetComponent<BattleUnit>()._isBattle) {
						ChangeParty(unitObj, _UnitGroupList[4]);
						// The count is the swaps made, not the survivors, so TurnFinish waits 1 s
						// only when a substitute entered.
						aliveCount++;
					} else if (6 <= _UnitGroupList.Count && !_UnitGroupList[5].GetComponent<BattleUnit>()._isBattle) {
						ChangeParty(unitObj, _UnitGroupList[5]);
						aliveCount++;
					}
				}
			}
		}

		// ユニット
		if (alive == 0) {
			Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(x1 => {
				SingletonMonoBehaviourFast<BattleContinueView>.Instance.Init();
	 		}).AddTo(this);
			
			return BattleConstants.ALIVE_ERROR;
		}

		return aliveCount;
    }

    // ターン開始時生存確認処理(Enemy)
    private bool AliveEnemyCheck() {
		// End-of-turn monster check. It plays death for the fallen and, when none remain, clears
		// the quest or moves to the next wave; it returns false in that case.
		int alive = 0;
		foreach (GameObject tmpMonsterObj in _MonsterGroupList) {
			if (0 < tmpMonsterObj.GetComponent<BattleMonster>().statusInfo.Hp) {
				alive++;
			} else {
				// DEADアクション
				tmpMonsterObj.GetComponent<BattleMonster>().DeadAction();
			}
		}

		// モンスター
		if (alive == 0) {
			Debug.Log("ウェーブクリア " + ApiCommonDto.userBattleInfo.battle_wave_info.Count + ":" + (_battleStep + 1));
			if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == _battleStep + 1) {
				// クエストクリア処理
				QuestClear();
			} else {
				// 次バトル処理
				foreach (GameObject objBattleMonster in _MonsterGroupList.ToArray()) {
					Destroy(objBattleMonster);
				}
				foreach (GameObject tmpMonsterEffect in _MonsterEffectGroupList) {
					tmpMonsterEffect.SetActive(false);
				}

				// Unlike AliveCheck, this path goes on to the next wave without a swap delay.
				NextBattleStep();
			}

			return false;
		}

		return true;
    }

    // ターンが進む場合に効果が終了するスキル効果終了チェック
    private void TurnFinishSkillEffect() {
    	// Aria
		foreach (GameObject unitObj in _UnitGroupList) {
			// For each living unit and monster it applies turn effects, removes the expired ones
			// and lowers the cooldown counter by 1; units also reset their panel's skill display.
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				unitObj.GetComponent<BattleUnit>().TurnStateEffect();
				unitObj.GetComponent<BattleUnit>().DeleteTurnStateEffect();
				unitObj.GetComponent<BattleUnit>().SubCT(1);
				unitObj.GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().ActiveSkillUnset();
				unitObj.GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().SpSkillDisplayReset();
			}
		}

    	// Monster
		foreach (GameObject monsterObj in _MonsterGroupList) {
			if (0 < monsterObj.GetComponent<BattleMonster>().statusInfo.Hp) {
				monsterObj.GetComponent<BattleMonster>().TurnStateEffect();
				monsterObj.GetComponent<BattleMonster>().DeleteTurnStateEffect();
				monsterObj.GetComponent<BattleMonster>().SubCT(1);
			}
		}
    }

    // メンバーの入れ替えによるステータス変更
    private void ChangeParty(GameObject deadObject, GameObject aliveObject) {
		// Puts a reserve in a dead member's place and position, slides both panels, and appends
		// the reserve to the current queue as a plain attack on target rule 1. _isRevive delays
		// the next actor so the entry can play.
		_isRevive = true;
    	deadObject.GetComponent<BattleUnit>()._isBattleChanged = true;

    	// 登場位置と攻撃エフェクト
		aliveObject.GetComponent<BattleUnit>().UnitImage().GetComponent<SkeletonGraphic>().color = new Color(1f, 1f, 1f, 0f);
        // The reserve starts fully transparent and takes the dead unit's position, effect position
        // and draw index.
        aliveObject.GetComponent<BattleUnit>().UnitInBattle(deadObject.GetComponent<RectTransform>().localPosition, 
        													deadObject.GetComponent<BattleUnit>().UnitEffect().transform.localPosition, 
        													deadObject.GetComponent<BattleUnit>()._nowIndex);

        // パネルの移動
		aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().from = new Vector3(deadObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<RectTransform>().localPosition.x,
																											 aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().from.y,
																 											 aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().from.z);
		// Only the x of the panel tween is taken from the dead unit's panel; y and z keep the
		// reserve's own tween values.
		aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().to = new Vector3(deadObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<RectTransform>().localPosition.x,
																											aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().to.y,
																											aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().to.z);
        deadObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().ResetToBeginning();
        aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().ResetToBeginning();
        deadObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().Play(true);
        aliveObject.GetComponent<BattleUnit>().UnitPanel().GetComponent<uTweenPosition>().Play(true);

        // デッキ攻撃選出
        ActiveInfo tmpActiveInfo = new ActiveInfo();
		tmpActiveInfo.unitType = BattleConstants.UNIT_TYPE_PARTY;
		tmpActiveInfo.gameObj = aliveObject;
		// Appended at the end, so the reserve acts in this turn after everyone already queued.
		_activeOrderList.Add(tmpActiveInfo);

        // 攻撃順設定
        aliveObject.GetComponent<BattleUnit>().statusInfo.actionType = BattleConstants.ACTION_ATTACK;
        aliveObject.GetComponent<BattleUnit>().statusInfo.actionTarget = 1;
    }

    // 次ステップへ移行
    private void NextBattleStep() {
		// After 0.3 s it shows the cleared wave's reward count. With no reward it starts the
		// units' move at once; with a reward only the counter animation starts here.
		Observable.Timer(System.TimeSpan.FromSeconds(0.3f)).Subscribe(x1 => {
			// ウェーブアイテムチェック
			int rewardCount = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].reward_count;
			if (0 < rewardCount) {
				// ウェーブアイテム加算演出
				SetItemCount(rewardCount);
			} else {
	    		// ユニット全員ステップ移行アクション
	    		NextBattleUnitMove();
	    	}
		}).AddTo(this);
    }

    // ユニット全員ステップ移行アクション
    public void NextBattleUnitMove() {
    	// Stops the menu button. While a log is open, living units walk on to the next stage and
    	// NextBattleMove follows after 0.2 s. After QuestClear has set _battleLog to null, living
    	// units play their finish action instead.
    	Debug.Log("NextBattleUnitMove");

		// メニューボタンは停止する
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuButton().GetComponent<Button>().enabled = false;

		foreach (GameObject unitObj in _UnitGroupList) {
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				if (_battleLog != null) {
					unitObj.GetComponent<BattleUnit>().NextStageMove();

					// 装備中は解除
					if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive) {
						unitObj.GetComponent<BattleUnit>().UnitEffect().GetComponent<BattleEffects>().GearEffectEnable(false);
					}
				} else {
					unitObj.GetComponent<BattleUnit>().FinishAction();
				}
			}
		}

		if (_battleLog != null) {
			Observable.Timer(System.TimeSpan.FromSeconds(0.2f)).Subscribe(x1 => {
				NextBattleMove();
			}).AddTo(this);
		}
    }

    // 次ステージ移行
    public void NextBattleMove() {
    	// Saves the current wave's log with its 1-based step and turn, opens a new log, resets the
    	// queue index, SP count and turn, advances _battleStep and scrolls the background.
    	Debug.Log("NextBattleMove");

		// ログ保存
		_battleLog.battle_step = _battleStep + 1;
		_battleLog.turn = _turn;
		_battleLogList.Add(_battleLog);

		// ログ初期化
		_battleLog = new UserBattleDto.BattleLog();
		UserBattleDto.BattleUnitLog tmpBattleUnitLog = null;
		foreach (UnitEntity.UnitBattleInfo tmpBattleUnitInfo in ApiCommonDto.userBattleInfo.battle_unit_list) {
			tmpBattleUnitLog = new UserBattleDto.BattleUnitLog();
			tmpBattleUnitLog.unit_id = tmpBattleUnitInfo.unit_id;
			_battleLog.unit_log.Add(tmpBattleUnitLog);
		}

    	// 行動番号初期化(Monster)
    	_actionNo = 0;

		// SP初期化
		_spCount = 0;

    	// ターンカウント初期化
    	_turn = 1;

    	// ステップ数追加
    	_battleStep = _battleStep + 1;

    	// 移動背景変更
		Texture moveTexture = _MoveBg.GetComponent<RawImage>().texture;
		// Repeat wrapping lets the moving background tile while its position tween scrolls it.
		moveTexture.wrapMode = TextureWrapMode.Repeat;
		_MoveBg.GetComponent<RawImage>().texture = moveTexture;

    	// 移動背景動作
		_MoveBg.GetComponent<RawImage>().color = new Color(1f, 1f, 1f, 1f);
		_MoveBg.GetComponent<uTweenPosition>().ResetToBeginning();
		_MoveBg.GetComponent<uTweenPosition>().Play(true);
		_MoveBg.GetComponent<RawImage>().enabled = true;
		_CenterBg.GetComponent<RawImage>().enabled = false;

		// The wave banner appears after 0.3 s, or after 1.3 s before the final wave so the boss
		// intro can play first.
		double bossTimer = 0.3f;
		if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == _battleStep + 1) {
			// タイムアタックは回避※デモ用特殊防衛品
			if (ApiCommonDto.userBattleInfo.view_info.event_type_id == 3 || ApiCommonDto.userBattleInfo.view_info.event_type_id == 4) {
			} else {
				// BGM
				CriSoundManager.Instance.RegisterCueSheet("CS-BGM-BattleBoss");
				// The boss BGM cue sheet is registered, but the track starts only while gear is
				// not active.
				if (!SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive) {
					StartCoroutine(CriSoundManager.Instance.BGMRegistToPlay("CS-BGM-BattleBoss", (int)BgmDefine.BattleBoss));
				}
			}

    		string imageId = string.Empty;
    		int hp = 0;
    		int sp = 0;

    		// The final wave's last monster supplies the intro image and, in boss battles, the
    		// icon and gauge maxima.
    		int bossMonsterCount = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list.Count - 1;
			UnitEntity.MonsterInfo tmpMonsterInfo = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].monster_list[bossMonsterCount];
			imageId = tmpMonsterInfo.image_id;
			hp = tmpMonsterInfo.hp;
			if (tmpMonsterInfo.sp_skill_info.sp_skill_id != null) { sp = tmpMonsterInfo.sp_skill_info.active_param; }

    		string monsterImagePath = HttpManager.CreateContentsPath(0, (int)FileType.Monster, imageId, ".png", "", "");
			new HttpTextureManager(this).LoadTexture(0, monsterImagePath, _AppearImage, false, null);

			// ボス系モンスターの場合はテクスチャ取得
			if (BigBossBattle()) {
	    		monsterImagePath = HttpManager.CreateContentsPath(0, (int)FileType.Monster, imageId, ".png", "", "_icon");
				new HttpTextureManager(this).LoadTexture(0, monsterImagePath, _MonsterIcon, true, null);

				_maxBossHp = hp;
   				_maxBossSp = sp;
			}

			_BossAppear.SetActive(true);
			bossTimer = bossTimer + 1.0f;
		}

		Observable.Timer(System.TimeSpan.FromSeconds(bossTimer)).Subscribe(x1 => {
			// スタートボタン演出
			_StartText.GetComponent<Text>().enabled = false;
			_WaveStartBg.SetActive(false);
			_WaveNoText.GetComponent<Text>().text = string.Format("W A V E {0}", _battleStep + 1);
			_WaveGroup.SetActive(true);
			_WaveGroup.GetComponent<uTweenAlpha>().ResetToBeginning();
			_WaveGroup.GetComponent<uTweenAlpha>().Play(true);
			_WaveNoBg.GetComponent<uTweenImage>().ResetToBeginning();
			_WaveNoBg.GetComponent<uTweenImage>().Play(true);

	    	// ウェーブ演出
	    	SetWave();
 		}).AddTo(this);
    }

    /// <summary>
    /// Destroys the boss intro. In a one-wave battle this is where FirstSetting runs, because Init
    /// deferred it.
    /// </summary>
    public void BossAppearFinish() {
		// 削除
		Destroy(_BossAppear);

		if (ApiCommonDto.userBattleInfo.battle_wave_info.Count == 1) {
			// 初期設定
			FirstSetting();
		}
    }

    /// <summary>
    /// Triggers the gear burst effect on every living unit.
    /// </summary>
    public void UnitGearBurstEffect() {
    	foreach (GameObject unitObj in _UnitGroupList) {
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				unitObj.GetComponent<BattleUnit>().UnitEffect().GetComponent<BattleEffects>().GearBurst();
			}
		}
    }

    /// <summary>
    /// Closes the gear burst background and turns off the gear effect on every living unit.
    /// </summary>
    public void UnitGearBurstEffectRealse() {
    	SingletonMonoBehaviourFast<BattleCommondView>.Instance.OutGearBurstBg();

    	foreach (GameObject unitObj in _UnitGroupList) {
			if (0 < unitObj.GetComponent<BattleUnit>().statusInfo.Hp) {
				unitObj.GetComponent<BattleUnit>().UnitEffect().GetComponent<BattleEffects>().GearEffectEnable(false);
			}
		}
    }

    /// <summary>
    /// Animates the counter from the old total to the new one. Example: 3 + 2 tweens 3 to 5 and
    /// stores 5.
    /// </summary>
    private void SetItemCount(int addItemCount) {
		// ウェーブアイテムアニメーション
		_ItemCount.GetComponent<uTweenNumber>().from = _itemCount;
		_ItemCount.GetComponent<uTweenNumber>().to = _itemCount + addItemCount;
		_ItemCount.GetComponent<uTweenNumber>().ResetToBeginning();
		_ItemCount.GetComponent<uTweenNumber>().Play(true);

		_itemCount = _itemCount + addItemCount;
    }

    /// <summary>
    /// Sets the wave markers for 1, 2 or 3 waves by turning on the current marker and the previous
    /// one's off state; any other wave count only updates the number.
    /// </summary>
    private void SetWave() {
		// ウェーブ演出
		_WaveCount.GetComponent<Text>().text = (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep + 1).ToString();
    	int waveCount = ApiCommonDto.userBattleInfo.battle_wave_info.Count;
    	if (waveCount == 1) {
    		_WaveOn3.SetActive(true);
    	} else if (waveCount == 2) {
    		if (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep == 0) {
    			_WaveOn1.SetActive(true);
    			_WaveOff3.SetActive(true);
    		} else if (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep == 1) {
    			_WaveOn1.SetActive(false);
    			_WaveOff1.SetActive(true);
    			_WaveOn3.SetActive(true);
    		}
    	} else if (waveCount == 3) {
    		if (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep == 0) {
    			_WaveOn1.SetActive(true);
    			_WaveOff2.SetActive(true);
    			_WaveOff3.SetActive(true);
    		} else if (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep == 1) {
    			_WaveOn1.SetActive(false);
    			_WaveOff1.SetActive(true);
    			_WaveOn2.SetActive(true);
    			_WaveOff2.SetActive(false);
    		} else if (SingletonMonoBehaviourFast<BattleView>.Instance._battleStep == 2) {
    			_WaveOn2.SetActive(false);
    			_WaveOff2.SetActive(true);
    			_WaveOn3.SetActive(true);
    			_WaveOff3.SetActive(false);
    		}
    	}
    }

    // クエストクリア処理
    private void QuestClear() {
    	// Clears the quest: plays a voice from a random living unit, closes the final log, saves
    	// the auto settings, then shows the last wave's reward or moves the units.
    	Debug.Log("QuestClear");

		// クリアSE
    	List<GameObject> aliveTargetList = TargetSearch(BattleConstants.UNIT_TYPE_PARTY, 2);
		// TargetSearch with rule 2 returns living units in random order, and the first one is
		// used.
		string cueTitle = aliveTargetList[0].GetComponent<BattleUnit>().statusInfo.unitId;
		CriSoundManager.Instance.PlayCue(SoundPlayerType.VOICE, "CS-SE-UnitBattle" + cueTitle, (int)SeDefine.UnitBattleVoice2);

		// 最終ログ
		_battleLog.battle_step = _battleStep + 1;
		_battleLog.turn = _turn;
		_battleLogList.Add(_battleLog);
		// A null _battleLog marks the quest as cleared, so NextBattleUnitMove plays finish actions
		// instead of moving on.
		_battleLog = null;

		// オート設定を保存する
		int tmpInt = 0;
		if (_autoBattle) { tmpInt = 1; }
    	// Each flag is saved as 1 or 0, which Init reads back on the next battle.
    	PlayerPrefs.SetInt("battle_auto", tmpInt);
		tmpInt = 0;
		if (_autoSkill) { tmpInt = 1; }
    	PlayerPrefs.SetInt("battle_auto_skill", tmpInt);
		tmpInt = 0;
		if (_autoSp) { tmpInt = 1; }
    	PlayerPrefs.SetInt("battle_auto_sp", tmpInt);
    	PlayerPrefs.Save();

		// Boss battles skip the reward counter and go straight to the unit move.
		if (!BigBossBattle()) {
			// ウェーブアイテムチェック
			Observable.Timer(System.TimeSpan.FromSeconds(0.3f)).Subscribe(x1 => {
				int rewardCount = ApiCommonDto.userBattleInfo.battle_wave_info[_battleStep].reward_count;
				if (0 < rewardCount) {
					// ウェーブアイテム加算演出
					SetItemCount(rewardCount);
				} else {
		    		// ユニット全員ステップ移行アクション
		    		NextBattleUnitMove();
		    	}
	 		}).AddTo(this);
	 	} else {
	 		NextBattleUnitMove();
	 	}
    }

    /// <summary>
    /// The menu collider doubles as a busy flag: the log list is posted only when it was inactive,
    /// and it is left active afterwards.
    /// </summary>
    public void QuestClearApi() {
		// 二重タップ防止
		if (!SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuColider().activeSelf) {
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.MenuColider().SetActive(true);
			
			BattleSceneManager atBattleSceneManager = SingletonMonoBehaviourFast<BattleSceneManager>.Instance;
			atBattleSceneManager.GetComponent<UserQuestEndApi>().PostData(_battleLogList);
		}
    }

    // QuestEndAPI成功時の処理
    public void CallBackQuestClear(bool isStart) {
		// In the tutorial it sets the opening scene as the next scene and moves there after 1 s,
		// skipping the normal result flow.
		if (ApiCommonDto.tutorialFlag) {
			// Openingからタップが無いと実行されないので1秒後に強制実行
			OpeningSceneManager._updateFlag = true;
			NextSceneManager._nextSceneName = "SCENE_OPENING";
			Observable.Timer(System.TimeSpan.FromSeconds(1.0f)).Subscribe(x1 => {
				SingletonMonoBehaviourFast<NextSceneManager>.Instance.NextView();
	 		}).AddTo(this);

			// チュートリアル処理
			return;
		}

		// クエスト完了
		if (ApiCommonDto.userBattleResultInfo.view_info.quest_group_complete_flag == "1") {
			// A quest group complete flag of "1" clears _questBackFlag.
			ApiCommonDto._questBackFlag = false;
		}

		// When isStart is false the battle status is set to result, and the wave-end story runs
		// instead of the result view on a first clear (clear_count 0) with a story id other than
		// "0". When isStart is true the result view is shown at once.
		if (!isStart) {
			// ステージ情報ステータス上書き
			ApiCommonDto.userBattleInfo.view_info.battleStatus = BattleStatus.BATTLE_RESULT;

			// 未開放のストーリーが開放される場合の処理
			if (ApiCommonDto.userBattleInfo.view_info.wave_end_story_id != "0" && ApiCommonDto.userBattleInfo.view_info.clear_count == 0) {
				ApiCommonDto._storyId = ApiCommonDto.userBattleInfo.view_info.wave_end_story_id;
				ApiCommonDto._storyToSceneName = "SCENE_BATTLE";
				SceneLoadManager._sceneName = "SCENE_STORY";
				SingletonMonoBehaviourFast<HttpManager>.Instance.GetComponent<UserStoryApi>().PostData();
			} else {
				// 通常のリザルト処理
				// BGM
				CriSoundManager.Instance.RegisterCueSheet("CS-BGM-Battle");
				StartCoroutine(CriSoundManager.Instance.BGMRegistToPlay("CS-BGM-Battle", (int)BgmDefine.Result));

				// リザルト演出表示
				_BattleResultView.GetComponent<BattleResultView>().ClearInfo();
				_BattleResultView.SetActive(true);
			}
		} else {
			// BGM
			CriSoundManager.Instance.RegisterCueSheet("CS-BGM-Battle");
			StartCoroutine(CriSoundManager.Instance.BGMRegistToPlay("CS-BGM-Battle", (int)BgmDefine.Result));

			// リザルト演出表示
			_BattleResultView.GetComponent<BattleResultView>().ClearInfo();
			_BattleResultView.SetActive(true);
		}
    }

    /// <summary>
    /// Plays the second position tween of the unit panel group after a continue.
    /// </summary>
    public void ContinueComplete() {
    	// パネル移動
    	SingletonMonoBehaviourFast<BattleCommondView>.Instance.UnitPanelGroup().GetComponents<uTweenPosition>()[1].ResetToBeginning();
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.UnitPanelGroup().GetComponents<uTweenPosition>()[1].Play(true);
    }

    // ユニットパネル初期化
    public void PanelOutComplete() {
    	// After a continue it puts every slot back to its start. Each unit gets full HP, panel and
    	// position; slots 0 to 3 re-enter battle, and the others return to reserve positions with
    	// panels tweening 300 up. Auto is then turned off and the turn is force-ended after 0.3 s.
    	Debug.Log("PanelOutComplete");

		// 初期化処理
		int i = 0;
		foreach (GameObject unitObj in _UnitGroupList) {
			BattleUnit unitObject = unitObj.GetComponent<BattleUnit>();
			unitObject.UnitPanel().GetComponent<BattleUnitPanel>().EnablePanel();
			// パネルの位置変更
			unitObject.UnitPanel().GetComponent<RectTransform>().localPosition = new Vector3(BattleConstants.UnitPanelPositionList[i].x,
																							 BattleConstants.UnitPanelPositionList[i].y,
																							 BattleConstants.UnitPanelPositionList[i].z);
			unitObject.UnitPanel().GetComponent<uTweenPosition>().from = new Vector3(BattleConstants.UnitPanelPositionList[i].x,
																					 BattleConstants.UnitPanelPositionList[i].y,
																					 BattleConstants.UnitPanelPositionList[i].z);
    		// Restores HP to each unit's MaxHp, alive or not.
    		unitObject.UpdateHp(unitObject.statusInfo.MaxHp, 9, 1, false);
    		unitObject.UnitPanel().GetComponent<BattleUnitPanel>().ActiveSkillUnset();
			unitObject.UnitPanel().GetComponent<BattleUnitPanel>().SpSkillDisplayReset();

			// The first four slots re-enter battle at their original draw index and their panels
			// tween 300 down; swap flags are cleared so each death can be replaced again.
			if (i < 4) {
				unitObject._isBattle = true;
				unitObject._isBattleChanged = false;

				unitObject.UnitPanel().GetComponent<uTweenPosition>().to = new Vector3(BattleConstants.UnitPanelPositionList[i].x,
																					   BattleConstants.UnitPanelPositionList[i].y - 300f,
																					   BattleConstants.UnitPanelPositionList[i].z);

				unitObject.UnitInBattle(unitObj.GetComponent<RectTransform>().localPosition, 
							   			unitObject.UnitEffect().transform.localPosition, 
							   			unitObject._orgIndex);

			} else {
				unitObject.UnitPanel().GetComponent<uTweenPosition>().to = new Vector3(BattleConstants.UnitPanelPositionList[i].x,
																					   BattleConstants.UnitPanelPositionList[i].y + 300f,
																					   BattleConstants.UnitPanelPositionList[i].z);
				unitObject._isBattle = false;
				unitObject._isBattleChanged = false;
				
				unitObj.GetComponent<RectTransform>().localPosition = BattleConstants.UnitPositionList[i];
				unitObject.UnitEffect().transform.localPosition = BattleConstants.UnitEffectPositionList[i];
			}

			i++;
		}

		SingletonMonoBehaviourFast<BattleCommondView>.Instance.UnitPanelGroup().GetComponents<uTweenPosition>()[0].ResetToBeginning();
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.UnitPanelGroup().GetComponents<uTweenPosition>()[0].Play(true);

		// オートを解除し、0.3秒後にターンを終了する
		SingletonMonoBehaviourFast<BattleCommondView>.Instance.SetAutoBattle(false);

		// TurnFinish(true) ends the turn without spending a gear turn.
		Observable.Timer(System.TimeSpan.FromSeconds(0.3f)).Subscribe(x1 => {
			// ターンを強制終了させる
			TurnFinish(true);
 		}).AddTo(this);
    }

    /// <summary>
    /// Boss-gauge mode is on when event_type_id is 3 or 4 or tab_type_id is 2; it also switches the
    /// top UI group and the boss BGM rules elsewhere here.
    /// </summary>
    public static bool BigBossBattle() {
    	// タイムアタック 1000番台防衛隊
    	if (ApiCommonDto.userBattleInfo.view_info.event_type_id == 3
			|| ApiCommonDto.userBattleInfo.view_info.event_type_id == 4
			|| ApiCommonDto.userBattleInfo.view_info.tab_type_id == 2) {
			return true;
    	}

    	return false;
    }

    /// <summary>
    /// Applies an HP change to the boss gauge, using the sign convention set below, and passes the
    /// mask's current width, the full width, the change and _maxBossHp to GaugeHelper.GaugeSize.
    /// The returned width is applied at the full gauge height.
    /// </summary>
    public void UpdateBossHp(int param, int hpType) {

		// ダメージと回復の値はマイナスでわかるので絶対値取得（プラス入りたくないんだよ）
		if (hpType == BattleConstants.UPDATE_DAMAGE_DOWN) {
			// Damage leaves param as its absolute value, which shrinks the gauge, and a heal as its
			// negative, which grows it; any other hpType leaves it unchanged.
			if (param < 0) {
				param = param * -1;
			}
		} else if (hpType == BattleConstants.UPDATE_HEAL_UP) {
			// Example: a heal given as 300 becomes -300, and -300 also ends at -300, so a heal
			// always reaches GaugeSize negative.
			param = param * -1;
			if (0 < param) {
				param = param * -1;
			}
		}

		// ボスハンマーゲージ取得
		Vector2 maxGaugeSize = BattleConstants.GAUGE_HP_MAX_BOSS;

		float hpValue = GaugeHelper.GaugeSize(_HpGaugeMask.GetComponent<RectTransform>().sizeDelta.x, 
											  maxGaugeSize.x,
											  param,
											  _maxBossHp);

		_HpGaugeMask.GetComponent<RectTransform>().sizeDelta = new Vector2(hpValue, maxGaugeSize.y);
    }

    // ダメージ回復後にボスハンマーゲージを再セットする
    public void UpdateBossHpAdd() {
		// The trailing bar tweens from its own size to the mask's current size, showing the change
		// just made.
		_HpGaugeAdd.GetComponent<uTweenRect>().from = _HpGaugeAdd.GetComponent<RectTransform>().sizeDelta;
		_HpGaugeAdd.GetComponent<uTweenRect>().to = _HpGaugeMask.GetComponent<RectTransform>().sizeDelta;
		_HpGaugeAdd.GetComponent<uTweenRect>().ResetToBeginning();
		_HpGaugeAdd.GetComponent<uTweenRect>().Play(true);
    }

    public void UpdateBossSp(int nowSp) {
		// Example: nowSp 37 of 80 gives "46.25", shown as "46" with a smaller ".25%". The
		// invariant culture keeps '.' as the separator the Split relies on.
		string spPercent = (((float)nowSp / (float)_maxBossSp) * 100.0f).ToString("N2", System.Globalization.CultureInfo.InvariantCulture);
		_SpGaugeText.GetComponent<Text>().text = string.Format("{0}<size=20>.{1}%</size>", spPercent.Split('.')[0], spPercent.Split('.')[1]);

		Vector2 maxGaugeSize = BattleConstants.GAUGE_SP_MAX_BOSS;

		// The SP gauge width comes from the full width and nowSp over _maxBossSp, at the full
		// gauge height.
		float spValue = GaugeHelper.GaugeSize(maxGaugeSize.x, 
											  nowSp,
											  _maxBossSp);

		_SpGaugeMask.GetComponent<RectTransform>().sizeDelta = new Vector2(spValue, maxGaugeSize.y);
    }
}
