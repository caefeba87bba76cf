/*
 * Controls one player-side unit in battle. It loads the unit's Spine skeleton and SPFX effect from
 * an asset bundle, keeps its stats and status effects, and plays each turn's action. A turn runs
 * as SetAction, which picks a normal attack, active skill or SP skill from the panel selection or
 * the auto-battle gumbit. ActionStart then picks targets and precomputes every hit as ActionInfo
 * records, and a chain of Spine callbacks (ActionMove, ActionMoveComplete, HitEffect,
 * ActionComplete) moves the unit, applies damage per 'action-N' event and hands control back
 * through BattleView.ActionNext. The fields _attackInfo, _attackList, _supportList, _attackCount
 * and _hitEffectCount carry state between those callbacks and are cleared at the end of
 * ActionComplete. Each callback hooks the next handler and unhooks itself, so the order of
 * hooking, ClearTrack and SetAnimation calls matters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using uTools;
using Spine;
using Spine.Unity;
using SPFX;
using Entity;
using Manager;
using SkillEffectInfo = Entity.UnitEntity.SkillEffectInfo;
using ActiveSkillInfo = Entity.UnitEntity.ActiveSkillInfo;
using AutoSkillInfo = Entity.UnitEntity.AutoSkillInfo;
using ResistInfo = Entity.UnitEntity.ResistInfo;
using SpSkillInfo = Entity.UnitEntity.SpSkillInfo;

/// <summary>
/// Battle unit.
///
/// usage: BattleUnitに維持情報を保存します
/// </summary>
public class BattleUnit : MonoBehaviour {
	
	/// <summary>
	/// Per-unit stats and skill setup, filled by Init from the server's UnitBattleInfo. HP, SP,
	/// attack, agility, defense and critical rate are private and reached only through properties
	/// that pass every write and every read through this instance's DataProtector.Mask. The private
	/// fields hold the masked form, so other code should use the properties. A compound update such
	/// as Hp += 5 reads through Mask and writes through Mask again.
	/// </summary>
	public class StatusInfo{						//ステータス情報
		private DataProtector dataProc = new DataProtector();
		public int jsonKey;							//view管理用
		public string unitId;						//ユニットID
		/// <summary>
		/// Set by SetAction: 1 normal attack, 2 active skill, 3 SP skill. SetAction can also write
		/// 4014 or 4015 when those effects are present; ActionStart checks the same effects itself
		/// and then skips acting.
		/// </summary>
		public int actionType = 1;					//行動タイプ 1:通常攻撃(休) 2:アクティブ 3:SP
		/// <summary>
		/// Target pattern passed to BattleView.TargetSearch. It is 1 except in auto mode with no
		/// preset skill, where it comes from the gumbit's target_pattern_id.
		/// </summary>
		public int actionTarget = 1;				//行動の攻撃範囲
		public string lv = "1";						//レベル
		public string rarity;						//レアリティ
		public int attributeId = 9;					//属性ID
		private int maxHp;							//HP最大値
		private int hp;								//HP現在値
		private int maxSp;							//SP最大値
		private int sp;								//SP現在値
		public int attackCount;						//攻撃回数
		private int atk;							//攻撃力
		private int agi;							//素早さ
		private float def;							//防御力
		private int criRate;						//クリティカル率
		public int weaponTypeId;					//武器タイプ
		public string spdName;
		public string activeSkillA = "0";			//アクティブスキルA
		public string activeSkillB = "0";			//アクティブスキルB
		/// <summary>
		/// Turns left before the matching skill can be used again. ActionMoveComplete adds the
		/// skill's wait_turn when the skill is used, SubCT lowers it, and auto mode only considers
		/// a skill whose counter is 0.
		/// </summary>
		public int asWaitTurnA;						//アクティブスキルのクールタイム
		public int asWaitTurnB;						//アクティブスキルのクールタイム
		public string specialSkill = "0";			//SPスキル
		/// <summary>
		/// Assigned only when the unit has an SP skill id; ActionStart and CalcDamage read it for
		/// actionType 3.
		/// </summary>
		public SpSkillInfo spSkillInfo;				//SPスキル情報
		/// <summary>
		/// Left unassigned by Init when the unit has no active skills. Index 0 pairs with
		/// activeSkillA and index 1 with activeSkillB.
		/// </summary>
		public List<ActiveSkillInfo> activeSkillList;	//アクティブスキル一覧
		public List<AutoSkillInfo> autoSkillList;		//自動スキル一覧
		public List<ResistInfo> resistList = new List<ResistInfo>();	//状態異常耐性一覧

		/// <summary>
		/// Active status effects on this unit. Several entries may share one effect_type_id, and
		/// each one is applied separately.
		/// </summary>
		public List<SkillEffectInfo> effectList;		//状態一覧

		public int MaxHp {
			set{ maxHp = dataProc.Mask( value ); }
			get{ return dataProc.Mask (maxHp); }
		}
		public int Hp {
			set{ hp = dataProc.Mask( value ); }
			get{ return dataProc.Mask (hp); }
		}
		public int MaxSp {
			set{ maxSp = dataProc.Mask( value ); }
			get{ return dataProc.Mask (maxSp); }
		}
		public int Sp {
			set{ sp = dataProc.Mask( value ); }
			get{ return dataProc.Mask (sp); }
		}
		public int Atk {
			set{ atk = dataProc.Mask( value ); }
			get{ return dataProc.Mask (atk); }
		}
		public int Agi {
			set{ agi = dataProc.Mask( value ); }
			get{ return dataProc.Mask (agi); }
		}
		public float Def {
			set{ def = dataProc.Mask( value ); }
			get{ return dataProc.Mask (def); }
		}
		public int CriRate {
			set{ criRate = dataProc.Mask( value ); }
			get{ return dataProc.Mask (criRate); }
		}
	}

	/// <summary>
	/// One precomputed effect of the current action on one target. damage is negative for hits from
	/// CalcDamage and positive for heals. For effects 4010, 4011, 3012 and 3013 it instead carries
	/// the amount that is later applied to cooldowns or SP. damageSplit is the share applied at
	/// each hit event.
	/// </summary>
	public class ActionInfo{						//行動情報
		public int effectTypeId;					//効果ID
		public int damage;							//ダメージ
		public int damageSplit;						//ダメージ分割
		public bool isMiss;							//攻撃外れ
		public bool isCritical;						//クリティカル
		/// <summary>
		/// Base attribute percent from BattleDamage.AttributeRate before skill modifiers, kept for
		/// display; misses store 1.
		/// </summary>
		public int attributeRate;					//属性倍率
		public int unitType;						//ユニットタイプ 1:MY 2:REV
		public GameObject targetObj;				//attackMove用
		public SkillEffectInfo effectInfo;
	}

	/// <summary>
	/// Prefab references. _UnitImage and _ShadowImage each carry a SkeletonGraphic, and most steps
	/// give both the same animation so the shadow follows the unit.
	/// </summary>
	[SerializeField] GameObject _UnitImage = default(GameObject);			//ユニットイメージ
	[SerializeField] GameObject _ShadowImage = default(GameObject);			//ユニットイメージ影
	[SerializeField] GameObject _UnitPanel = default(GameObject);			//ユニット情報
	[SerializeField] GameObject _SateIconList = default(GameObject);		//ユニット状態リスト	
	[SerializeField] GameObject _UnitEffect = default(GameObject);			//ユニットエフェクト
	[SerializeField] GameObject _UnitBattle = default(GameObject);			//状態付与エフェクト置き場

	/// <summary>
	/// Set for jsonKey 0 to 3 in Init and by UnitInBattle.
	/// </summary>
	public bool _isBattle;						//戦闘参加フラグ

	public bool _isBattleChanged = false;		//戦闘参加変更判定

	/// <summary>
	/// Home positions that the unit and its effect layer return to after an attack move; captured
	/// in Init and replaced by UnitInBattle.
	/// </summary>
	Vector3 _defultImagePosition;				//デフォルトのユニットイメージ位置
	Vector3 _defultEffectPosition;				//デフォルトのエフェクト位置

	public StatusInfo statusInfo = new StatusInfo();	//ステータス情報
	/// <summary>
	/// _isAttackMove means the unit leaves its home position for this action. _AttackCenter means
	/// it goes to the field center instead of in front of one target. ActionMove reads both, and
	/// ActionComplete restores the home position.
	/// </summary>
	bool _isAttackMove;							//戦闘時移動用
	bool _AttackCenter;							//戦闘時移動用
	/// <summary>
	/// Number of hit events expected for the current action. ActionStart sets it, then each
	/// SetAttackTarget or SetSupportTarget call overwrites it, so the last effect processed decides
	/// it; ActionComplete resets it to 0.
	/// </summary>
	int _attackCount;							//攻撃回数
	/// <summary>
	/// _attackInfo holds the single target of a normal attack, while _attackList and _supportList
	/// hold skill effects on enemies and allies. ActionComplete sets all three to null.
	/// </summary>
	ActionInfo _attackInfo;						//攻撃情報
	List<ActionInfo> _attackList;				//攻撃情報
	List<ActionInfo> _supportList;				//回復情報
	/// <summary>
	/// One entry per skill effect, recording where its visual plays; filled in ActionStart.
	/// </summary>
	List<int> _effectPosTypeList;				//エフェクトの位置

	/// <summary>
	/// Hit events handled so far in this action; HitEffect stops applying damage once it reaches
	/// _attackCount.
	/// </summary>
	int _hitEffectCount;						//ヒットしたエフェクト回数

	/// <summary>
	/// SPFX instance made in Init under _UnitEffect. It is enabled for the length of an action and
	/// disabled in ActionComplete, and KickTrigger chooses which effect plays.
	/// </summary>
	GameObject _spfxEffect;						//ベース用SPFX

	/// <summary>
	/// Of these three indices, only _nowIndex is set here, by UnitInBattle, to the sibling index it
	/// applies.
	/// </summary>
	public int _parentIndex;					//自身の親階層
	public int _orgIndex;						//元々の状態
	public int _nowIndex;						//現在の状態

	//---------------------------------------------------------------------------//
	//	player getter method.
	//---------------------------------------------------------------------------//
	public GameObject UnitImage(){
		return _UnitImage;
	}

	public GameObject UnitPanel(){
		return _UnitPanel;
	}

	public GameObject UnitEffect(){
	    return _UnitEffect;
	}

	public GameObject UnitBattle(){
	    return _UnitBattle;
	}

	//============================================================================================
	/// UnitInit
	/// Manual( 0 : start )
	//============================================================================================
	public void Init(Entity.UnitEntity.UnitBattleInfo unitInfo , int jsonKey){

		//1-4番目のユニットは、自動で戦闘参加させる
		if(jsonKey < 4){
			// jsonKey 0 to 3 join the battle at once; higher keys keep _isBattle false until
			// UnitInBattle sets it.
			_isBattle = true;
		}

		// Big boss battles show the unit and its effect layer at scale 1. This runs before the
		// home positions are captured further down.
		if(BattleView.BigBossBattle()){
			gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f,1f,1f);
			_UnitEffect.transform.localScale = new Vector3(1f,1f,1f);
		}
		
		string unitId = unitInfo.unit_id;

		Debug.Log("BattleUnit SetData : " + unitId);
		//AssetBundleからユニットイメージをロード
		//AssetBundleのパスを作成
		string path = Manager.HttpManager.CreateContentsPath(0, 10, unitId, ".aba", unitId, "_main");
		// The bundle path is built from the unit id. If the bundle is missing, the load-error
		// popup is shown and the method returns before any status is filled, so statusInfo keeps
		// its defaults.
		AssetBundle assetBundle = Resources.LoadAssetBundle(path);
		if(assetBundle == null){
			Debug.LogError("AssetBundle not found.");
			SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください", Entity.ApiCommonDto.DataLoadError, null, true);
			return ;
		}

		// The unit and its shadow share one SkeletonDataAsset, and both start on a looping 'wait'.
		SkeletonDataAsset kari = assetBundle.LoadAsset<SkeletonDataAsset>(unitId + "_main_SkeletonData");

		SkeletonGraphic localSkeleton = _UnitImage.GetComponent<SkeletonGraphic>();
		localSkeleton.skeletonDataAsset = kari;
		localSkeleton.startingLoop = true;
		localSkeleton.startingAnimation = "wait";

		SkeletonGraphic shadowSkeleton = _ShadowImage.GetComponent<SkeletonGraphic>();
		shadowSkeleton.skeletonDataAsset = kari;
		shadowSkeleton.startingLoop = true;
		shadowSkeleton.startingAnimation = "wait";


		// The vfxb data and the effect prefab come from the same bundle, named from the unit id.
		// The instance is parented with worldPositionStays false so it takes _UnitEffect's local
		// space.
		TextAsset vfxb = assetBundle.LoadAsset<TextAsset>(unitId + "_ef.vfxb");

		GameObject SPFXEffect = assetBundle.LoadAsset<GameObject>(unitId + "_ef");
		
		_spfxEffect = Instantiate(SPFXEffect) as GameObject;
		_spfxEffect.GetComponent<SPFXInstance>().SetVfxbTextAsset( string.Empty, vfxb );
		_spfxEffect.transform.SetParent( _UnitEffect.transform, false );
		_spfxEffect.transform.localRotation = Quaternion.identity;
		_spfxEffect.SetActive( true );

		//ステータス登録
		statusInfo.jsonKey = jsonKey;
		// Stats are copied from the server data. MaxSp and Sp start at 0, so a unit without an SP
		// skill never charges SP, because UpdateSp returns early while MaxSp is 0.
		statusInfo.unitId = unitInfo.unit_id;
		statusInfo.lv = unitInfo.unit_lv;
		statusInfo.rarity = unitInfo.rarity;
		statusInfo.attributeId = unitInfo.attribute_id;
		statusInfo.attackCount = unitInfo.attack_count;
		statusInfo.weaponTypeId = unitInfo.weapon_type_id;
		statusInfo.MaxHp = unitInfo.hp;
		statusInfo.Hp = unitInfo.hp;
		statusInfo.MaxSp = 0;
		statusInfo.Sp = 0;
		statusInfo.Atk = unitInfo.atk;
		statusInfo.Agi = unitInfo.agi;
		statusInfo.Def = float.Parse(unitInfo.def);
		statusInfo.CriRate = unitInfo.cri_rate;
		statusInfo.spdName = unitInfo.spd_name;
		// A non-null sp_skill_id turns SP on: MaxSp becomes the skill's active_param and
		// specialSkill holds its id.
		if(unitInfo.sp_skill_info.sp_skill_id != null){
			statusInfo.spSkillInfo = unitInfo.sp_skill_info;
			statusInfo.specialSkill = unitInfo.sp_skill_info.sp_skill_id;
			statusInfo.MaxSp = unitInfo.sp_skill_info.active_param;
		}
		// activeSkillA and activeSkillB are set only for lists of one or two skills; with more,
		// both ids stay "0" even though activeSkillList is assigned. SetAction reads
		// activeSkillList[1] only when activeSkillB is set, which needs exactly two skills.
		if(0 < unitInfo.active_skill_list.Count){
			statusInfo.activeSkillList = unitInfo.active_skill_list;
			if(unitInfo.active_skill_list.Count == 1){
				statusInfo.activeSkillA = unitInfo.active_skill_list[0].active_skill_id;
			}else if(unitInfo.active_skill_list.Count == 2){
				statusInfo.activeSkillA = unitInfo.active_skill_list[0].active_skill_id;
				statusInfo.activeSkillB = unitInfo.active_skill_list[1].active_skill_id;
			}
		}
		// autoSkillList stays unassigned, and resistList empty, when the incoming lists are empty.
		if (0 < unitInfo.auto_skill_list.Count) {
			statusInfo.autoSkillList = unitInfo.auto_skill_list;
		}
		if (0 < unitInfo.resist_list.Count) {
			statusInfo.resistList = unitInfo.resist_list;
		}
		// A fresh effect list on each Init, so no status carries over from earlier data.
		statusInfo.effectList = new List<SkillEffectInfo>();
		

		_UnitPanel.GetComponent<BattleUnitPanel>().Init(unitInfo);

		// Home positions are read after the big-boss rescale and before the effect layer is shown.
		_defultImagePosition = gameObject.GetComponent<RectTransform>().localPosition;
		_defultEffectPosition = _UnitEffect.transform.localPosition;
		//ワールド座標をエフェクトに仕込ませておく
		_UnitEffect.GetComponent<CanvasToWorldPosition>().SetWorldPosition();

		_UnitEffect.SetActive(true);

	}

	/// <summary>
	/// Unfreezes both skeletons, since DownComplete may have frozen them, and starts the entrance.
	/// With isFirst the unit loops 'wait', and UnitFeedIn runs when that track starts to fade the
	/// unit in. Otherwise 'move' plays once, and UnitMoveIn switches to 'wait' when it completes.
	/// Each handler is added before SetAnimation so it sees the start or completion of that very
	/// track.
	/// </summary>
	public void SetAnimation(bool isFirst){

		_UnitImage.GetComponent<SkeletonGraphic>().freeze = false;
		_ShadowImage.GetComponent<SkeletonGraphic>().freeze = false;

		SkeletonGraphic sg = _UnitImage.GetComponent<SkeletonGraphic>();

		if(isFirst){
			sg.AnimationState.Start += UnitFeedIn;
			sg.AnimationState.SetAnimation(0 , "wait", true);
		}else{
			sg.AnimationState.Complete += UnitMoveIn;
			sg.AnimationState.SetAnimation(0 , "move", false);
		}

		sg.enabled = true;

	}

	/// <summary>
	/// Removes itself from Start first so later tracks do not replay the fade. It then replays the
	/// unit's alpha fade and the effect fade-in, and starts the shadow's 'wait' with the first
	/// uTweenAlpha on the shadow. DeadAction uses the second one, so the order of components on
	/// _ShadowImage matters.
	/// </summary>
	public void UnitFeedIn(Spine.TrackEntry trackEntry){

		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Start -= UnitFeedIn;

		_UnitImage.GetComponent<uTools.uTweenAlpha>().ResetToBeginning();
		_UnitImage.GetComponent<uTools.uTweenAlpha>().Play(true);

		_UnitEffect.GetComponent<BattleEffects>().UnitFeedIn(1);


		SkeletonGraphic sg = _ShadowImage.GetComponent<SkeletonGraphic>();
		sg.AnimationState.SetAnimation(0 , "wait", true);
		sg.enabled = true;

		_ShadowImage.GetComponents<uTools.uTweenAlpha>()[0].ResetToBeginning();
		_ShadowImage.GetComponents<uTools.uTweenAlpha>()[0].Play(true);
	}

	/// <summary>
	/// Completion handler for a later entrance. It unhooks itself so later completions of other
	/// animations do not reset the unit, then loops 'wait' on both the unit and the shadow.
	/// </summary>
	public void UnitMoveIn(Spine.TrackEntry trackEntry){

		SkeletonGraphic sg = _UnitImage.GetComponent<SkeletonGraphic>();
		sg.AnimationState.Complete -= UnitMoveIn;
		sg.AnimationState.SetAnimation(0 , "wait", true);

		SkeletonGraphic sgshadow = _ShadowImage.GetComponent<SkeletonGraphic>();
		sgshadow.AnimationState.SetAnimation(0 , "wait", true);
		sgshadow.enabled = true;

	}

	//ステージ移動
	public void NextStageMove(){
		// Plays 'move' once on both skeletons. NextStageMoveComplete then disables both, so the
		// unit stays hidden until SetAnimation enables the unit image again.
		SkeletonGraphic sg = _UnitImage.GetComponent<SkeletonGraphic>();
		sg.AnimationState.Complete += NextStageMoveComplete;
		sg.AnimationState.SetAnimation(0 , "move", false);

		SkeletonGraphic sgShadow = _ShadowImage.GetComponent<SkeletonGraphic>();
		sgShadow.AnimationState.SetAnimation(0 , "move", false);
	}

	void NextStageMoveComplete(Spine.TrackEntry trackEntry)
	{
		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Complete -= NextStageMoveComplete;
		_UnitImage.GetComponent<SkeletonGraphic>().enabled = false;
		_ShadowImage.GetComponent<SkeletonGraphic>().enabled = false;
	}

	//戦闘終了モーション
	public void FinishAction(){

		// End-of-battle pose. 'wait' is set, FinishActionComplete is hooked, the track is cleared,
		// and then 'attack' plays once. Only the unit's completion is handled; the shadow just
		// mirrors the motion.
		SkeletonGraphic skeletom         = _UnitImage.    GetComponent<SkeletonGraphic>();
		SkeletonGraphic shadoweSkeletom  = _ShadowImage.  GetComponent<SkeletonGraphic>();

		//ユニットのモーション登録
		skeletom.AnimationState.SetAnimation(0 , "wait", false);
		skeletom.AnimationState.Complete += FinishActionComplete;
		skeletom.AnimationState.ClearTrack(0);
		skeletom.AnimationState.SetAnimation(0 , "attack", false);

		//影のモーション登録
		shadoweSkeletom.AnimationState.SetAnimation(0, "wait", false);
		shadoweSkeletom.AnimationState.ClearTrack(0);
		shadoweSkeletom.AnimationState.SetAnimation(0 , "attack", false);
	}

	//戦闘終了モーション
	void FinishActionComplete(Spine.TrackEntry trackEntry)
	{
		// Unhooks itself and stops this unit's gear effect while the gear state is active. It then
		// asks BattleView to run its quest-clear call, so each unit that ran FinishAction makes
		// that call once its animation completes.
		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Complete -= FinishActionComplete;

		//気力発動時は、気力タイトルを最終のモーションを終了時に外す
		if(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive){
			//気力エフェクトを停止する
			_UnitEffect.GetComponent<BattleEffects>().GearEffectBackend();
		}

		//１戦闘が終わる毎に、ミッション経過をチェック
		SingletonMonoBehaviourFast<BattleView>.Instance.QuestClearApi();

	}

	//ステータス変更
	public void UpdateHp(int param , int hpType, int dispayCount = 1, bool isCritical = false , int attributeId = 9 , int attributeRate = 100){
		// param is added as given: negative values from CalcDamage or TurnStateEffect lower HP,
		// and positive heals raise it. The result is clamped to the range 0 to MaxHp before the
		// panel is refreshed. For example, Hp 300 with param -450 ends at 0, and Hp 900 with MaxHp
		// 1000 and param 250 ends at 1000.
		statusInfo.Hp += param;
		if(statusInfo.MaxHp < statusInfo.Hp){
			statusInfo.Hp = statusInfo.MaxHp;
		}
		if(statusInfo.Hp < 0){
			statusInfo.Hp = 0;
		}
		_UnitPanel.GetComponent<BattleUnitPanel>().UpdateHp(statusInfo.MaxHp, statusInfo.Hp);

		//ダメージ数値表示
		if(hpType != 9){
			// hpType 9 shows no number. Otherwise each of dispayCount popups shows |param| /
			// dispayCount using integer division, so param -250 over 3 popups shows 83 three
			// times. Each popup gets a random x offset from -150 up to but not including 0, and a
			// y offset from -20 up to but not including 120.
			for(int i = 0; i < dispayCount; i++){
				GameObject battleDamage = Instantiate(Resources.Load ("Prefab/Battle/BattleDamageUI")) as GameObject;
				battleDamage.GetComponent<BattleDamage>().DisplayParam (Mathf.Abs (param) / dispayCount , hpType , isCritical , attributeRate);
				battleDamage.transform.SetParent (_UnitBattle.transform, false);
				battleDamage.transform.localPosition = new Vector3 (battleDamage.transform.localPosition.x + UnityEngine.Random.Range (-150, 0),
														battleDamage.transform.localPosition.y + UnityEngine.Random.Range (-20, 120), 0);
				battleDamage.SetActive (true);
			}
		}
		
		// hpType 1 and 3 are damage: both shake the unit, and both play the attribute hit effect
		// unless attributeId is 9. Only hpType 1 plays the hit voice and adds to bloodDamage, so
		// per-turn damage from TurnStateEffect, which passes 3, does not feed itself.
		if(hpType ==1 || hpType ==3){
			Debug.Log (Mathf.Abs (param) + "のダメージ");
			//ダメージ時、の震動処理
			gameObject.GetComponent<uTweenPosition>().ResetToBeginning();
			gameObject.GetComponent<uTweenPosition>().Play(true);
			if(attributeId != 9){
				_UnitEffect.GetComponent<BattleEffects>().HitEffect(attributeId , isCritical);
			}

			if(hpType == 1){
				//ヒット音
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.DAMAGE );
				//血戦の刃カウント
				foreach(var data in statusInfo.effectList){
					// Only the first 4013 entry in the list collects damage, and TurnStateEffect
					// later turns state_param percent of bloodDamage into damage. The amount added
					// is the per-popup share, so a 250 hit shown over 3 popups adds 83.
					if(data.effect_type_id == 4013){
						//威力を加算する
						data.bloodDamage += Mathf.Abs (param) / dispayCount;
						break;
					}
				}
			}
		}else if(hpType == 2){
			Debug.Log (param + "の回復");
		}else if(hpType == 9){
			Debug.Log ("復活");
		}
	}

	public void UpdateSp(int param){

		// During the tutorial, SP changes are ignored for all of quest 900101 and, in quest
		// 900102, during battle step 0 and during turn 1 of step 1.
		if(Entity.ApiCommonDto.tutorialFlag){
			if(Entity.ApiCommonDto._questId == "900101"){
				return ;
			}else 
			if(Entity.ApiCommonDto._questId == "900102"){
				if(SingletonMonoBehaviourFast<BattleView>.Instance._battleStep ==0){
					return ;
				}
				if(SingletonMonoBehaviourFast<BattleView>.Instance._battleStep ==1 && SingletonMonoBehaviourFast<BattleView>.Instance._turn ==1){
					return ;
				}
			}
		}

		//SPゲームしない場合は、スルーする
		if(statusInfo.MaxSp == 0){
			return ;
		}

		// A unit with MaxSp 0 ignores every change. Only the upper bound is clamped, so MaxSp
		// 1000, Sp 950 and +100 give 1000. ActionMoveComplete passes -MaxSp to empty a full gauge.
		statusInfo.Sp += param;
		if(statusInfo.MaxSp < statusInfo.Sp){
			statusInfo.Sp = statusInfo.MaxSp;
		}
		_UnitPanel.GetComponent<BattleUnitPanel>().UpdateSp( statusInfo.MaxSp, statusInfo.Sp );
	}

	//発動スキルのクールタイムを-1する
	public void SubCT(int param){
		//死んでいたら何もしない
		if(statusInfo.Hp < 0)
		{
			return;
		}
		//スキルAのクールタイムを更新
		if(1 <= statusInfo.asWaitTurnA){
			// Each counter is lowered only while it is 1 or more, and it floors at 0, so a wait of
			// 2 with param 3 ends at 0. A counter already at 0 is left alone and its panel display
			// is not refreshed. param comes from effect 3012's state_param via ActionMoveComplete.
			statusInfo.asWaitTurnA -= param;
			if(statusInfo.asWaitTurnA < 0){
				statusInfo.asWaitTurnA = 0;
			}
			_UnitPanel.GetComponent<BattleUnitPanel>().SetWaitActiveSkill1(statusInfo.asWaitTurnA);
		}
		//スキルBのクールタイムを更新
		if(1 <= statusInfo.asWaitTurnB){
			statusInfo.asWaitTurnB -= param;
			if(statusInfo.asWaitTurnB < 0){
				statusInfo.asWaitTurnB = 0;
			}
			_UnitPanel.GetComponent<BattleUnitPanel>().SetWaitActiveSkill2(statusInfo.asWaitTurnB);
		}
	}

	//状態異常リスト登録
	public void AddEffectList( SkillEffectInfo effectInfo ){
		Debug.Log ("スキル効果 : " + effectInfo.effect_type_id + "/" + effectInfo.effect_param);
		// Entries are appended without looking for an existing one of the same type, so one effect
		// can stack; the panel icon for the type is switched on either way.
		statusInfo.effectList.Add(effectInfo);
		_UnitPanel.GetComponent<BattleUnitPanel>().SateIconList().GetComponent<BattleStateIcon>().SetActive(effectInfo.effect_type_id, true);
	}

	//状態異常を特定のエフェクトタイプを持っているか（利き勇敢チェック用）
	public bool GetStateEffect( int effectTypeId ){
		// Linear scan that returns true if any entry has the id. SetAction, ActionStart and
		// CalcDamage use it for effects 4014 to 4018.
		foreach(SkillEffectInfo unitInfo in statusInfo.effectList){
			if(effectTypeId == unitInfo.effect_type_id){
				return true;
			}
		}

		return false;
	}

	//DEBUF状態異常エフェクトを指定したIDを持たない時、アイコンを非表示にする
	public void DeleteStateEffectIcon( int effectTypeId ){

		bool result = false;
		// Hides the icon only when no entry of that type remains, so removing one of two stacked
		// entries keeps the icon shown; the list itself is not changed here.
		foreach(SkillEffectInfo unitInfo in statusInfo.effectList.ToArray()){
			if(unitInfo.effect_type_id == effectTypeId){
				result = true;
				break;
			}
		}

		if(result == false){
			_UnitPanel.GetComponent<BattleUnitPanel>().SateIconList().GetComponent<BattleStateIcon>().SetActive(effectTypeId,false);
		}

		return ;

	}

	//指定したエフェクトを削除する
	public void DeleteStateEffect( int effectTypeId ){
		// Iterates over a copy so entries can be removed from the live list during the loop. Every
		// entry with the id is removed, not just the first, and the icon is hidden once for each
		// removed entry.
		foreach(SkillEffectInfo unitInfo in statusInfo.effectList.ToArray()){
			if(effectTypeId == unitInfo.effect_type_id){
				statusInfo.effectList.Remove(unitInfo);
				//アイコン表示
				_UnitPanel.GetComponent<BattleUnitPanel>().SateIconList().GetComponent<BattleStateIcon>().SetActive(unitInfo.effect_type_id,false);
			}

		}

		return ;

	}

	//状態異常を全削除する
	public void DeleteStateEffectAll(){
		// Used on death; clears every effect and every panel icon in one call.
		statusInfo.effectList.Clear();
		_UnitPanel.GetComponent<BattleUnitPanel>().SateIconList().GetComponent<BattleStateIcon>().AllUnActive();
	}

	//ターン毎の状態異常効果
	public void TurnStateEffect(){
		// Applies per-turn effects once per matching entry, so two stacked 2003 entries heal
		// twice. Effect 2003 heals effect_param percent of MaxHp: MaxHp 2000 with effect_param 5
		// heals 100.
		bool poisons = false;
		bool bloods = false;
		foreach(SkillEffectInfo stateInfo in statusInfo.effectList){
			//回復
			if(stateInfo.effect_type_id == 2003){
				int param = (int)(statusInfo.MaxHp * (stateInfo.effect_param / 100f));
				UpdateHp(param , 2);			//回復
			}else
			//毒
			if(stateInfo.effect_type_id == 4012){
				// Poison takes state_param percent of MaxHp off Hp.
				int param = (int)(statusInfo.MaxHp * (stateInfo.state_param / 100f));
				UpdateHp(-param , 3);			//毒
				poisons = true;
			}else
			//血戦の刃
			if(stateInfo.effect_type_id == 4013){
				// 4013 deals effect_param percent of MaxHp plus state_param percent of the damage
				// collected in bloodDamage. With MaxHp 2000, effect_param 3, bloodDamage 400 and
				// state_param 25, the damage is 60 + 100 = 160. Both damage effects pass hpType 3,
				// so this damage does not raise bloodDamage again.
				int param = (int)(statusInfo.MaxHp * (stateInfo.effect_param / 100f)) + (int)(stateInfo.bloodDamage * (stateInfo.state_param / 100f));
				UpdateHp(-param , 3);			//血戦の刃 + 現HP減少
				bloods = true;
			}
		}
		// One sound and one temporary icon cover all per-turn damage this turn. The icon shows the
		// 4012 and 4013 marks that applied and removes itself after 0.5 seconds.
		if(poisons || bloods){
			//ヒット音
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.DAMAGE );

			//ダメージ演出
			GameObject stateIcon = Instantiate(Resources.Load ("Prefab/Battle/BattleStateIcon")) as GameObject;

			stateIcon.transform.SetParent (gameObject.transform, false);
			stateIcon.GetComponent<BattleStateIcon>().SetActive(4012, poisons);
			stateIcon.GetComponent<BattleStateIcon>().SetActive(4013, bloods);
			stateIcon.GetComponent<BattleStateIcon>().TimerDestory(0.5);
			stateIcon.SetActive (true);
		}
	}

	//ターンに経過で消える状態異常を削除する
	public void DeleteTurnStateEffect(bool isWave = false){

		// Only entries with turn_flag "1" expire. An entry is removed once BattleView's turn
		// reaches effectEnd, and DeleteStateEffectIcon hides the icon only if no other entry of
		// that type is left.
		foreach(SkillEffectInfo unitInfo in statusInfo.effectList.ToArray()){
			//ターン経過で消える状態異常は解除
			if(unitInfo.turn_flag == "1"){
				//残りターン数が0になったら、状態異常解除処理をする
				if(isWave == false){
					if(unitInfo.effectEnd <= SingletonMonoBehaviourFast<BattleView>.Instance._turn){
						statusInfo.effectList.Remove(unitInfo);
						//状態アイコンの更新
						DeleteStateEffectIcon(unitInfo.effect_type_id);
					}
				}else{
					if(unitInfo.effectEnd <= SingletonMonoBehaviourFast<BattleView>.Instance._turn){
						statusInfo.effectList.Remove(unitInfo);
						//状態アイコンの更新
						DeleteStateEffectIcon(unitInfo.effect_type_id);
					}else{
						// On a wave change, surviving entries are rebased to start at turn 1 with
						// the same gap to their end: effectEnd 7 at turn 5 becomes 1 + 7 - 5 = 3.
						unitInfo.effectStart = 1;
						unitInfo.effectEnd = unitInfo.effectEnd - SingletonMonoBehaviourFast<BattleView>.Instance._turn + unitInfo.effectStart;
					}
				}
			}
		}
	}

	//
	//	死亡演出
	//
	public void DeadAction(){
		Debug.Log ("DeadAction HP : " + statusInfo.Hp);
		// Runs only for a unit at exactly 0 HP whose panel state is true. It plays the down voice,
		// hides the panel, stops the gear-max effect and clears all effects before the 'down'
		// motion, so the dead unit keeps no status.
		if(statusInfo.Hp == 0 && _UnitPanel.GetComponent<BattleUnitPanel>().GetPanelState() == true){
			//ダウンSE再生
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.DOWN );

			//数値パネル非表示
			_UnitPanel.GetComponent<BattleUnitPanel>().DisablePanel();

			//ゲージMAX時のエフェクト停止
			_UnitEffect.GetComponent<BattleEffects>().GearEffectEnable(false);

			//ユニットの状態異常削除
			DeleteStateEffectAll();

			SkeletonGraphic skeletom         = _UnitImage.    GetComponent<SkeletonGraphic>();

			//ユニットのモーション登録
			skeletom.AnimationState.SetAnimation(0 , "wait", false);
			skeletom.AnimationState.ClearTrack(0);
			// Same order as in the other animation steps: set 'wait', clear the track, hook the
			// completion handler, then play 'down' once. DownComplete and DownShadowComplete each
			// unhook themselves and freeze their skeleton.
			skeletom.AnimationState.Complete += DownComplete;
			skeletom.AnimationState.SetAnimation(0 , "down", false);

			SkeletonGraphic shadoweSkeletom  = _ShadowImage.  GetComponent<SkeletonGraphic>();

			//影のモーション登録
			shadoweSkeletom.AnimationState.SetAnimation(0, "wait", false);
			shadoweSkeletom.AnimationState.ClearTrack(0);
			shadoweSkeletom.AnimationState.Complete += DownShadowComplete;
			shadoweSkeletom.AnimationState.SetAnimation(0 , "down", false);

			//ユニット画像の色を変える
			_UnitImage.GetComponent<uTweenColor>().ResetToBeginning();
			_UnitImage.GetComponent<uTweenColor>().Play(true);

			//影を消す
			_ShadowImage.GetComponents<uTweenAlpha>()[1].ResetToBeginning();
			_ShadowImage.GetComponents<uTweenAlpha>()[1].Play(true);
		}
	}

	void DownComplete(Spine.TrackEntry trackEntry)
	{
		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Complete -= DownComplete;

		// Freezing holds the skeleton where 'down' ended; SetAnimation unfreezes both skeletons
		// when the unit comes back.
		_UnitImage.GetComponent<SkeletonGraphic>().freeze = true;
	}

	void DownShadowComplete(Spine.TrackEntry trackEntry)
	{
		_ShadowImage.GetComponent<SkeletonGraphic>().AnimationState.Complete -= DownShadowComplete;

		_ShadowImage.GetComponent<SkeletonGraphic>().freeze = true;
	}

	//
	//	別画面からの復帰時
	//
	public void UnitInBattle(Vector3 unitPosition, Vector3 effectPosition, int index){

		// Brings a unit into the fight at a given slot. The sibling index sets draw order, and the
		// new position becomes both the current and the home position, so ActionComplete returns
		// the unit here.
		_isBattle = true;

		_nowIndex = index;
		transform.SetSiblingIndex(index);		//表示順を空いた位置に
		
		//位置を移動する
		gameObject.GetComponent<RectTransform>().localPosition = unitPosition;
		_defultImagePosition = unitPosition;
		_UnitBattle.GetComponent<RectTransform>().localPosition = unitPosition;

		// The damage shake tween played in UpdateHp now runs from 40 to the right of the new spot
		// to the spot itself, both 50 higher; a position of (100, 0) tweens from (140, 50) to
		// (100, 50).
		gameObject.GetComponent<uTweenPosition>().from = new Vector3(unitPosition.x + 40 ,unitPosition.y + 50, unitPosition.z );
		gameObject.GetComponent<uTweenPosition>().to = 		new Vector3(unitPosition.x ,unitPosition.y + 50, unitPosition.z );

		_UnitEffect.transform.localPosition = effectPosition;
		// The effect layer gets its new home the same way. The entrance animation then starts
		// after 0.6 seconds through a UniRx timer tied to this component by AddTo, so it is
		// dropped if the unit is destroyed first.
		_defultEffectPosition = effectPosition;

		// ユニットが登場する
		Observable.Timer(System.TimeSpan.FromSeconds(0.6)).Subscribe(
			_ => {
				//移動完了後から表示
				SetAnimation(true);
			}
		).AddTo(this);
	}

	//============================================================================================
	/// SPFXEnable
	/// SPFXの表示を管理する
	//============================================================================================
	public void SPFXEnable(bool isActive){

		_UnitEffect.GetComponent<BattleEffects>().EffectEnable(isActive);

	}

	//============================================================================================
	/// SetAction
	//============================================================================================
	public void SetAction(){
		// Chooses statusInfo.actionType and actionTarget for this turn, which ActionStart then
		// reads. Effects are checked first in a fixed order (4014, then 4015, then 4017) and the
		// first match returns, so a unit with both 4014 and 4017 gets actionType 4014.
		Debug.Log ("SetAction");
		//混乱、暗闇、縛りは行動を取る前に変更する
		//混乱
		bool isStateUnitAction1 = GetStateEffect(4014);
		if(isStateUnitAction1)
		{
			statusInfo.actionType = 4014;
			return ;
		}
		//朦朧
		bool isStateUnitAction2 = GetStateEffect(4015);
		if(isStateUnitAction2)
		{
			statusInfo.actionType = 4015;
			return ;
		}
		// With 4017 the unit is forced to a normal attack on pattern 1, whatever skill is selected
		// on the panel.
		bool isStateUnitAction3 = GetStateEffect(4017);
		//暗闇
		if(isStateUnitAction3)
		{
			//効果がある場合は、攻撃タイプを1に変更する
			statusInfo.actionType = 1;
			statusInfo.actionTarget = 1;
			return ;
		}

		//オートじゃない時
		if(SingletonMonoBehaviourFast<BattleView>.Instance._autoBattle == false){
			//スキル発動させる
			if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId != "0"){
				// Manual mode follows the panel's selected skill. _setSkillTypeId 1 means the SP
				// skill (actionType 3), 2 or 3 an active skill in slot A or B (actionType 2), and
				// any other value falls back to a normal attack.
				if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 1){
					statusInfo.actionType = 3;
				}else if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 2 ||_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 3){
					statusInfo.actionType = 2;
				}else{
					Debug.LogError("設定ミス : skill → attack");
					statusInfo.actionType = 1;
				}
			}else{		//攻撃させる
				statusInfo.actionType = 1;
			}
			statusInfo.actionTarget = 1;
		}else{
			//オートの時
			if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId != "0"){		//スキルが設定済みの場合
				// Auto mode with a skill already chosen on the panel uses the same mapping as
				// manual mode.
				if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 1){
					statusInfo.actionType = 3;
				}else if(_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 2 ||_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId == 3){
					statusInfo.actionType = 2;
				}else{
					Debug.LogError("設定ミス : skill → attack");
					statusInfo.actionType = 1;
				}
				statusInfo.actionTarget = 1;
			}else{		//スキル未設定（オートスキル
				// Each candidate stays "0" unless it is usable. The SP skill needs a full gauge
				// (Sp equal to MaxSp) and auto SP switched on; each active skill needs a zero
				// cooldown and auto skill switched on.
				string asType1 = "0";
				string asType2 = "0";
				string asType3 = "0";

				Debug.Log ("SkillState\nSpSkill" + statusInfo.specialSkill + "\n" + statusInfo.Sp + "/"  +statusInfo.MaxSp + "\n" + SingletonMonoBehaviourFast<BattleView>.Instance._autoSp + "\nAsSkill\n" + 
							statusInfo.activeSkillA + "/" + statusInfo.asWaitTurnA + "\n" + 
						statusInfo.activeSkillB + "/" + statusInfo.asWaitTurnB + "\n" + 
						SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill);

				//発動条件が満たされているスキルを列挙していく
				//SPスキルは、SPが満たされていて、オートスキル設定がON
				if(statusInfo.specialSkill != "0" &&
					statusInfo.MaxSp == statusInfo.Sp &&
					SingletonMonoBehaviourFast<BattleView>.Instance._autoSp == true){
					asType3 = statusInfo.specialSkill;
				}
				//アクティブは、Aは、クールタイムがなく、オートスキル設定ON
				if(statusInfo.activeSkillA != "0" &&
					statusInfo.asWaitTurnA == 0 &&
					SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill == true){
					asType1 = statusInfo.activeSkillA;
				}
				//アクティブは、Bは、クールタイムがなく、オートスキル設定ON
				if(statusInfo.activeSkillB != "0" &&
					statusInfo.asWaitTurnB == 0 &&
					SingletonMonoBehaviourFast<BattleView>.Instance._autoSkill == true){
					asType2 = statusInfo.activeSkillB;
				}
				Debug.Log(asType3 + "/" + asType1 + "/" + asType2);
				// BattleGumbit.GetActionType is given the user's battle_gumbit_list, this unit's
				// HP, the turn, its effects and the usable skill ids, and its result supplies
				// actionType, target_pattern_id and skill_pattern_list.
				UserBattleDto.GumbitInfo gbt = BattleGumbit.GetActionType("1000001" ,
														Entity.ApiCommonDto.userBattleInfo.battle_gumbit_list,
														statusInfo.Hp,
														statusInfo.MaxHp,
														SingletonMonoBehaviourFast<BattleView>.Instance._turn,
														statusInfo.effectList,
														asType3,
														asType1,
														asType2);

				//ゴンビットから、アクションを取得する
				statusInfo.actionType = gbt.actionType;
				statusInfo.actionTarget = gbt.target_pattern_id;

				//スキルの状態を見て、アクティブスキルだった時は発動するゴンビットを調べる
				if(statusInfo.actionType == 2){
					//どちらも選択されている場合
					int gbSkillType = 0;
					// For an active skill, GetSkillType chooses between the usable slots, and an
					// unusable slot is passed as null.
					if(asType1 != "0" && asType2 != "0"){
						gbSkillType = BattleGumbit.GetSkillType(gbt.skill_pattern_list, statusInfo.activeSkillList[0], statusInfo.activeSkillList[1]);
					}else if(asType1 != "0" && asType2 == "0"){
						gbSkillType = BattleGumbit.GetSkillType(gbt.skill_pattern_list, statusInfo.activeSkillList[0], null);
					}else if(asType1 == "0" && asType2 != "0"){
						gbSkillType = BattleGumbit.GetSkillType(gbt.skill_pattern_list, null, statusInfo.activeSkillList[1]);
					}
					Debug.Log("優先スキル : " + gbSkillType);
	
					// The choice is written back to the panel's _setSkillTypeId and _setSkillId,
					// which ActionStart, CalcDamage and ActionMoveComplete use to find the skill.
					// A result that names an unusable slot, or 0 when neither slot was usable,
					// falls back to a normal attack.
					if(gbSkillType == 2 && asType1 != "0"){
						_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId = 2;
						_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId = asType1;
					}else if(gbSkillType == 3 && asType2 != "0"){
						_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId = 3;
						_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId = asType2;
					}else{									//設定ミスで存在しないものを指定している場合は通常攻撃
						statusInfo.actionType = 1;
					}
				}else if(statusInfo.actionType == 3){
					// An SP choice stores the skill id with type 1, matching the manual mapping.
					_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId = 1;
					_UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId = asType3;
				}
				Debug.Log("ActionType : " + statusInfo.actionType + "\n setSkillTypeId" + _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillTypeId + "\n setSkillId" + _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId);
			}
		}
	}

	//
	//	行動演出
	//
	public void ActionStart(){
		Debug.Log ("ActionStart " + statusInfo.actionType);

		// Effects are read again here rather than taken from actionType, so 4014 or 4015 stops the
		// action even if SetAction was not called this turn.
		bool isStateUnitAction1 = GetStateEffect(4014);
		bool isStateUnitAction2 = GetStateEffect(4015);
		bool isStateUnitAction3 = GetStateEffect(4017);

		//混乱、暗闇、縛りは行動を取る前に変更する
		//混乱 & 朦朧
		if(isStateUnitAction1 && isStateUnitAction2 ){
			// With both 4014 and 4015, the two texts are shown half a second apart.
			GameObject stateText1 = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
			stateText1.transform.SetParent (_UnitBattle.transform, false);
			stateText1.GetComponent<BattleStateText>().SetText(4014);
			stateText1.SetActive (true);

			Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(
				_ => {
					GameObject stateText2 = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
					stateText2.transform.SetParent (_UnitBattle.transform, false);
					stateText2.GetComponent<BattleStateText>().SetText(4015);
					stateText2.SetActive (true);
				}
			).AddTo(this);
		}
		//混乱
		else if(isStateUnitAction1 && !isStateUnitAction2)
		{
			GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
			stateText.transform.SetParent (_UnitBattle.transform, false);
			stateText.GetComponent<BattleStateText>().SetText(4014);
			stateText.SetActive (true);
		}
		//朦朧
		else if(!isStateUnitAction1 && isStateUnitAction2)
		{
			GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
			stateText.transform.SetParent (_UnitBattle.transform, false);
			stateText.GetComponent<BattleStateText>().SetText(4015);
			stateText.SetActive (true);
		}

		// Under 4014 or 4015 the unit does nothing this turn. Control goes back to
		// BattleView.ActionNext after one second, with no animation and no SP gain.
		if(isStateUnitAction1 ||isStateUnitAction2 ){
			Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(
				_ => {
					SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
				}
			).AddTo(this);
			return ;
		}
		//縛り
		else if(isStateUnitAction3){
			// 4017 forces a normal attack here as well, overriding what SetAction chose.
			statusInfo.actionType = 1;
			statusInfo.actionTarget = 1;
		}
		bool isStateSpot = GetStateEffect(4016);
		bool isStatePerfume = GetStateEffect(4018);


		//状態異常アイコンを表示させる
		GameObject stateIcon = Instantiate(Resources.Load ("Prefab/Battle/BattleStateIcon")) as GameObject;
		stateIcon.transform.SetParent (gameObject.transform, false);
		stateIcon.GetComponent<BattleStateIcon>().SetActive(4017, isStateUnitAction3);
		stateIcon.GetComponent<BattleStateIcon>().SetActive(4016, isStateSpot);
		stateIcon.GetComponent<BattleStateIcon>().SetActive(4018, isStatePerfume);
		stateIcon.GetComponent<BattleStateIcon>().TimerDestory(1);
		stateIcon.SetActive (true);


		//攻撃のとき
		if(statusInfo.actionType == 1){
			List<GameObject> targetList = new List<GameObject>();
			//指名対応
			if(SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj != null) {
				targetList.Add(SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj);
			}else{
				targetList =  SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 2 , statusInfo.actionTarget);
			}
			if(0 < targetList.Count){	//想定対象が取れるか、１体以上いるか
				BattleMonster.StatusInfo targetStatus = targetList[0].GetComponent<BattleMonster>().statusInfo;

				_attackInfo = new ActionInfo();
				// damageSplit divides the negative damage over the hits using integer division:
				// -1000 over 3 hits is -333 per hit, so the applied total can be slightly smaller
				// than damage.
				_attackInfo = CalcDamage( targetStatus , statusInfo.actionType );
				_attackInfo.damageSplit = _attackInfo.damage / statusInfo.attackCount;
				_attackInfo.unitType = 2;	//REV
				_attackInfo.targetObj = targetList[0];
				_attackCount = statusInfo.attackCount;

				//ステルス解除する
				if(_attackInfo.isMiss == false){
					// A hit that is not a miss removes 4015 from the target right away, before any
					// animation plays.
					_attackInfo.targetObj.GetComponent<BattleMonster>().DeleteStateEffect(4015);
				}
			}else{
				// With no target, the turn is passed on after 0.2 seconds.
				Debug.LogError("Target not found!!");
				//ターゲットが取れない
				Observable.Timer(System.TimeSpan.FromSeconds(0.2)).Subscribe(
					x => { 
						SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
					 }
				).AddTo(this);
				return ;
			}
		}
		//アクションスキルの時
		else if(statusInfo.actionType == 2){
			// Active skill: the move flags and the lists are reset, then the skill whose id
			// matches the panel's _setSkillId is expanded effect by effect.
			_isAttackMove = false;	
			_AttackCenter = false;
			_attackList = new List<ActionInfo>();
			_supportList = new List<ActionInfo>();
			_effectPosTypeList = new List<int>();

			List<GameObject> targetList =  SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 2 , statusInfo.actionTarget);

			//攻撃目標サーチ
			Debug.Log ("ActionTarget : " + statusInfo.actionTarget + "/" + targetList.Count + "\n" + _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId);
			foreach(ActiveSkillInfo asInfo in statusInfo.activeSkillList){
				if(asInfo.active_skill_id == _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId){

					_attackCount = asInfo.attack_count;

					// i is the effect's index in skill_effect_list. It reaches CalcDamage and
					// CalcRecocery through SetAttackTarget and SetSupportTarget, so each effect
					// uses its own parameters.
					int i = 0;		//順番を動かないよう入力するため
					int effectPosType = 0;
					foreach(SkillEffectInfo effectInfo in asInfo.skill_effect_list){
						// Enemy-side effects (target_type_id 2) make the unit move. Range type 1
						// with target_id 1 hits one enemy from in front of it, and target_id 9
						// hits every searched enemy from the center. Range type 2 hits every enemy
						// whose attributeId equals target_id, also from the center.
						if(effectInfo.target_type_id == 2){				//敵チーム設定対象の場合
							_isAttackMove = true;
							if(effectInfo.target_range_type_id == 1){
								//単体の場合
								if(effectInfo.target_id ==1){
									_AttackCenter = false;
									effectPosType = 2;
									//敵を取得する
									if(SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj != null){
										SetAttackTarget(asInfo.attack_count , effectInfo , SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj , i);
									}else{
										SetAttackTarget(asInfo.attack_count , effectInfo , targetList[0] , i);
									}
								}
								else if(effectInfo.target_id == 9){		//敵全体対象だった場合
									_AttackCenter = true;
									effectPosType = 5;
									foreach(GameObject target in targetList){
										SetAttackTarget(asInfo.attack_count , effectInfo , target , i);
									}
								}
								else{
									Debug.LogError("target_id miss setting : " + effectInfo.target_id);
								}
							}else if(effectInfo.target_range_type_id == 2){		//属性攻撃の場合
								_AttackCenter = true;
								effectPosType = 5;
								foreach(GameObject target in targetList){
									if(effectInfo.target_id == target.GetComponent<BattleMonster>().statusInfo.attributeId){
										SetAttackTarget(asInfo.attack_count , effectInfo , target , i);
									}
								}
							}else{		//不明
								Debug.LogError("target_range_type_id miss setting : " + effectInfo.target_range_type_id);
							}
							// _effectPosTypeList gets one entry per effect, holding the position
							// type of the branch taken: 1 ally single, 2 enemy single, 3 self, 4
							// ally group, 5 center.
							_effectPosTypeList.Add(effectPosType);
						}else{											//味方設定の場合
							// Ally-side effects search with TargetSearch(1, 1) by default, mode 3
							// for effects 2001 to 2004, and mode 2 when target_id is 1, where only
							// the first result is used. target_id 0 targets this unit itself.
							List<GameObject> otherTargetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 1);
							//回復スキルは、DEAD状態を対象とする
							if(2001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= 2004){
								otherTargetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 3);
							}
							if(effectInfo.target_range_type_id == 1){
								if(effectInfo.target_id == 0){
									effectPosType = 3;
									SetSupportTarget(asInfo.attack_count , effectInfo , gameObject , i);
								}else if(effectInfo.target_id == 1){
									effectPosType = 1;
									otherTargetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 2);
									SetSupportTarget(asInfo.attack_count , effectInfo , otherTargetList[0] , i);
								}else if(effectInfo.target_id ==9){					//味方全体対象だった場合
									effectPosType = 4;
									//対象のステータス
									foreach(GameObject target in otherTargetList){
										SetSupportTarget(asInfo.attack_count , effectInfo , target , i);
									}
								}else{
									Debug.LogError("target_id miss setting : " + effectInfo.target_id);
								}
							}else if(effectInfo.target_range_type_id == 2){
								effectPosType = 4;
								foreach(GameObject target in otherTargetList){
									if(effectInfo.target_id == target.GetComponent<BattleUnit>().statusInfo.attributeId){
										SetSupportTarget(asInfo.attack_count , effectInfo , target , i);
									}
								}
							}else{		//不明
								Debug.LogError("target_range_type_id miss setting : " + effectInfo.target_range_type_id);
							}
							_effectPosTypeList.Add(effectPosType);
						}
						i ++;
					}
					// Stops after the first skill with a matching id.
					break;
				}
			}
		}
		//SPスキルの時
		else if(statusInfo.actionType == 3){
			// SP skill: the same expansion as the active branch, but over
			// spSkillInfo.skill_effect_list and its attack_count, followed by the cut-in request
			// to BattleView.
			_isAttackMove = false;						//攻撃時移動
			_AttackCenter = false;						//攻撃時移動
			_attackList = new List<ActionInfo>();		//攻撃判定リスト
			_supportList  = new List<ActionInfo>();		//回復判定リスト
			_effectPosTypeList = new List<int>();		//エフェクト生成位置タイプリスト

			List<GameObject> targetList =  SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 2 , statusInfo.actionTarget);

			//状態異常リストを登録する
			int i = 0;		//配列のインストラクタ
			int effectPosType = 0;
			_attackCount = statusInfo.spSkillInfo.attack_count;
			foreach(SkillEffectInfo effectInfo in statusInfo.spSkillInfo.skill_effect_list){
				if(effectInfo.target_type_id == 2){				//敵チーム設定対象の場合
					_isAttackMove = true;						//攻撃時移動
					if(effectInfo.target_range_type_id == 1){	//単体設定
						if(effectInfo.target_id ==1){			//単体設定（１体）
							_AttackCenter = false;
							effectPosType = 2;
							//敵を取得する
							if(SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj != null){
								SetAttackTarget(statusInfo.spSkillInfo.attack_count , effectInfo , SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj , i);
							}else{
								SetAttackTarget(statusInfo.spSkillInfo.attack_count , effectInfo , targetList[0] , i);
							}
						}else if(effectInfo.target_id == 9){		//全体設定対象だった場合

							_AttackCenter = true;
							effectPosType = 5;
							foreach(GameObject target in targetList){
								SetAttackTarget(statusInfo.spSkillInfo.attack_count , effectInfo , target , i);
							}
						}else{
							Debug.LogError("target_id miss setting : " + effectInfo.target_id);
						}
					}else if(effectInfo.target_range_type_id == 2){		//属性設定
						_AttackCenter = true;
						effectPosType = 5;
						foreach(GameObject target in targetList){
							if(effectInfo.target_id == target.GetComponent<BattleMonster>().statusInfo.attributeId){
								SetAttackTarget(statusInfo.spSkillInfo.attack_count , effectInfo , target , i);
							}
						}
					}else{		//不明
						Debug.LogError("target_range_type_id miss setting : " + effectInfo.target_range_type_id);
					}
					_effectPosTypeList.Add(effectPosType);
				}else{											//味方設定の場合
					List<GameObject> otherTargetList =  SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 1);
					//回復スキルは、DEAD状態を対象とする
					if(2001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= 2004){
						otherTargetList =  SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 3);
					}

					if(effectInfo.target_range_type_id == 1){
						if(effectInfo.target_id == 0){
							effectPosType = 3;
							SetSupportTarget(statusInfo.spSkillInfo.attack_count , effectInfo , gameObject , i);
						}else if(effectInfo.target_id == 1){
							effectPosType = 1;
							otherTargetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch( 1 , 2);
							SetSupportTarget(statusInfo.spSkillInfo.attack_count , effectInfo , otherTargetList[0] , i);
						}else if(effectInfo.target_id ==9){					//味方全体対象だった場合
							//対象のステータス
							effectPosType = 4;
							foreach(GameObject target in otherTargetList){
								SetSupportTarget(statusInfo.spSkillInfo.attack_count , effectInfo , target , i);
							}
						}else{
							Debug.LogError("target_id miss setting : " + effectInfo.target_id);
						}
					}else if(effectInfo.target_range_type_id == 2){
						foreach(GameObject target in otherTargetList){
							if(effectInfo.target_id == target.GetComponent<BattleUnit>().statusInfo.attributeId){
								SetSupportTarget(statusInfo.spSkillInfo.attack_count , effectInfo , target , i);
							}
						}
					}else{		//不明
						Debug.LogError("target_range_type_id miss setting : " + effectInfo.target_range_type_id);
					}
					_effectPosTypeList.Add(effectPosType);
				}
				i ++;
			}
			//カットインを出す対象を保存しておく
			SingletonMonoBehaviourFast<BattleView>.Instance.OnSpSkillCutIn(statusInfo.unitId);
		}
		else{
			//行動タイプが取得できない、もしくは存在しない行動タイプを取得している
			Observable.Timer(System.TimeSpan.FromSeconds(0.5)).Subscribe(
				x => { 
					// Any other actionType passes control on after 0.5 seconds.
					SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
				 }
			).AddTo(this);
			return ;
		}
		//モーション
		SkeletonGraphic skeletom = _UnitImage.GetComponent<SkeletonGraphic>();
		// The 'move' animation starts the callback chain: ActionMove handles its 'move' event and
		// ActionMoveComplete its end. Both are hooked after 'wait' is set and before the track is
		// cleared and 'move' plays, and each unhooks itself later.
		skeletom.AnimationState.SetAnimation(0 , "wait", false);
		skeletom.AnimationState.Event += ActionMove;
		skeletom.AnimationState.Complete += ActionMoveComplete;
		skeletom.AnimationState.ClearTrack(0);
		skeletom.AnimationState.SetAnimation(0 , "move", false);
		
		//影のモーション
		SkeletonGraphic skeletom2 = _ShadowImage.GetComponent<SkeletonGraphic>();
		skeletom2.AnimationState.SetAnimation(0, "wait", false);
		skeletom2.AnimationState.ClearTrack(0);
		skeletom2.AnimationState.SetAnimation(0 , "move", false);
	}

	//
	//	移動演出
	//
	void ActionMove(Spine.TrackEntry trackEntry, Spine.Event e){
		//移動する必要がある場合は、対象の敵の位置に動いておく
	    if(e.Data.Name == "move"){
			Debug.Log ("ActionMove - " + e.Data.Name);
			// A normal attack moves in front of its target: 380 to the right and 100 lower in
			// canvas space, so a target at (-400, 50) puts the unit at (-20, -50). The effect
			// layer is offset by 0.7 and -0.3 from the target's effect layer.
			if(statusInfo.actionType == 1){				//物理
				_isAttackMove = true;
				Vector3 targetPos = _attackInfo.targetObj.GetComponent<RectTransform>().localPosition;
				gameObject.GetComponent<RectTransform>().localPosition = new Vector3( targetPos.x + 380 , targetPos.y - 100 , targetPos.z);

				Vector3 targetEfPos = _attackInfo.targetObj.GetComponent<BattleMonster>().MonsterEffect().transform.localPosition;
				_UnitEffect.transform.localPosition = new Vector3(targetEfPos.x + 0.70000005f , targetEfPos.y - 0.3f , targetEfPos.z);
			}else if(statusInfo.actionType == 2 || statusInfo.actionType == 3){	//アクション
				Vector3 targetPos;
				targetPos = new Vector3();
				// A skill moves only if an enemy-side effect set _isAttackMove. The unit goes to
				// the canvas origin when _AttackCenter is set; otherwise it goes in front of the
				// first entry in _attackList, with the same offsets as a normal attack.
				if(_isAttackMove){
					if(_AttackCenter){
						Debug.Log ("中央移動");
						gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0 , 0 , 0);
						_UnitEffect.transform.localPosition = new Vector3(0 , 0 , 0);
					}else{
						Debug.Log ("敵前移動");
						//対象の位置を算出
						targetPos = _attackList[0].targetObj.GetComponent<RectTransform>().localPosition;
						gameObject.GetComponent<RectTransform>().localPosition = new Vector3( targetPos.x + 380 , targetPos.y - 100 , targetPos.z);
						
						targetPos = _attackList[0].targetObj.GetComponent<BattleMonster>().MonsterEffect().transform.localPosition;
						_UnitEffect.transform.localPosition  = new Vector3(targetPos.x + 0.70000005f , targetPos.y - 0.3f , targetPos.z);
					}
				}else{
					//自分自身に対する援護、回復などは動かないのでスキップする
					Debug.Log("移動しない");
				}
			}
		}
	}

	//
	//	移動演出終了
	//
	void ActionMoveComplete(Spine.TrackEntry trackEntry)
	{
		// Runs when 'move' completes. The SPFX instance stays enabled until ActionComplete, and
		// KickTrigger below selects 1 for a normal attack, 3 or 4 for active skill A or B, and 2
		// for the SP skill.
		Debug.Log("ActionMoveComplete");

		//SPFX再生
		_spfxEffect.GetComponent<SPFXInstance>().enabled = true;


		// The move handlers are unhooked before the hit handlers are hooked. The attack or skill
		// animation is queued with AddAnimation after a 0.1-second delay, and HitEffect and
		// ActionComplete receive its events and its completion.
		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Event -= ActionMove;
		_UnitImage.GetComponent<SkeletonGraphic>().AnimationState.Complete -= ActionMoveComplete;
		
		SkeletonGraphic skeletom = _UnitImage.GetComponent<SkeletonGraphic>();
		SkeletonGraphic skeletom2 = _ShadowImage.GetComponent<SkeletonGraphic>();

		if(statusInfo.actionType == 1){
			skeletom.AnimationState.Event += HitEffect;
			skeletom.AnimationState.Complete += ActionComplete;

			//attack
			skeletom.AnimationState.AddAnimation(0 , "attack", false, 0.1f);
			skeletom2.AnimationState.AddAnimation(0 , "attack", false, 0.1f);
			_spfxEffect.GetComponent<SPFXInstance>().KickTrigger(1);
			//SE
			if(_attackInfo.isCritical){
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.BATTLE_ULT );
			}else{
				SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.BATTLE_ATK );
			}

			//BIGBOSS戦以外の時は状態表示を出す
			if(BattleView.BigBossBattle() == false && _attackInfo.targetObj.GetComponent<BattleMonster>()._bigBossFlag == false){
				// Outside big boss battles the target's status display is shown during the action;
				// ActionComplete hides it again for every monster.
				_attackInfo.targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive( true );
			}
		}else if(statusInfo.actionType == 2){
			//アクティブスキルなので、使用したスキルのクールタイムを入れる
			foreach(ActiveSkillInfo asInfo in statusInfo.activeSkillList){
				// The skill used gets its full wait_turn added to its own cooldown counter, and
				// its panel display and sounds follow slot A or B.
				if(asInfo.active_skill_id == _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId){
					if(asInfo.active_skill_id == statusInfo.activeSkillA){
						statusInfo.asWaitTurnA += asInfo.wait_turn;
						_UnitPanel.GetComponent<BattleUnitPanel>().SetWaitActiveSkill1(statusInfo.asWaitTurnA);
						SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.ASKILL1 );
						SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.VOICE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.VOICE_ASKILL1 );		//気力ボイス
					}else if(asInfo.active_skill_id == statusInfo.activeSkillB){
						statusInfo.asWaitTurnB += asInfo.wait_turn;
						_UnitPanel.GetComponent<BattleUnitPanel>().SetWaitActiveSkill2(statusInfo.asWaitTurnB);
						SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.ASKILL2 );
						SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.VOICE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.VOICE_ASKILL2 );		//気力ボイス
					}
				}
			}
			skeletom.AnimationState.Event += HitEffect;
			skeletom.AnimationState.Complete += ActionComplete;

			//attack
			skeletom.AnimationState.AddAnimation(0 , "attack", false, 0.1f);
			skeletom2.AnimationState.AddAnimation(0 , "attack", false, 0.1f);
			//スキルの種類に応じてSPFXの再生位置を変える
			foreach(ActiveSkillInfo asInfo in statusInfo.activeSkillList){
				if(asInfo.active_skill_id == _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId){
					if(asInfo.active_skill_id == statusInfo.activeSkillA){
						_spfxEffect.GetComponent<SPFXInstance>().KickTrigger(3);
						break;
					}else if(asInfo.active_skill_id == statusInfo.activeSkillB){
						_spfxEffect.GetComponent<SPFXInstance>().KickTrigger(4);
						break;
					}
				}
			}

			_UnitPanel.GetComponent<BattleUnitPanel>().ActiveSkillUnset();

		}else if(statusInfo.actionType == 3){

			//SE
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_BATTLE , "CS-SE-Battle" , CriSoundManager.BATTLE_SOUND_ID.SE_UNIT_UNT );
			
			skeletom.AnimationState.Event += HitEffect;
			skeletom.AnimationState.Complete += ActionComplete;

			//skill
			skeletom.AnimationState.AddAnimation(0 , "skill", false, 0.1f);
			skeletom2.AnimationState.AddAnimation(0 , "skill", false, 0.1f);
			_spfxEffect.GetComponent<SPFXInstance>().KickTrigger(2);

			//属性演出
			SingletonMonoBehaviourFast<BattleView>.Instance.OnSpSkillEffect(statusInfo.attributeId);
			//SPスキルを使用したので、SPゲージを空にする
			_UnitPanel.GetComponent<BattleUnitPanel>().SpSkillUnset();
			// Using the SP skill empties the gauge: UpdateSp with -MaxSp takes a full gauge of
			// MaxSp to 0.
			UpdateSp(-statusInfo.MaxSp);
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.SP );
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.VOICE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.VOICE_SP );		//気力ボイス
		}

		// Status effects do not wait for hit events. Their text, 4010's cooldown push and 4011's
		// SP change are applied to each target here, before the attack animation plays, and misses
		// show text 999.
		if(statusInfo.actionType == 2 || statusInfo.actionType == 3){

			//ダメージ対象

			foreach(ActionInfo attackInfo in _attackList){

				//エフェクト対象が攻撃対象かつ、BIGBOSS戦以外の時
				if(BattleView.BigBossBattle() == false && attackInfo.targetObj.GetComponent<BattleMonster>()._bigBossFlag == false){
					attackInfo.targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive( true );
				}
				if(4001 <= attackInfo.effectTypeId && attackInfo.effectTypeId <= 4018){
					if(attackInfo.isMiss == false){
						//攻撃成功
						GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
						stateText.transform.SetParent (attackInfo.targetObj.transform, false);
						stateText.GetComponent<BattleStateText>().SetText(attackInfo.effectTypeId);
						stateText.SetActive (true);

						//リキャストを特定の状態になったら戻す
						if(attackInfo.effectTypeId == 4010){
							// For 4010, damage holds the state_param turns that are added to both
							// of the monster's cooldown counters.
							attackInfo.targetObj.GetComponent<BattleMonster>().statusInfo.asWaitTurnA += attackInfo.damage;
							attackInfo.targetObj.GetComponent<BattleMonster>().statusInfo.asWaitTurnB += attackInfo.damage;
						}
						//対象兵器のSPを減少させる
						if(attackInfo.effectTypeId == 4011){
							attackInfo.targetObj.GetComponent<BattleMonster>().UpdateSp(attackInfo.damage);
						}						
					}else{
						//攻撃失敗
						GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
						stateText.transform.SetParent (attackInfo.targetObj.transform, false);
						stateText.GetComponent<BattleStateText>().SetText(999);
						stateText.SetActive (true);
					}
				}
			}
			//補助対象
			foreach(ActionInfo attackInfo in _supportList){
				//HP回復は表示を出さない
				if(attackInfo.effectTypeId == 2003 || attackInfo.effectTypeId == 2004){
					// Heals 2003 and 2004 show no text here; 2001 and 2002 are applied per hit in
					// HitEffect.
					continue;
				}else if(3001 <= attackInfo.effectTypeId && attackInfo.effectTypeId <= 3022 ){			//スキル補助効果
					GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
					stateText.transform.SetParent (attackInfo.targetObj.transform, false);
					stateText.GetComponent<BattleStateText>().SetText(attackInfo.effectTypeId);
					stateText.SetActive (true);
					// 3012 shortens the target unit's cooldowns by state_param turns through
					// SubCT, and 3013 gives the target SP equal to state_param percent of this
					// unit's MaxSp.
					if(attackInfo.effectTypeId == 3012){
						//アクティブスキルのクールタイムを短縮する
						attackInfo.targetObj.GetComponent<BattleUnit>().SubCT(attackInfo.damage);
					}else if(attackInfo.effectTypeId == 3013){
						//対象のSPを回復する
						attackInfo.targetObj.GetComponent<BattleUnit>().UpdateSp(attackInfo.damage);
					}
				}
			}
		}
	}

	//
	//	エフェクト演出
	//
	void HitEffect(Spine.TrackEntry trackEntry, Spine.Event e){
		//設定したヒットエフェクト数に達していなければ、エフェクトを出す
		if(_hitEffectCount < _attackCount){
			Debug.Log ("HitEffect - " + e.Data.Name);
			if(statusInfo.actionType == 1){				//物理ヒット
				for(int i = 1; i <= _attackCount; i++){
					if(e.Data.Name == "action-" + i){
						//通常攻撃
						if(_attackInfo.unitType == 2){							//敵
							//武器タイプに応じたヒット音
							SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_BATTLE , "CS-SE-Battle" , CriSoundManager.WeaponTypeSound (statusInfo.weaponTypeId));
							//画面をシェイクさせて、ダメージ感を出す
							SingletonMonoBehaviourFast<BattleShake>.Instance.Play(1, 0.2f, true);
							// Each hit applies damageSplit, tints the target red and enables its
							// SPFX, and ActionComplete resets both. The target gains 100 SP on the
							// first hit only, and in a big boss battle the boss gauge drops by the
							// same split.
							if(_attackInfo.isMiss == false){		//攻撃が回避されていない場合
								_attackInfo.targetObj.GetComponent<BattleMonster>().SPFXEnable(true);
								_attackInfo.targetObj.GetComponent<BattleMonster>().MonsterImage().GetComponent<RawImage>().color = new Color(1f , 0.5882353f , 0.5882353f , 1f);
								_attackInfo.targetObj.GetComponent<BattleMonster>().UpdateHp(statusInfo.unitId , statusInfo.actionType , _attackInfo.damageSplit , 1 , 1 , _attackInfo.isCritical , statusInfo.attributeId , _attackInfo.attributeRate);
								//攻撃された側のSPを加算する
								if(i == 1){
									_attackInfo.targetObj.GetComponent<BattleMonster>().UpdateSp(100);
								}
								//BOSS戦 かつ BOSS対象の場合はBOSS戦のゲージを減らす処理をいれる
								if(BattleView.BigBossBattle() == true && _attackInfo.targetObj.GetComponent<BattleMonster>()._bigBossFlag == true){
									SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossHp(_attackInfo.damageSplit , 1 );
								}
							}else{
								//攻撃失敗表示
								GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
								stateText.transform.SetParent (_attackInfo.targetObj.transform, false);
								stateText.GetComponent<BattleStateText>().SetText(999);
								stateText.SetActive (true);
							}							
						}
						break;
					}
				}
			}else if(statusInfo.actionType == 2 || statusInfo.actionType == 3){	//攻撃スキルヒット
				for(int i = 1; i <= _attackCount; i++){
					if(e.Data.Name == "action-" + i){

						//ダメージ対象
						foreach(ActionInfo attackInfo in _attackList){

							//攻撃スキル
							if(1001 <= attackInfo.effectTypeId && attackInfo.effectTypeId <= 1003 ){			//攻撃スキル
								if(attackInfo.isMiss == false){
									//武器タイプに応じたヒット音
									SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_BATTLE , "CS-SE-Battle" , CriSoundManager.WeaponTypeSound (statusInfo.weaponTypeId));							
									//画面をシェイクさせて、ダメージ感を出す
									if(statusInfo.actionType == 2){
										SingletonMonoBehaviourFast<BattleShake>.Instance.Play(2, 0.2f, true);
									}else if(statusInfo.actionType == 3){
										SingletonMonoBehaviourFast<BattleShake>.Instance.Play(3, 0.2f, true);
									}
									attackInfo.targetObj.GetComponent<BattleMonster>().SPFXEnable(true);
									attackInfo.targetObj.GetComponent<BattleMonster>().MonsterImage().GetComponent<RawImage>().color = new Color(1f , 0.5882353f , 0.5882353f , 1f);
									attackInfo.targetObj.GetComponent<BattleMonster>().UpdateHp(statusInfo.unitId , statusInfo.actionType , attackInfo.damageSplit , 1 , 1 , attackInfo.isCritical , statusInfo.attributeId , attackInfo.attributeRate);

									//攻撃された側のSPを加算する
									if(i == 1){
										attackInfo.targetObj.GetComponent<BattleMonster>().UpdateSp(100);
									}

									//BOSS戦 かつ BOSS対象の場合はBOSS戦のゲージを減らす処理をいれる
									if(BattleView.BigBossBattle() == true && attackInfo.targetObj.GetComponent<BattleMonster>()._bigBossFlag == true){
										SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossHp(attackInfo.damageSplit , 1);
									}
								}else{
									//攻撃失敗表示
									GameObject stateText = Instantiate(Resources.Load ("Prefab/Battle/BattleState")) as GameObject;
									stateText.transform.SetParent (attackInfo.targetObj.transform, false);
									stateText.GetComponent<BattleStateText>().SetText(999);
									stateText.SetActive (true);
								}
							}


						}
						//回復スキルの効果
						foreach(ActionInfo attackInfo in _supportList){
							//回復ダメージを実行
							if(attackInfo.effectTypeId == 2001 || attackInfo.effectTypeId == 2002){
								attackInfo.targetObj.GetComponent<BattleUnit>().UpdateHp(attackInfo.damageSplit , 2);			//回復
							}
						}
					}
				}
			}
			_hitEffectCount ++;
		}else{
			//設定したヒットエフェクト数を超えた場合
			Debug.LogError("HitEffect - " + e.Data.Name + "\nHitEffect miss match : " + _hitEffectCount + "/" + _attackCount);
		}
	}

	// アクション演出
	void ActionComplete(Spine.TrackEntry trackEntry){
		Debug.Log ("ActionComplete");

		SkeletonGraphic skeletom = _UnitImage.GetComponent<SkeletonGraphic>();
		// Unhooks the hit handlers and returns both skeletons to a looping 'wait'.
		skeletom.AnimationState.Event -= HitEffect;
		skeletom.AnimationState.Complete -= ActionComplete;
		skeletom.AnimationState.SetAnimation(0 , "wait", true);
		
		SkeletonGraphic skeletom2 = _ShadowImage.GetComponent<SkeletonGraphic>();
		skeletom2.AnimationState.SetAnimation(0, "wait", true);

		//ゲージ追加
		if(statusInfo.actionType == 1){
			// SP and gear rewards: a normal attack gives 100 SP and 10 gear, or 150 and 15 on a
			// critical; an active skill gives 150 and 15; an SP skill gives only 10 gear, since
			// its gauge was just emptied.
			if(_attackInfo != null){
				if(_attackInfo.isCritical){							//クリティカル発動時はゲージ追加量増やす
					UpdateSp(150);
					SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge (15);
				}else{
					UpdateSp(100);
					SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge (10);
				}
			}
		}else if(statusInfo.actionType == 2){
			UpdateSp(150);
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge (15);
		}else if(statusInfo.actionType == 3){
			SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge (10);
		}

		//エフェクト発動が数が合わないときは、該当するHPを動かす
		if(_hitEffectCount < _attackCount){

			//指定したヒット数になっていない場合は通知をだす
			Debug.LogError("AttackCount Missing");

			//残っていたら、ダメージを実行
			for(int i = 0; i< _attackCount - _hitEffectCount; i++){
				//対象を見つける
				if(statusInfo.actionType == 1){				//物理ヒット
					if(_attackInfo.unitType == 2){							//敵
						_attackInfo.targetObj.GetComponent<BattleMonster>().UpdateHp(statusInfo.unitId , statusInfo.actionType , _attackInfo.damageSplit , 1 , 1 , _attackInfo.isCritical , statusInfo.attributeId , _attackInfo.attributeRate);
					}
				}else if(statusInfo.actionType == 2 || statusInfo.actionType == 3){	//攻撃スキルヒット
					//ダメージ対象
					foreach(ActionInfo attackInfo in _attackList){
						//攻撃スキル
						if(1001 <= attackInfo.effectTypeId && attackInfo.effectTypeId <= 1003 ){			//攻撃スキル
							attackInfo.targetObj.GetComponent<BattleMonster>().UpdateHp(statusInfo.unitId , statusInfo.actionType , attackInfo.damageSplit , 1 , 1 , attackInfo.isCritical , statusInfo.attributeId , attackInfo.attributeRate);
						}
					}
					//回復スキルの効果
					foreach(ActionInfo attackInfo in _supportList){
						//回復ダメージを実行
						if(attackInfo.effectTypeId == 2001 || attackInfo.effectTypeId == 2002){
							attackInfo.targetObj.GetComponent<BattleUnit>().UpdateHp(attackInfo.damageSplit , 2 , 1 , false , 9 , 100);			//回復
						}
					}
				}
			}
		}
		
		//攻撃後の移動処理
		if(_isAttackMove){
			_isAttackMove = false;
			
			// Returns the unit and its effect layer to the home positions saved in Init or
			// UnitInBattle.
			gameObject.GetComponent<RectTransform>().localPosition = _defultImagePosition;
			_UnitEffect.transform.localPosition = _defultEffectPosition;
		}

		//SPFX終了
		_spfxEffect.GetComponent<SPFXInstance>().enabled = false;

		//当たったユニットに死んでいるか判定して、死んでいたら死亡演出を追加する
		bool isSingleDead = false;
		// For a normal attack, the return value of the target's DeadAction sets the kill flag;
		// skill targets are handled below.
		if(_attackInfo != null){
			isSingleDead = _attackInfo.targetObj.GetComponent<BattleMonster>().DeadAction();
		}
		double stateTime = 0.3;
		// Each dead skill target runs DeadAction after 0.1 times its index in _attackList, and
		// stateTime grows by the same amount so the hand-off waits for the last one. Dead targets
		// at indexes 0, 2 and 3 give 0.3 + 0 + 0.2 + 0.3 = 0.8 seconds.
		if(_attackList != null && 0 < _attackList.Count){
			int i = 0;
			foreach(ActionInfo actionInfo in _attackList){
				if(actionInfo.targetObj.GetComponent<BattleMonster>().statusInfo.Hp == 0){
					stateTime += (0.1 * i);

					//0.1秒空けてから演出する
					Observable.Timer(System.TimeSpan.FromSeconds(0.1 * i)).Subscribe(x => {
						actionInfo.targetObj.GetComponent<BattleMonster>().DeadAction();
					}).AddTo(this);

					isSingleDead = true;
				}
				i ++;
			}
		}
		if(isSingleDead){
			SingletonMonoBehaviourFast<CriSoundManager>.Instance.PlayCue( CriSoundManager.CRI_SOUNDCUE_ID.SE_UNIT , "CS-SE-UnitBattle" + statusInfo.unitId, CriSoundManager.BATTLE_VOICE_SOUND_ID.KILL );
		}

		//攻撃情報を削除する
		_attackInfo = null;
		_attackList = null;
		_supportList = null;

		//エフェクトカウントをリセットさせる
		_hitEffectCount = 0;
		// This reset lets the next action start clean; the _attackInfo null checks above rely on
		// it, since only a normal attack sets _attackInfo again.
		_attackCount = 0;

		//ヒット演出終了後は、白に戻す
		foreach(GameObject target in SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList()){
			// Every monster is reset, not only the targets. Living ones go back to white while
			// dead ones keep the tint, and every monster's SPFX and status display are switched
			// off.
			if(0 < target.GetComponent<BattleMonster>().statusInfo.Hp){
				target.GetComponent<BattleMonster>().MonsterImage().GetComponent<RawImage>().color = Color.white;
			}
			target.GetComponent<BattleMonster>().SPFXEnable(false);
			//状態表示を演出終わりに消す
			target.GetComponent<BattleMonster>().MonsterStatus().SetActive( false );
		}

		// Control returns to BattleView.ActionNext after stateTime, which is at least 0.3 seconds.
		Observable.Timer(System.TimeSpan.FromSeconds(stateTime)).Subscribe(
			x => {
				SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
			}
		).AddTo(this);
	}

	/// <summary>
	/// Completion handler that unhooks itself and loops 'wait' on the unit only; the shadow is left
	/// as it is.
	/// </summary>
	public void UnitWait(Spine.TrackEntry trackEntry){

		SkeletonGraphic skeletom         = _UnitImage.    GetComponent<SkeletonGraphic>();
		skeletom.AnimationState.Complete -= UnitWait;
		skeletom.AnimationState.SetAnimation(0 , "wait", true);

	}

	//攻撃対象情報を入力する
	void SetAttackTarget( int attack_count ,  SkillEffectInfo effectInfo , GameObject attackTarget , int effectCount){		
		// Builds the ActionInfo entries for one enemy-side effect on one target and adds them to
		// _attackList. _attackCount takes attack_count and may be set to 1 further down, and the
		// last call of an action decides its final value.
		BattleMonster.StatusInfo targetStatus = attackTarget.GetComponent<BattleMonster>().statusInfo;

		_attackCount = attack_count;
		
		// Damage effects 1001 to 1003 use CalcDamage with this effect's index, and damageSplit is
		// damage / attack_count with integer division.
		if(effectInfo.effect_type_id == 1001 || effectInfo.effect_type_id == 1002 || effectInfo.effect_type_id == 1003){		//攻撃物理、火、水、風
			
			ActionInfo actionInfo = CalcDamage( targetStatus , statusInfo.actionType , effectCount);
			actionInfo.damageSplit = actionInfo.damage / attack_count;
			actionInfo.effectTypeId = effectInfo.effect_type_id;
			actionInfo.unitType = 2;	//REV
			actionInfo.targetObj = attackTarget;
			_attackList.Add( actionInfo );

			//ステルス解除する
			attackTarget.GetComponent<BattleMonster>().DeleteStateEffect(4015);
		}else if(effectInfo.effect_type_id == 1004){	//吸収攻撃はダメージを分けておき、対象になる味方を加算する
			// 1004 drains: it hits as 1001 and adds a heal for this unit worth state_param percent
			// of the damage. damage is negative, so -damage gives a positive heal; damage -800
			// with state_param 25 heals 200, applied whole because damageSplit equals damage.
			ActionInfo attact = CalcDamage( targetStatus , statusInfo.actionType , effectCount);
			attact.damageSplit = attact.damage / attack_count;
			attact.effectTypeId = 1001;	//物理に変換する
			attact.unitType = 2;	//REV
			attact.targetObj = attackTarget;
			_attackList.Add( attact );

			//自分の場合は当たる前に行動させたいので、supportListに登録しておく
			ActionInfo supportnfo = new ActionInfo();
			supportnfo.effectTypeId = 2001;
			supportnfo.unitType = 1;	//MY
			supportnfo.targetObj = gameObject;
			supportnfo.damage = (int)(-attact.damage * (effectInfo.state_param / 100f));
			supportnfo.damageSplit = supportnfo.damage;
			_attackCount = 1;			//１として登録する。何度かヒットしてしまうので。
			_supportList.Add( supportnfo );

			//ステルス解除する
			attackTarget.GetComponent<BattleMonster>().DeleteStateEffect(4015);
		}else if(4001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= 4018){	//状態異常
			// Status effects 4001 to 4018 roll through BadStateEffect using the effect's
			// state_rate.
			bool isBad = BadStateEffect( targetStatus , effectInfo.effect_type_id ,effectInfo.state_rate);

			//成功したか失敗したか情報を登録する
			if(isBad){
				_attackCount = 1;			//１として登録する。何度かヒットしてしまうので。
				ActionInfo actionInfo = new ActionInfo();
				actionInfo.effectTypeId = effectInfo.effect_type_id;
				actionInfo.unitType = 2;	//REV
				actionInfo.targetObj = attackTarget;

				//4010はクールタイム増加
				if(effectInfo.effect_type_id == 4010){
					actionInfo.damage = effectInfo.state_param;
				}else
				//4011はSP減少
				if(effectInfo.effect_type_id == 4011){
					//MaxSPの何％かを計算してダメージに入れてやる
					actionInfo.damage = (int)(statusInfo.MaxSp * (effectInfo.state_param / 100f));
				}

				_attackList.Add( actionInfo );

				//状態異常を対象に入れる（ターン式状態異常の場合、開始ターン，終了ターンを入れる
				if(effectInfo.turn_flag == "1"){
					// Only turn_flag "1" effects are stored on the target, with effectEnd set to
					// the current turn plus state_turn, so turn 4 with state_turn 3 ends at 7. The
					// effectInfo object passed in is the one added to the monster's list.
					effectInfo.unitId = statusInfo.unitId;
					effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
					effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;
					attackTarget.GetComponent<BattleMonster>().AddEffectList(effectInfo);
				}
			}else{
				//効果失敗表示を出す
				ActionInfo actionInfo = new ActionInfo();
				actionInfo.effectTypeId = effectInfo.effect_type_id;
				actionInfo.unitType = 2;	//REV
				actionInfo.targetObj = attackTarget;
				// A failed roll is still listed, flagged isMiss, so ActionMoveComplete shows the
				// failure text.
				actionInfo.isMiss = true;
				_attackCount = 1;			//１として登録する。何度かヒットしてしまうので。
				_attackList.Add( actionInfo );
			}				
		}else{
			// Any other effect type adds nothing.
			Debug.LogError("Development skill type : " + effectInfo.effect_type_id);
		}

	}

	//味方サポートスキルの対象情報を入力する
	void SetSupportTarget(int attack_count , SkillEffectInfo effectInfo , GameObject supportTarget , int effectCount){

		// Ally-side counterpart of SetAttackTarget. attack_count is forced to 1 and copied to
		// _attackCount, so a heal's damageSplit always equals its full amount.
		BattleUnit.StatusInfo targetStatus = supportTarget.GetComponent<BattleUnit>().statusInfo;
		
		ActionInfo actionInfo = new ActionInfo();
		attack_count = 1;								//回復スキルはヒット回数を分散させない
		actionInfo.effectTypeId = effectInfo.effect_type_id;
		actionInfo.unitType = 1;	//MY
		actionInfo.targetObj = supportTarget;

		_attackCount = attack_count;

		if(effectInfo.effect_type_id == 2001 || effectInfo.effect_type_id == 2002){	//回復攻撃
			// 2001 and 2002 get their amount from CalcRecocery using this effect's index, and
			// HitEffect applies it.
			actionInfo.damage = CalcRecocery( targetStatus , statusInfo.actionType , effectCount);
			actionInfo.damageSplit = actionInfo.damage / attack_count;

			_supportList.Add( actionInfo );
		}else if(effectInfo.effect_type_id == 2003){
			// 2003 is stored on the target, lasting from this turn to this turn plus state_turn,
			// and TurnStateEffect heals from it each turn.
			_supportList.Add( actionInfo );
			effectInfo.unitId = statusInfo.unitId;
			effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
			effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;
			supportTarget.GetComponent<BattleUnit>().AddEffectList(effectInfo);
		}else if(effectInfo.effect_type_id == 2004){
			//状態異常を解除する
			foreach(SkillEffectInfo skillEffect in targetStatus.effectList.ToArray()){
				// 2004 removes every effect 4001 to 4018 from the target. It iterates over a copy
				// because DeleteStateEffect removes from that same list.
				if(4001 <= skillEffect.effect_type_id && skillEffect.effect_type_id <= 4018){
					supportTarget.GetComponent<BattleUnit>().DeleteStateEffect( skillEffect.effect_type_id );
				}
			}
			_supportList.Add( actionInfo );
		}else if(3001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= 3022){	//戦闘補助スキル
			//3012はダメージ値に入れてクールダウン
			if(effectInfo.effect_type_id == 3012){
				// 3012 and 3013 only carry values for ActionMoveComplete to apply; every other
				// effect from 3001 to 3022 is stored on the target. The start and end turns are
				// set after AddEffectList, on the same object that was added.
				actionInfo.damage = effectInfo.state_param;
			}else
			//3013はダメージ値に入れてSP回復
			if(effectInfo.effect_type_id == 3013){
				actionInfo.damage = (int)(statusInfo.MaxSp * (effectInfo.state_param / 100f));
			}else{	//それ以外は状態として登録する
				supportTarget.GetComponent<BattleUnit>().AddEffectList(effectInfo);
			}
			_supportList.Add( actionInfo );
			effectInfo.unitId = statusInfo.unitId;
			effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
			effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;
		}
	}

	//攻撃対象の計算
	//こちらは物理、アクティブスキル、（属性、状態異常）、SPスキルを計算する
	ActionInfo CalcDamage (BattleMonster.StatusInfo monsterStatus , int actionType, int effectListCount = 0) {
		// Returns an ActionInfo whose damage is the negative of the computed hit, ready for
		// UpdateHp. actionType 2 and 3 read skill_effect_list[effectListCount] from the panel's
		// skill or from the SP skill; any other type uses the plain attack formula.
		ActionInfo actionInfo = new ActionInfo ();

		//目つぶし付与されていたら、50%で攻撃が外れる
		bool isStateStateUnitMiss1 = GetStateEffect (4016);
		// With 4016 on this unit, half of all attacks miss before any other roll: Range(0, 100)
		// gives 0 to 99, and 0 to 49 miss.
		if (isStateStateUnitMiss1) {
			int randMiss1 = UnityEngine.Random.Range (0, 100);
			if (randMiss1 < 50) {
				//回避された表示をしてリターンする
				actionInfo.damage = 0;
				actionInfo.isCritical = false;
				actionInfo.attributeRate = 1;
				actionInfo.isMiss = true;
				return actionInfo;
			}
		}

		//回避判定のみ,発動させる
		int avoidRate = 0;
		//発動スキル効果の場合
		avoidRate += BattleDamage.AutoSkillRate (2, 3014, monsterStatus.monsterId, monsterStatus.attributeId);
		// The target's 3014 bonuses form an avoid percentage, so avoidRate 20 misses on rolls 0 to
		// 19.
		avoidRate += BattleDamage.ActiveSkillRate (monsterStatus.effectList, 3014, 0);
		//回避成立最優先
		if (0 < avoidRate) {
			int avoidRand = UnityEngine.Random.Range (0, 100);
			if (avoidRand < avoidRate) {
				//回避された表示をしてリターンする
				actionInfo.damage = 0;
				actionInfo.isCritical = false;
				actionInfo.attributeRate = 1;
				actionInfo.isMiss = true;
				return actionInfo;
			}
		}


		//自身の攻撃UP表示
		int atkPlus = 0;
		// atkPlus is a percent change to Atk: 3001 raises it, 4001 lowers it, and active effects
		// add their net. Gear burst levels 1, 2 and 3 add 5, 10 and 20. It is floored at -50, so
		// attack never drops below half.
		atkPlus += BattleDamage.AutoSkillRate(1 ,3001 , statusInfo.unitId ,statusInfo.attributeId);
		//自身の攻撃DOWN表示
		atkPlus -= BattleDamage.AutoSkillRate(2, 4001, statusInfo.unitId, statusInfo.attributeId);

		//発動スキル効果の場合
		atkPlus += BattleDamage.ActiveSkillRate(statusInfo.effectList , 3001 , 4001);
		//気力発動効果
		if(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive){
			if(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 1){
				atkPlus += 5;
			}else if(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 2){
				atkPlus += 10;
			}else if(SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 3){
				atkPlus += 20;
			}
		}

		if(atkPlus < -50){
			atkPlus = -50;
		}
		
		// defPlus is the target's defense change in percent, also floored at -50.
		int defPlus = 0;
		//敵防の場合
		//敵の防御UP表示
		defPlus += BattleDamage.AutoSkillRate(2 ,3002 ,monsterStatus.monsterId ,monsterStatus.attributeId);
		//敵の防御DOWN表示
		defPlus -= BattleDamage.AutoSkillRate(1,4002 ,statusInfo.unitId,statusInfo.attributeId);
		
		//発動スキル効果の場合
		defPlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3002 , 4002);

		if(defPlus < -50){
			defPlus = -50;
		}


		//アクティブスキル用のダメージアップを計算する
		int damagePlus1 = 0;
		if(actionType == 2){
			//自身の攻撃UP表示
			damagePlus1 += BattleDamage.AutoSkillRate(1 ,3009 , statusInfo.unitId ,statusInfo.attributeId);
			//自身の攻撃DOWN表示
			damagePlus1 -= BattleDamage.AutoSkillRate(2, 4007, statusInfo.unitId, statusInfo.attributeId);
			//発動スキル効果の場合
			damagePlus1 += BattleDamage.ActiveSkillRate( statusInfo.effectList , 3009 , 4007);
		}
		int damagePlus2 = 0;
		if(actionType == 3){
			//自身の攻撃UP表示
			damagePlus2 += BattleDamage.AutoSkillRate(1 ,3010 , statusInfo.unitId ,statusInfo.attributeId);
			//自身の攻撃DOWN表示
			damagePlus2 -= BattleDamage.AutoSkillRate(2, 4008, statusInfo.unitId, statusInfo.attributeId);
			//発動スキル効果の場合
			damagePlus2 += BattleDamage.ActiveSkillRate( statusInfo.effectList , 3010 , 4008);
		}

		
		//攻撃力
		int plusAtk = (int)(statusInfo.Atk + (statusInfo.Atk * (atkPlus / 100.0f)));
		// For example, Atk 1000 with atkPlus 20 gives plusAtk 1200.
		if(plusAtk < 0){
			plusAtk = 0;
		}
		
		//防御力
		float plusDef = monsterStatus.Def + (monsterStatus.Def * (defPlus / 100.0f));
		// plusDef is the divisor of the damage formula, and a negative value is replaced with 1.
		// For example, Def 40 with defPlus -10 gives 36.
		if(plusDef < 0f){
			plusDef = 1f;
		}
		
		//クリティカル率 : クリティカル率の増加率を計算
		int additionCri = statusInfo.CriRate;				//クリティカル増加分計算
		//自身のクリティカル率UP表示
		additionCri += BattleDamage.AutoSkillRate(1 ,3005 , statusInfo.unitId ,statusInfo.attributeId);
		//自身のクリティカル率DOWN表示
		additionCri -= BattleDamage.AutoSkillRate(2 ,4004 , statusInfo.unitId ,statusInfo.attributeId);
		//発動スキル効果の場合
		additionCri += BattleDamage.ActiveSkillRate(statusInfo.effectList, 3005, 4004);
		
		// A positive critical rate rolls 0 to 99 and succeeds when the roll is at most the rate,
		// so rate 10 succeeds on the 11 values 0 to 10. A critical adds 50 percent damage.
		int plusCri = 0;							//乱数当たった時に、適用するクリティカル量
		bool isCritical = false;					//クリティカルだったか判定
		//クリティカル率が0以下の場合は判定しない
		if(0 < additionCri){
			int rand = UnityEngine.Random.Range(0,100);
			//乱数がクリティカル率以下の場合、クリティカル発動判定
			if(rand <= additionCri)
			{
				isCritical = true;
				//通常、クリティカル発動で＋５０％
				plusCri = 50;							//ダメージ増加分を代入
			}
		}

		//Attribute : バトル時には味方の属性ID使う
		int attributeRate = BattleDamage.AttributeRate (statusInfo.attributeId , monsterStatus.attributeId , 1);
		// plusAttributeRate keeps the base attribute percent for display, while attributeRate adds
		// 3006 and subtracts 4005 for the damage itself.
		int plusAttributeRate = attributeRate;			//表示用の倍率、有利不利のエフェクト
		//自身の属性UP表示
		attributeRate += BattleDamage.AutoSkillRate(1,3006,statusInfo.unitId,statusInfo.attributeId);
		//自身の属性DOWN表示
		attributeRate -= BattleDamage.AutoSkillRate(2,4005,statusInfo.unitId,statusInfo.attributeId);
		//発動スキル効果の場合
		attributeRate += BattleDamage.ActiveSkillRate(statusInfo.effectList , 3006 , 4005);

		// stealthRate reduces damage by that percent. Each 4015 on the target subtracts 50, so a
		// lone 4015 raises damage by half.
		int stealthRate = 0;
		//敵カバー率上昇
		stealthRate += BattleDamage.AutoSkillRate(2 ,3022 ,monsterStatus.monsterId ,monsterStatus.attributeId);
		//発動スキル効果の場合
		stealthRate += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3022 , 0);
		//敵の状態によって変更する
		foreach(SkillEffectInfo effectInfo in monsterStatus.effectList){
			if(effectInfo.effect_type_id == 4015){
				stealthRate -= 50;
			}
		}

		int rateDamage = 0;		//倍率を加味したダメージ
		int damage = 0;			//ダメージ

		if(actionType == 2){
			//使用スキルの効果からダメージを計算する
			foreach(ActiveSkillInfo asInfo in statusInfo.activeSkillList){
				if(asInfo.active_skill_id == _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId){	
					SkillEffectInfo efInfo = asInfo.skill_effect_list[effectListCount];
					if(efInfo.effect_type_id == 1001){						//物理攻撃
						// Skill attack 1001 scales plusAtk by 1 + effect_param / 100 before
						// dividing by defense, so effect_param 150 gives a multiplier of 2.5. 1003
						// deals effect_param as flat damage, ignoring attack, defense, attribute
						// and critical, but stealthRate still reduces it.
						rateDamage = (int)(plusAtk * (1f + efInfo.effect_param / 100f) / plusDef * (attributeRate / 100.0f));
						damage = (int)(rateDamage + rateDamage * (plusCri / 100f) - (rateDamage * (stealthRate / 100.0f)));
					}else if(efInfo.effect_type_id == 1003){				//固定ダメージ攻撃
						rateDamage = efInfo.effect_param;
						damage = (int)(rateDamage - (rateDamage * (stealthRate / 100.0f)));
						isCritical = false;
					}
					break;
				}
			}
		}else if(actionType == 3){
			SkillEffectInfo effectInfo = statusInfo.spSkillInfo.skill_effect_list[effectListCount];
			if(effectInfo.effect_type_id == 1001){						//物理攻撃
				rateDamage = (int)(plusAtk * (1f + effectInfo.effect_param / 100f) / plusDef * (attributeRate / 100.0f));
				damage = (int)(rateDamage + rateDamage * (plusCri / 100f) - (rateDamage * (stealthRate / 100.0f)));
			}else if(effectInfo.effect_type_id == 1003){				//固定ダメージ攻撃
				rateDamage = effectInfo.effect_param;
				damage = (int)(rateDamage - (rateDamage * (stealthRate / 100.0f)));
				isCritical = false;
			}
		}else{
		//物理攻撃算出
			rateDamage = (int)(plusAtk / plusDef * (attributeRate / 100.0f));
			damage = (int)(rateDamage + rateDamage * (plusCri / 100f) - (rateDamage * (stealthRate / 100.0f)));
		}

		//威力ブレを加味する
		float breakRand = UnityEngine.Random.Range (-1f, 1f) / 100f;
		// Random spread of up to one percent either way, truncated to an int, so small hits barely
		// change: 49 times 0.01 truncates to 0.
		damage += (int)(damage * breakRand);

		if(damage < 0){
			damage = 0;
		}
		
		// Stored as a negative value so that UpdateHp subtracts it.
		actionInfo.damage = -damage;
		actionInfo.isCritical = isCritical;
		actionInfo.attributeRate = plusAttributeRate;
		actionInfo.isMiss = false;
		return actionInfo;
	}

	//
	//	回復スキル
	//
	int CalcRecocery( BattleUnit.StatusInfo unitStatus , int actionType , int effectListCount){
		
		//反映値を求める
		//自身が持っている攻撃UP率を加算していく
		int atkPlus = 0;
		//自身の攻撃UP表示
		atkPlus += BattleDamage.AutoSkillRate(1 ,3001 , statusInfo.unitId ,statusInfo.attributeId);

		//発動スキル効果の場合
		atkPlus += BattleDamage.ActiveSkillRate(statusInfo.effectList , 3001 , 4001);
		
		//アクティブスキル用のダメージアップを計算する
		int damagePlus1 = 0;
		if(actionType == 2){
			//自身の攻撃UP表示
			damagePlus1 += BattleDamage.AutoSkillRate(1 ,3009 , statusInfo.unitId ,statusInfo.attributeId);
			//発動スキル効果の場合
			damagePlus1 += BattleDamage.ActiveSkillRate( statusInfo.effectList , 3009 , 4007);
		}
		//アクティブスキル用のダメージアップを計算する
		int damagePlus2 = 0;
		if(actionType == 3){
			//自身の攻撃UP表示
			damagePlus2 += BattleDamage.AutoSkillRate(1 ,3010 , statusInfo.unitId ,statusInfo.attributeId);
			//発動スキル効果の場合
			damagePlus2 += BattleDamage.ActiveSkillRate( statusInfo.effectList , 3010 , 4008);
		}
		
		//攻撃力
		int plusAtk = (int)(statusInfo.Atk + (statusInfo.Atk * (atkPlus / 100.0f)));
		// Heal power uses the same plusAtk formula as damage, but only with the 3001 and
		// active-effect bonuses and without the -50 floor.
		if(plusAtk < 0){
			plusAtk = 0;
		}
		
		int recocery = 0;		//回復値
		if(actionType == 2){
			foreach(ActiveSkillInfo asInfo in statusInfo.activeSkillList){
				if(asInfo.active_skill_id == _UnitPanel.GetComponent<BattleUnitPanel>()._setSkillId){	
					SkillEffectInfo efInfo = asInfo.skill_effect_list[effectListCount];
					if(efInfo.effect_type_id == 2001){					//HP回復
						// 2001 heals effect_param percent of plusAtk, so plusAtk 1200 with
						// effect_param 50 heals 600. 2002 heals that percent of the target's
						// MaxHp. The same one-percent spread is then applied, and the result is
						// floored at 0.
						recocery = (int)(plusAtk * (efInfo.effect_param / 100f));
					}else if(efInfo.effect_type_id == 2002){			//HP最大値回復
						recocery = (int)(unitStatus.MaxHp * (efInfo.effect_param / 100f));
					}
					break;
				}
			}
		}else if(actionType == 3){
			SkillEffectInfo effectInfo = statusInfo.spSkillInfo.skill_effect_list[effectListCount];
			if(effectInfo.effect_type_id == 2001){					//HP回復
				recocery = (int)(plusAtk * (effectInfo.effect_param / 100f));
			}else if(effectInfo.effect_type_id == 2002){			//HP最大値回復
				recocery = (int)(unitStatus.MaxHp * (effectInfo.effect_param / 100f));
			}
		}
		

		float breakRand = UnityEngine.Random.Range (-1f, 1f) / 100f;
		recocery += (int)(recocery * breakRand);

		if(recocery < 0){
			recocery = 0;
		}
		
		return recocery;
	}

	//状態異常成功判定
	bool BadStateEffect( BattleMonster.StatusInfo monsterStatus , int effectTypeId , int effectRate){

		bool result = false;
		
		int statePlus = 0;			//状態異常補正値
		// Returns whether a status effect lands. statePlus is the target's total resistance in
		// percent: its resist_list value for the type, plus down_rate while the current turn is
		// inside that entry's hold window, plus the generic 3008 and type-specific 3015 to 3021
		// bonuses, minus this unit's 4006.
		foreach(ResistInfo resist in monsterStatus.resistList){
			if(effectTypeId == resist.effect_type_id){
				statePlus += resist.state_rate;						//耐性値を加算する
				//ターン数内の場合
				if(resist.holdStart != 0 
					&& resist.holdEnd != 0 
					&& resist.holdStart <= SingletonMonoBehaviourFast<BattleView>.Instance._turn 
					&& SingletonMonoBehaviourFast<BattleView>.Instance._turn <= resist.holdEnd){
					statePlus += resist.down_rate;					//ダウン値を加算する
				}
			}
		}
		statePlus -= BattleDamage.AutoSkillRate (1, 4006, statusInfo.unitId, statusInfo.attributeId);
		statePlus += BattleDamage.AutoSkillRate (2, 3008, monsterStatus.monsterId, monsterStatus.attributeId);
		statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3008 , 4006);
		//各状態異常の耐性を加算する
		if(effectTypeId == 4012){
			statePlus += BattleDamage.AutoSkillRate (2, 3015, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3015 , 0);
		}else
		if(effectTypeId == 4013){
			statePlus += BattleDamage.AutoSkillRate (2, 3016, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3016 , 0);
		}else
		if(effectTypeId == 4014){
			statePlus += BattleDamage.AutoSkillRate (2, 3017, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3017 , 0);
		}else
		if(effectTypeId == 4015){
			statePlus += BattleDamage.AutoSkillRate (2, 3018, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3018 , 0);
		}else
		if(effectTypeId == 4016){
			statePlus += BattleDamage.AutoSkillRate (2, 3019, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3019 , 0);
		}else
		if(effectTypeId == 4017){
			statePlus += BattleDamage.AutoSkillRate (2, 3020, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3020 , 0);
		}else
		if(effectTypeId == 4018){
			statePlus += BattleDamage.AutoSkillRate (2, 3021, monsterStatus.monsterId, monsterStatus.attributeId);
			//発動スキル効果の場合
			statePlus += BattleDamage.ActiveSkillRate(monsterStatus.effectList , 3021 , 0);
		}


		//味方の状態異常確率UP系表示
		effectRate += BattleDamage.AutoSkillRate(1, 3007, statusInfo.unitId , statusInfo.attributeId);
		//発動スキル効果の場合
		effectRate += BattleDamage.ActiveSkillRate( statusInfo.effectList , 3007 , 0);

		//状態異常成功判定される確率
		int rate = (int)(effectRate * ( (100 - statePlus) / 100f ));

		// The chance is effectRate times (100 - statePlus) / 100: effectRate 60 and statePlus 25
		// give 45, which lands on rolls 0 to 45. A statePlus of 100 or more makes the chance 0 or
		// less, and then the effect never lands.
		if(0 < rate){
			int rand = UnityEngine.Random.Range(0,100);
			//乱数が確率以下の場合、状態異常成功
			if(rand <= rate)
			{
				result = true;
				//状態異常成功の場合は、耐性ダウン期間を保存しておく
				foreach(ResistInfo resist in monsterStatus.resistList){
					if(effectTypeId == resist.effect_type_id){
						// On success, every resist entry for the type opens a hold window from
						// this turn to this turn plus hold_turn; down_rate is added on later rolls
						// while the window lasts.
						resist.holdStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
						resist.holdEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + resist.hold_turn;
					}
				}
			}
		}

		{
			//状態異常判定数値の表示
			Debug.Log (rate + ":" + effectRate + ":" + statePlus + ":" + result);
		}

		return result;
	}

	//SPFXを破棄する
	void SPFXDestory(GameObject spfxObject){
		// Handler for an SPFX StoppedEvent: it unhooks itself and destroys the effect object.
		SPFXInstance effect = spfxObject.GetComponent<SPFXInstance>();
		effect.StoppedEvent -= SPFXDestory;
		Destroy(spfxObject);
	}


}
