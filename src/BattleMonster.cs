/*
 * Runs one enemy monster through a turn-based battle. Init loads its art and effect bundle and
 * copies server data into the nested StatusInfo. Each action then goes through a fixed chain:
 * SetAction picks the action and skill, ActionStart plays the stun, freeze or flash lead-in,
 * Action builds ActionInfo plans, HitEffect applies them to BattleUnit targets or allied monsters,
 * and ActionComplete grants SP, plays deaths and calls BattleView.ActionNext. The fields
 * _attackInfo, _attackList, _supportList, _setSkillTypeId and _setSkillId carry state along that
 * chain, and ActionComplete clears the first three. CalcDamage, CalcRecocery and BadStateEffect
 * use random rolls, and the status methods keep the effect list and its icons in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

using Spine;
using Spine.Unity;

using UniRx;
using SPFX;

// モンスター情報
public class BattleMonster : MonoBehaviour
{
    /// <summary>
    /// Init replaces this reference with _UnitImage for monsters whose unit_type_id is 1. After
    /// that, SetAnimation, DeadAction, ActionStart and the CanvasToWorldPosition target all act on
    /// the skeleton object instead of the serialized image.
    /// </summary>
    [SerializeField]
    private GameObject _MonsterImage;
    [SerializeField]
    private GameObject _UnitImage;
    /// <summary>
    /// OnTarget treats the circle's active state as an "already targeted" flag. While the circle is
    /// shown, further taps do nothing, so the sound and tween don't replay.
    /// </summary>
    [SerializeField]
    private GameObject _TargetCircle;
    [SerializeField]
    private GameObject _MonsterStatus;
    /// <summary>
    /// Holds a BattleStateIcon component. Icons are switched on or off by effect type id whenever
    /// the effect list changes, and they must be kept in step with statusInfo.effectList.
    /// </summary>
    [SerializeField]
    private GameObject _SateIconList;
    /// <summary>
    /// UpdateHp resizes this bar's width to show the current HP against MaxHp.
    /// </summary>
    [SerializeField]
    private GameObject _HpView;
    /// <summary>
    /// Init activates this only when the monster data has a special skill id, so monsters without
    /// one never show an SP area.
    /// </summary>
    [SerializeField]
    private GameObject _SpStatusBg;
    /// <summary>
    /// UpdateSp resizes the gauge only while this object is active, and it never touches the gauge
    /// in big-boss mode.
    /// </summary>
    [SerializeField]
    private GameObject _SpView;
    [SerializeField]
    private GameObject _Attribute;
    /// <summary>
    /// Parent of the instantiated _spfxEffect. It also carries the CanvasToWorldPosition and
    /// BattleEffects components used for hit effects, fade-in and effect toggling. SetMonsterEffect
    /// can swap it.
    /// </summary>
    [SerializeField]
    private GameObject _MonsterEffect;
    /// <summary>
    /// Parent for damage-number popups and stun or freeze text. Replacing it through
    /// SetMonsterBattle changes where later popups appear.
    /// </summary>
    [SerializeField]
    private GameObject _MonsterBattle;

    /// <summary>
    /// Plan for a plain attack. Action sets it, HitEffect and ActionComplete read it, and
    /// ActionComplete sets it back to null. A null value therefore means the current action isn't a
    /// plain attack, and ActionComplete skips the attack SP gain and its death check.
    /// </summary>
    private ActionInfo _attackInfo;
    /// <summary>
    /// Hits and debuffs aimed at BattleUnit targets during an active or special skill, one entry
    /// per target per effect. It is rebuilt by Action and set to null by ActionComplete.
    /// </summary>
    private List<ActionInfo> _attackList;
    /// <summary>
    /// Heals and buffs aimed at monsters during a skill action. Drain attacks add their self-heal
    /// here too. Its lifetime matches _attackList.
    /// </summary>
    private List<ActionInfo> _supportList;
    private int _hitEffectCount;

    /// <summary>
    /// Effect instance created by Init from the asset bundle. HitEffect moves it to the targets and
    /// fires its triggers for active and special skills.
    /// </summary>
    public GameObject _spfxEffect;
    
    /// <summary>
    /// Slot chosen by SetAction: ONE, TWO, SP, or 0 when the action uses no skill. SetAction resets
    /// it on every call.
    /// </summary>
    private int _setSkillTypeId;
    /// <summary>
    /// Id of the skill SetAction picked. "0" is the marker for no skill here and in every skill id
    /// in StatusInfo. Action, HitEffect, CalcDamage and CalcRecocery find the active skill again by
    /// comparing against this value.
    /// </summary>
    private string _setSkillId = "0";

    /// <summary>
    /// When this is set and BattleView.BigBossBattle() is true, HP and SP changes are also mirrored
    /// to BattleView's boss gauges. The monster's own status panel also stays hidden.
    /// </summary>
    public bool _bigBossFlag;                       // 獄級扱いのデーモン

    public int _parentIndex;
    public int _orgIndex;
    public int _nowIndex;                           // スロットでのインデックス

    /// <summary>
    /// Live combat state for this monster. Other monsters' SetSupportTarget, CalcRecocery and the
    /// attribute filters in Action reach it through GetComponent&lt;BattleMonster&gt;().statusInfo.
    /// </summary>
    public StatusInfo statusInfo = new StatusInfo();

    /// <summary>
    /// These getters and setters hand the serialized child objects to other battle code. Swapping
    /// one changes every later effect placement or popup that reads the field.
    /// </summary>
    public GameObject MonsterImage()
    {
        return _MonsterImage;
    }
    public GameObject UnitImage()
    {
        return _UnitImage;
    }
    public GameObject MonsterStatus()
    {
        return _MonsterStatus;
    }
    public GameObject MonsterEffect()
    {
        return _MonsterEffect;
    }
    public void SetMonsterEffect(GameObject obj)
    {
        _MonsterEffect = obj;
    }
    public GameObject MonsterBattle()
    {
        return _MonsterBattle;
    }
    public void SetMonsterBattle(GameObject obj)
    {
        _MonsterBattle = obj;
    }
    
/// <summary>
/// Plain data holder for one monster's battle stats. HP, SP, attack, agility, defense and crit rate
/// are stored through a DataProtector. Defaults mark empty state: level "1", attribute 9
/// (UpdateHp's default attribute 9 means no hit effect), and skill ids of "0" for none. asWaitTurnA
/// and asWaitTurnB are skill cooldowns that SetAction requires to be 0. effectList holds the active
/// buffs and debuffs, and resistList is read by BadStateEffect.
/// </summary>
public class StatusInfo
{
    //json key
    public int jsonKey;
    // モンスターID
    public string monsterId;
    // レベル
    public string lv = "1";
    // 属性
    public int attributeId = 9;

    // 最大HP
    DataProtector dataProc = new DataProtector();
    /// <summary>
    /// Each backing field holds whatever dataProc.Mask returned on set, and each getter passes it
    /// through Mask again. Other code must therefore go through the properties and never read the
    /// raw fields.
    /// </summary>
    int maxHp;
    /// <summary>
    /// A compound use such as statusInfo.Hp += param runs the getter and then the setter, so each
    /// adjustment passes through Mask twice, once in each direction.
    /// </summary>
    public int MaxHp
    {
        get { return dataProc.Mask(maxHp); }
        set { maxHp = dataProc.Mask(value); }
    }
    // 現在HP
    int hp;
    public int Hp
    {
        get { return dataProc.Mask(hp); }
        set { hp = dataProc.Mask(value); }
    }
    // 最大SP
    int maxSp;
    public int MaxSp
    {
        get { return dataProc.Mask(maxSp); }
        set { maxSp = dataProc.Mask(value); }
    }
    // 現在SP
    int sp;
    public int Sp
    {
        get { return dataProc.Mask(sp); }
        set { sp = dataProc.Mask(value); }
    }
    // 攻撃
    int atk;
    public int Atk
    {
        get { return dataProc.Mask(atk); }
        set { atk = dataProc.Mask(value); }
    }
    // 敏捷
    int agi;
    public int Agi
    {
        get { return dataProc.Mask(agi); }
        set { agi = dataProc.Mask(value); }
    }
    // 防御
    float def;
    /// <summary>
    /// Defense is the only float stat. CalcDamage scales it by buff percentages and divides attack
    /// by it.
    /// </summary>
    public float Def
    {
        get { return dataProc.Mask(def); }
        set { def = dataProc.Mask(value); }
    }
    // 会心
    int criRate;
    /// <summary>
    /// A percent chance. CalcDamage adds buff modifiers and compares the total against
    /// Random.Range(0, 100).
    /// </summary>
    public int CriRate
    {
        get { return dataProc.Mask(criRate); }
        set { criRate = dataProc.Mask(value); }
    }
    // 攻撃回数
    public int attackCount;
    // ギャンビット
    public string gambitId;
    // アクションタイプ
    public int actionType = 1;
    // アクション対象
    public int actionTarget = 4;
    // 武器タイプ
    public int weaponTypeId;
    // 生物タイプ
    public int unitTypeId;
    // 移動
    public string spdName;
    // アクティブスキルA
    public string activeSkillA = "0";
    // アクティブスキルB
    public string activeSkillB = "0";
    // アクティブスキルAのCT
    public int asWaitTurnA;
    // アクティブスキルBのCT
    public int asWaitTurnB;
    // スペシャルスキル
    public string specialSkill = "0";
    // スペシャルスキル情報
    public Entity.UnitEntity.SpSkillInfo spSkillInfo;
    // アクティブスキルリスト
    public List<Entity.UnitEntity.ActiveSkillInfo> activeSkillList;
    // オートスキルリスト
    public List<Entity.UnitEntity.AutoSkillInfo> autoSkillList;
    // 効果リスト
    public List<Entity.UnitEntity.SkillEffectInfo> effectList = new List<Entity.UnitEntity.SkillEffectInfo> ();
    // 耐性一覧
    public List<Entity.UnitEntity.ResistInfo> resistList = new List<Entity.UnitEntity.ResistInfo>();
}
/// <summary>
/// One planned outcome against one target. CalcDamage stores damage as a negative number, while
/// heals and immediate buff amounts are positive. damageSplit is damage divided by attackCount.
/// isMiss marks a dodged hit or a resisted debuff. effectTypeId tells HitEffect which handling
/// branch to use.
/// </summary>
public class ActionInfo
{
    // 攻撃効果ID
    public int effectTypeId;
    // ダメージ
    public int damage;
    // ダメージ分割
    public int damageSplit;
    // 攻撃回数
    public int attackCount;
    // ミス
    public bool isMiss;
    // クリティカル
    public bool isCritical;
    // 属性係数
    public int attributeRate;
    // タイプ
    public int unitType;
    // 攻撃対象
    public GameObject targetObj;
    // スキル効果
    public Entity.UnitEntity.SkillEffectInfo effectInfo;
}

// バトル初期化
public void Init(Entity.UnitEntity.MonsterInfo monsterInfo, int jsonKey)
{
    // Unit type 1 monsters use a Spine skeleton plus an effect prefab from their own bundle. Every
    // other type loads a png texture into the RawImage and takes effects from a shared bundle.
    if(monsterInfo.unit_type_id == 1)
    {
        // パス生成(UNITか判断して分ける必要があった)
        string path = Manager.HttpManager.CreateContentsPath(
            (int)FileLoadType.LOCAL,
            10,
            monsterInfo.image_id,
            ".aba",
            monsterInfo.image_id,
            "_main");

        // If the bundle fails to load, the method shows a retry popup and returns right away.
        AssetBundle bundle = Resources.LoadAssetBundle(path);

        if (bundle == null)
        {
            Debug.LogError("AssetBundle not found.");
            // ロードに失敗
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
                Entity.ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
            // Returning here skips the attribute icon, the whole statusInfo copy and the
            // activation of _MonsterEffect, so the monster keeps its StatusInfo defaults.
            return;
        }

        // The skeleton asset must be named image_id + "_main_SkeletonData" inside the bundle, or
        // the graphic gets a null asset.
        var asset = bundle.LoadAsset<SkeletonDataAsset>(monsterInfo.image_id + "_main_SkeletonData");
        var graphic = _UnitImage.GetComponent<SkeletonGraphic>();
        graphic.skeletonDataAsset = asset;
        // アニメーション
        graphic.startingLoop = true;
        // The skeleton starts on a looping "wait" animation as soon as it is built.
        graphic.startingAnimation = "wait";

        // SPFX読み込み
        TextAsset textAsset = bundle.LoadAsset<TextAsset>(monsterInfo.image_id + "_ef.vfxb");
        // The prefab is parented with worldPositionStays false, so it takes on _MonsterEffect's
        // local space. The vfxb text asset is attached before the object is activated.
        _spfxEffect = GameObject.Instantiate(bundle.LoadAsset<GameObject>(monsterInfo.image_id + "_ef"));
        _spfxEffect.GetComponent<SPFXInstance>().SetVfxbTextAsset(string.Empty, textAsset);
        _spfxEffect.transform.SetParent(_MonsterEffect.transform, false);
        _spfxEffect.transform.localRotation = Quaternion.identity;

        _spfxEffect.SetActive(true);

        // サイズ
        _UnitImage.GetComponent<RectTransform>().localScale = new Vector3(float.Parse(monsterInfo.size), float.Parse(monsterInfo.size), 1);
        // This swap must happen before the CanvasToWorldPosition call at the end of Init, so the
        // effect anchor follows the skeleton.
        _MonsterImage = _UnitImage;
    }
    else
    {
        // パス生成(通常データからは何か違う)
        string path = Manager.HttpManager.CreateContentsPath(
            (int)FileLoadType.LOCAL,
            20,
            monsterInfo.image_id,
            ".png");

        // サイズ
        _MonsterImage.GetComponent<RectTransform>().localScale = new Vector3(float.Parse(monsterInfo.size), float.Parse(monsterInfo.size), 1);

        // The loader is bound to this MonoBehaviour and writes the texture into _MonsterImage.
        // SetAnimation later shows the status panel only if that texture has arrived.
        Manager.HttpTextureManager httpTextureManager = new Manager.HttpTextureManager(this);

        httpTextureManager.LoadTexture((int)FileLoadType.LOCAL, path, _MonsterImage);

        // SPFX
        string id = monsterInfo.image_id.Substring(0, 2) + "000";
        // The effect bundle id keeps the first two characters of image_id and appends "000". For
        // example, image_id "12345" gives "12000", so every image sharing a prefix shares one
        // bundle. image_id must have at least two characters, or Substring throws.
        path = Manager.HttpManager.CreateContentsPath(
            (int)FileLoadType.LOCAL,
            11,
            id,
            ".aba",
            Manager.EnvironmentManager.PlatformId().ToString(),
            "_ef");

        AssetBundle bundle = Resources.LoadAssetBundle(path);

        if (bundle == null)
        {
            Debug.LogError("AssetBundle not found.");
            // ロードに失敗
            SingletonMonoBehaviourFast<CommonLoading>.Instance.SystemPopup("データ取得エラー", "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください",
                Entity.ApiCommonDto.DataLoadError, null, true, "OK", "キャンセル");
            return;
        }

        // Inside the shared bundle, assets are still looked up by the full image_id, so each image
        // needs its own "_ef" prefab and vfxb entry there.
        TextAsset textAsset = bundle.LoadAsset<TextAsset>(monsterInfo.image_id + "_ef.vfxb");
        _spfxEffect = GameObject.Instantiate(bundle.LoadAsset<GameObject>(monsterInfo.image_id + "_ef"));
        _spfxEffect.GetComponent<SPFXInstance>().SetVfxbTextAsset(string.Empty, textAsset);
        _spfxEffect.transform.SetParent(_MonsterEffect.transform, false);
        _spfxEffect.transform.localRotation = Quaternion.identity;

        _spfxEffect.SetActive(true);
    }

    // The attribute icon comes from the atlas entry "global_attribute_" followed by the numeric
    // attribute id.
    _Attribute.GetComponent<Image>().sprite = Resources.GetSprite("MainTexture/Common/AttributeAtlas", "global_attribute_" + monsterInfo.attribute_id );

    // From here on, server data is copied into statusInfo. HP starts full because Hp and MaxHp
    // both take monsterInfo.hp.
    statusInfo.jsonKey = jsonKey;
    statusInfo.monsterId = monsterInfo.monster_id;
    statusInfo.lv = monsterInfo.monster_lv;
    statusInfo.attributeId = monsterInfo.attribute_id;
    statusInfo.attackCount = monsterInfo.attack_count;
    statusInfo.gambitId = monsterInfo.gambit_id;
    statusInfo.weaponTypeId = monsterInfo.weapon_type_id;
    statusInfo.MaxHp = monsterInfo.hp;
    statusInfo.Hp = monsterInfo.hp;
    // SP starts at 0 with a maximum of 0. Unless a special skill raises MaxSp below, UpdateSp
    // returns early and the monster never gains SP.
    statusInfo.MaxSp = 0;
    statusInfo.Sp = 0;
    statusInfo.Atk = monsterInfo.atk;
    statusInfo.Agi = monsterInfo.agi;
    // Defense arrives as a string and is parsed with float.Parse, which uses the current culture's
    // number format.
    statusInfo.Def = float.Parse(monsterInfo.def);
    statusInfo.CriRate = monsterInfo.cri_rate;
    statusInfo.unitTypeId = monsterInfo.unit_type_id;
    statusInfo.spdName = monsterInfo.spd_name;
    // null判定
    if (monsterInfo.sp_skill_info.sp_skill_id != null)
    {
        // active_param becomes the SP cost. SetAction fires the special only when Sp equals MaxSp
        // exactly, which UpdateSp's upper clamp makes reachable.
        _SpStatusBg.SetActive(true);
        statusInfo.spSkillInfo = monsterInfo.sp_skill_info;
        statusInfo.specialSkill = monsterInfo.sp_skill_info.sp_skill_id;
        statusInfo.MaxSp = monsterInfo.sp_skill_info.active_param;
    }
        
    // One skill fills slot A. Two skills fill A and B in list order. With three or more, the list
    // is kept but both slot ids stay "0". Action and SetAction later index activeSkillList[0] and
    // [1] by slot.
    if (0 < monsterInfo.active_skill_list.Count)
    {
        statusInfo.activeSkillList = monsterInfo.active_skill_list;
        if (monsterInfo.active_skill_list.Count == 1)
        {
            statusInfo.activeSkillA = monsterInfo.active_skill_list[0].active_skill_id;
        }
        else if (monsterInfo.active_skill_list.Count == 2)
        {
            statusInfo.activeSkillA =monsterInfo.active_skill_list[0].active_skill_id;
            statusInfo.activeSkillB = monsterInfo.active_skill_list[1].active_skill_id;
        }
    }
    // An empty list leaves autoSkillList or resistList as it was: null, or an empty resist list.
    if (0 < monsterInfo.auto_skill_list.Count)
        statusInfo.autoSkillList = monsterInfo.auto_skill_list;

    // A non-empty server resist list replaces the default empty list. BadStateEffect later writes
    // hold turns into these same entries.
    if (0 < monsterInfo.resist_list.Count)
    {
        statusInfo.resistList = monsterInfo.resist_list;
    }

    // Init always starts with a fresh effect list, so no buff or debuff from a previous use of
    // this object survives.
    statusInfo.effectList = new List<Entity.UnitEntity.SkillEffectInfo>();

    // The anchor is set after the possible _UnitImage swap, so the effect root tracks whichever
    // visual the monster actually uses.
    _MonsterEffect.GetComponent<CanvasToWorldPosition>().SetTarget(_MonsterImage);
    _MonsterEffect.GetComponent<CanvasToWorldPosition>().SetWorldPosition();

    _MonsterEffect.SetActive(true);
}

    //アピール時のアニメーション終了時呼ばれるイベント関数
    public void SetAnimation()
    {
        // The status panel is shown only once the texture has loaded, and never in a big-boss
        // battle or for a big-boss monster. The fade-in tween runs under the same texture check.
        if (_MonsterImage.GetComponent<RawImage>().texture != null)
        {
            if (!BattleView.BigBossBattle () && !_bigBossFlag)
            {
                _MonsterStatus.SetActive(true);
            }
            _MonsterImage.GetComponent<uTweenAlpha>().enabled = true;
        }

        // The BattleEffects fade-in runs even when no texture has loaded.
        _MonsterEffect.GetComponent<BattleEffects>().UnitFeedIn(2);
    }
    //アピール時のアニメーション終了時呼ばれるイベント関数
    public void AppearFinish()
    {
    }

    // ターゲット
    public void OnTarget()
    {
        // During the tutorial, targeting works only after the tutorial view allows it.
        if (Entity.ApiCommonDto.tutorialFlag && !SingletonMonoBehaviourFast<BattleTutorialView>.Instance._isTarget)
            return;


        // Taps on a dead monster or on one already showing the circle are ignored. Otherwise the
        // circle tween restarts and BattleView records this object and its monsterId as the
        // player's target.
        if (!_TargetCircle.activeSelf && 0 < statusInfo.Hp)
        {
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 201);

            _TargetCircle.GetComponent<uTweenScale>().ResetToBeginning();
            _TargetCircle.GetComponent<uTweenScale>().Play();
            _TargetCircle.SetActive(true);
            SingletonMonoBehaviourFast<BattleView>.Instance.SetTarget(gameObject, statusInfo.monsterId);
        }
    }
    /// <summary>
    /// Only hides the circle and doesn't clear BattleView's stored target. DeadAction clears that
    /// for a dying monster.
    /// </summary>
    public void OnTargetRelease()
    {
        _TargetCircle.SetActive(false);
    }
    /// <summary>
    /// Shows the circle with its tween but without the sound or the BattleView call. This suits
    /// restoring a target that is already recorded.
    /// </summary>
    public void OnTargetDisplay()
    {
        _TargetCircle.GetComponent<uTweenScale>().ResetToBeginning();
        _TargetCircle.GetComponent<uTweenScale>().Play();
        _TargetCircle.SetActive(true);
    }

    // ダメージ
    public void UpdateHp(string unitId, int actionType, int param, int hpType, int dispayCount = 1, bool isCritical = false, int attributeId = 9, int attributeRate = 100)
    {
        // param is signed: negative for damage, positive for healing. The result is clamped to
        // 0..MaxHp. For example, with MaxHp 1000 and Hp 300, param -450 gives -150, which is
        // stored as 0.
        statusInfo.Hp += param;
        if (statusInfo.MaxHp < statusInfo.Hp)
            statusInfo.Hp = statusInfo.MaxHp;
        if (statusInfo.Hp < 0)
            statusInfo.Hp = 0;

        // The gauge width scales GAUGE_HP_MAX_MONSTER.x by Hp against MaxHp, and the height stays
        // fixed.
        float hpSize = Helper.GaugeHelper.GaugeSize(BattleConstants.GAUGE_HP_MAX_MONSTER.x, statusInfo.Hp, statusInfo.MaxHp);
        _HpView.GetComponent<RectTransform>().sizeDelta = new Vector2(hpSize, BattleConstants.GAUGE_HP_MAX_MONSTER.y);

        // ダメージ・回復表示
        for (int i = 0; i < dispayCount; i++)
        {
            // One popup is made per display count, each showing |param| / dispayCount with integer
            // division. For example, -1000 over 3 shows three popups of 333. Offsets are random, x
            // in -150..49 and y in 0..119, since the integer Range excludes its upper bound.
            GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleDamageUI")) as GameObject;
            obj.GetComponent<BattleDamage>().DisplayParam(Mathf.Abs(param) / dispayCount, hpType, isCritical, attributeRate);
            obj.transform.SetParent(_MonsterBattle.transform, false);
            obj.transform.localPosition = new Vector3(
                obj.transform.localPosition.x + UnityEngine.Random.Range(-150, 50),
                obj.transform.localPosition.y + UnityEngine.Random.Range(0, 120),
                0f);

            obj.SetActive(true);
        }

        // hpType 1 and 3 are damage: 1 for hits, and 3 for the poison and bleeding ticks from
        // TurnStateEffect. hpType 2 is healing and only logs.
        if (hpType == 1 || hpType == 3)
        {
            Debug.Log(Mathf.Abs(param) + "のダメージ");

            // ダメージを受けて移動する
           gameObject.GetComponent<uTweenPosition>().ResetToBeginning ();
           gameObject.GetComponent<uTweenPosition>().Play();
            // ヒットエフェクト
            if (attributeId != 9)
                _MonsterEffect.GetComponent<BattleEffects>().HitEffect(attributeId, isCritical);

            // Only direct hits (hpType 1) feed the bleed accumulator. The per-hit amount is added
            // once to the first effect of type 4013. For example, -900 over 3 hits adds 300 to
            // bloodDamage, which TurnStateEffect's bleeding formula reads.
            if (hpType == 1)
            {
                foreach (Entity.UnitEntity.SkillEffectInfo info in statusInfo.effectList)
                {
                    if (info.effect_type_id == 4013)
                    {
                        info.bloodDamage += (Mathf.Abs(param) / dispayCount);
                        break;
                    }
                }
            }

            // The battle log's total damage counts the full amount, whatever the action type.
            SingletonMonoBehaviourFast<BattleView>.Instance._battleLog.total_damage += Mathf.Abs(param);
            // Chain hits only raise chain_count and skip the per-unit log. Other action types go
            // on to the unit log search below.
            if (actionType == (int)BattleView.EXIT_TYPE.CHAIN)
                SingletonMonoBehaviourFast<BattleView>.Instance._battleLog.chain_count += dispayCount;
            else
            {
                // Special-skill damage adds the signed param, which is negative for damage, to
                // BattleView's _chainDamage.
                if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
                    SingletonMonoBehaviourFast<BattleView>.Instance._chainDamage += param;

                // The first log entry whose unit_id matches unitId receives the damage and a hit
                // count for the action type. If no entry matches, nothing is recorded per unit.
                List<Entity.UserBattleDto.BattleUnitLog> unitLogList = SingletonMonoBehaviourFast<BattleView>.Instance._battleLog.unit_log;
                foreach (var log in unitLogList)
                {
                    if (unitId == log.unit_id)
                    {
                        log.damage += Mathf.Abs(param);
                        if(actionType == (int)BattleView.EXIT_TYPE.ATTACK)
                            log.attack_count += dispayCount;
                        else if(actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
                            log.skill_count += dispayCount;
                        else if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
                            log.sp_count += dispayCount;

                        break;
                    }
                }
            }
        }
        else if (hpType == 2)
        {
            // Healing changes only HP and the popups. No log or accumulator is touched.
            Debug.Log(param + "の回復");
        }
    }
    // SP
    public void UpdateSp(int param)
    {
        Debug.Log("UpdateSp : " + param);

        // Monsters without a special skill keep MaxSp at 0, so every SP change is ignored for
        // them.
        if (statusInfo.MaxSp == 0)
            return;

        // Only the upper bound is clamped. HitEffect subtracts MaxSp right after a special, which
        // SetAction allows only at full SP, so Sp lands back on exactly 0.
        statusInfo.Sp += param;
        if (statusInfo.MaxSp < statusInfo.Sp)
            statusInfo.Sp = statusInfo.MaxSp;

        // For a big boss, the boss gauge in BattleView is updated, and only when a special skill
        // exists. Otherwise the monster's own gauge is resized if visible.
        if(BattleView.BigBossBattle () && _bigBossFlag)
        {
            if ( statusInfo.spSkillInfo != null)
            {
                SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossSp(statusInfo.Sp);
            }
        }
        else
        {
            if (_SpView.activeSelf)
            {
                float spSize = Helper.GaugeHelper.GaugeSize(BattleConstants.GAUGE_SP_MAX_MONSTER.x, statusInfo.Sp, statusInfo.MaxSp);
                _SpView.GetComponent<RectTransform>().sizeDelta = new Vector2(spSize, BattleConstants.GAUGE_SP_MAX_MONSTER.y);
            }
        }
    }

    // CT
    public void SubCT(int param)
    {
        // HPが0以下は終了
        if (statusInfo.Hp < 0)
            return;

        // Both cooldowns drop by param and are floored at 0. For example, asWaitTurnA 2 with param
        // 3 becomes 0. HitEffect calls this for buff effect 3012.
        statusInfo.asWaitTurnA -= param;
        if (statusInfo.asWaitTurnA < 0)
            statusInfo.asWaitTurnA = 0;

        statusInfo.asWaitTurnB -= param;
        if (statusInfo.asWaitTurnB < 0)
            statusInfo.asWaitTurnB = 0;
    }

    // モンスター ステータス関連
    //  状態異常IDを渡してバフ・デバフ（デメリット？）効果に追加する
    public void AddEffectList(Entity.UnitEntity.SkillEffectInfo effectInfo)
    {
        Debug.Log("スキル効果 : " + effectInfo.effect_type_id + "/" + effectInfo.effect_param);
        // Entries are appended without checking for duplicates, so the same effect type can be
        // present several times. Each copy ticks separately in TurnStateEffect and expires
        // separately.
        statusInfo.effectList.Add(effectInfo);
        
        _SateIconList.GetComponent<BattleStateIcon>().SetActive(effectInfo.effect_type_id, true);
    }
    // 状態
    public bool GetStateEffect(int effectTypeId)
    {
        // Returns true if any entry has the type. SetAction, ActionStart and CalcDamage use it to
        // read stun, freeze, silence and accuracy-down.
        foreach (Entity.UnitEntity.SkillEffectInfo info in statusInfo.effectList)
        {
            // あった
            if (effectTypeId == info.effect_type_id)
                return true;
        }
        // なかった
        return false;
    }
    /// <summary>
    /// Hides the icon only when no entry of that type remains. After one copy expires, the icon
    /// stays while another copy of the same type is still active.
    /// </summary>
    public void DeleteStateEffectIcon(int effectTypeId)
    {
        bool find = false;
        Entity.UnitEntity.SkillEffectInfo[] list = statusInfo.effectList.ToArray();

        foreach (Entity.UnitEntity.SkillEffectInfo info in list)
        {
            // 同じ効果が残っているか
            if (info.effect_type_id == effectTypeId)
            {
                // フラグ立てる
                find = true;
                break;
            }
        }

        // 残っていなければアイコンを消す
        if (!find)
            _SateIconList.GetComponent<BattleStateIcon>().SetActive(effectTypeId, false);
    }
    //  状態異常IDを渡してバフ・デバフ（デメリット？）効果を削除する
    public void DeleteStateEffect(int effectTypeId)
    {
        // The loop runs over an array copy, because removing items from a List while enumerating
        // it directly throws. Every entry of the given type is removed.
        Entity.UnitEntity.SkillEffectInfo[] list = statusInfo.effectList.ToArray();

        foreach (Entity.UnitEntity.SkillEffectInfo info in list)
        {
            // 一致した効果
            if (effectTypeId == info.effect_type_id)
            {
                // 中身削除
                statusInfo.effectList.Remove(info);
                _SateIconList.GetComponent<BattleStateIcon>().SetActive(info.effect_type_id, false);
            }
        }
    }
    /// <summary>
    /// Used on death: all effects and every icon are dropped at once.
    /// </summary>
    public void DeleteStateEffectAll()
    {
        statusInfo.effectList.Clear();
        _SateIconList.GetComponent<BattleStateIcon>().AllUnActive();
    }
    /// <summary>
    /// Once per turn, applies each regeneration, poison and bleeding entry on its own, so two
    /// poison entries deal damage twice. This method doesn't remove anything; DeleteTurnStateEffect
    /// handles expiry.
    /// </summary>
    public void TurnStateEffect()
    {
        bool bleedingFlag = false;
        bool poisonDamageFlag = false;

        foreach (Entity.UnitEntity.SkillEffectInfo info in statusInfo.effectList)
        {
            if (info.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY)
            {
                // ターン毎回復
                int hp = (int)(statusInfo.MaxHp * (info.effect_param / 100f));
                // The heal is MaxHp times effect_param percent, truncated. For example, MaxHp 1234
                // at 5 gives 61. hpType 2 means no shake, log or accumulator.
                UpdateHp(statusInfo.monsterId, 2, hp, 2);
            }
            else if (info.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.POISON_DAMAGE)
            {
                // ターン毎ダメージ
                int poisonDamage = (int)(statusInfo.MaxHp * (info.state_param / 100f));
                // Poison uses state_param as its percent of MaxHp, while regeneration and bleeding
                // use effect_param. hpType 3 plays the hit shake and writes the battle log but
                // doesn't feed bloodDamage.
                UpdateHp(info.unitId, 2, -poisonDamage, 3);
                if (BattleView.BigBossBattle() && _bigBossFlag)
                    SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossHp(poisonDamage, 1);

                poisonDamageFlag = true;
            }
            else if (info.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.BLEEDING)
            {
                // ターン毎ダメージ
                int bloodDamage = (int)(statusInfo.MaxHp * (info.effect_param / 100f)) + (int)(info.bloodDamage * (info.state_param / 100f));
                // Bleeding adds a MaxHp share to a share of the stored bloodDamage. For example,
                // MaxHp 2000, effect_param 3, bloodDamage 500 and state_param 20 give 60 + 100 =
                // 160.
                UpdateHp(info.unitId, 2, -bloodDamage, 3);
                if (BattleView.BigBossBattle() && _bigBossFlag)
                    SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossHp(bloodDamage, 1);

                bleedingFlag = true;
            }
        }

        // A single sound plays per turn, however many damage-over-time entries ticked.
        if (poisonDamageFlag || bleedingFlag)
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2,
                "CS-SE-Battle", Manager.CriSoundManager.WeaponTypeSound(14));
    }
    /// <summary>
    /// Only entries with turn_flag "1" expire here. An entry is removed once BattleView's _turn
    /// reaches its effectEnd, and its icon goes only if no copy of that type remains.
    /// </summary>
    public void DeleteTurnStateEffect(bool isWave = false)
    {
        Entity.UnitEntity.SkillEffectInfo[] list = statusInfo.effectList.ToArray();
        
        foreach (Entity.UnitEntity.SkillEffectInfo info in list)
        {
            if (info.turn_flag == "1")
            {
                // When not crossing a wave, the entry is removed or left unchanged. The wave
                // branch below also re-bases entries that survive.
                if (!isWave)
                {
                    // 現在のターン数が状態異常の終了ターンと同じになったら削除
                    if (info.effectEnd <= SingletonMonoBehaviourFast<BattleView>.Instance._turn)
                    {
                        statusInfo.effectList.Remove(info);
                        DeleteStateEffectIcon(info.effect_type_id);
                    }
                }
                else
                {
                    // 波を跨いでる場合あ特殊
                    if (info.effectEnd <= SingletonMonoBehaviourFast<BattleView>.Instance._turn)
                    {
                        statusInfo.effectList.Remove(info);
                        DeleteStateEffectIcon(info.effect_type_id);
                    }
                    else
                    {
                        info.effectStart = 1;
                        // Surviving entries are rebased to start at turn 1 with the same turns
                        // left. For example, effectEnd 7 at _turn 5 becomes start 1 and end 3.
                        info.effectEnd = info.effectEnd - SingletonMonoBehaviourFast<BattleView>.Instance._turn + info.effectStart;
                    }
                }
            }
        }
    }
    // 死亡チェック
    public bool DeadAction()
    {
        // Fires only once per death, because DeadActionFinish disables the RawImage and later
        // calls then fail the enabled check. It returns true only when the death animation starts
        // now.
        bool ret = false;
        if (statusInfo.Hp == 0 && _MonsterImage.GetComponent<RawImage>().enabled)
        {
            // The colour tween plays the death fade. All status effects and icons are cleared at
            // the same time.
            _MonsterImage.GetComponent<uTweenColor>().ResetToBeginning();
            _MonsterImage.GetComponent<uTweenColor>().Play();
            ret = true;
            // 死亡と同時にステータス系削除
            DeleteStateEffectAll();

            // ターゲット中で死んだらフラグ削除
            if (statusInfo.monsterId == SingletonMonoBehaviourFast<BattleView>.Instance._userTargetMonsterId)
            {
                // If the player had targeted this monster, BattleView's stored target object and
                // id are cleared so a new target can be chosen.
                SingletonMonoBehaviourFast<BattleView>.Instance._userTargetObj = null;
                SingletonMonoBehaviourFast<BattleView>.Instance._userTargetMonsterId = string.Empty;
            }
        }
        return ret;
    }
    public void DeadActionFinish()
    {
        // Disabling the RawImage marks the death as finished and blocks DeadAction from running
        // again.
        _MonsterImage.GetComponent<RawImage>().enabled = false;
    }

    public void SPFXEnable(bool isActive)
    {
        _MonsterEffect.GetComponent<BattleEffects>().EffectEnable(isActive);
    }

    // アクション
    public void SetAction()
    {
        // ターンの判断
        bool turnStunFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.STUN);
        // Stun takes priority over freeze. Either one stores the effect id itself as actionType
        // and returns before any skill is chosen, leaving _setSkillTypeId and _setSkillId as they
        // were.
        if (turnStunFlag)
        {
            statusInfo.actionType = (int)ActiveSkillEffectType.SKILL_EFFECT.STUN;
            return; 
        }
        bool turnFreezeFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
        if (turnFreezeFlag)
        {
            statusInfo.actionType = (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE;
            return;
        }

        // 各スキルをパターンに通す
        string activeSkillA = "0";
        // "0" here means the slot isn't usable this turn. Only ids that pass the checks below
        // reach the gambit.
        string activeSkillB = "0";
        string spSkill = "0";

        // 発動可能なスキルを判定
        if (statusInfo.specialSkill != "0" && statusInfo.MaxSp == statusInfo.Sp)
        {
            // The special needs SP to be exactly full. UpdateSp's clamp to MaxSp is what makes
            // that equality reachable.
            spSkill = statusInfo.specialSkill;
        }
        // A slot is usable only if it holds a skill and its cooldown is 0. HitEffect adds
        // wait_turn after use, and SubCT lowers it again.
        if (statusInfo.activeSkillA != "0" && statusInfo.asWaitTurnA == 0)
        {
            activeSkillA = statusInfo.activeSkillA;
        }
        if (statusInfo.activeSkillB != "0" && statusInfo.asWaitTurnB == 0)
        {
            activeSkillB = statusInfo.activeSkillB;
        }

        // 沈黙効果なら使用不可にする
        if (GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE))
        {
            // Silence removes every skill option, so the gambit can only choose among non-skill
            // actions.
            activeSkillA = "0";
            activeSkillB = "0";
            spSkill = "0";
        }

        // 使用モーション
        Entity.UserBattleDto.GumbitInfo actionInfo = BattleGumbit.GetActionType(
            statusInfo.gambitId,
            Entity.ApiCommonDto.userBattleInfo.battle_gumbit_list,
            statusInfo.Hp,
            statusInfo.MaxHp,
            SingletonMonoBehaviourFast<BattleView>.Instance._turn,
            statusInfo.effectList,
            spSkill,
            activeSkillA,
            activeSkillB);
        
        // The gambit result sets both the action type and the target pattern id, which Action
        // passes to TargetSearch.
        statusInfo.actionType = actionInfo.actionType;
        statusInfo.actionTarget = actionInfo.target_pattern_id;
        // Reset before every choice, so a skill chosen earlier can't leak into this action.
        _setSkillTypeId = 0;
        _setSkillId = "0";
        // The available slots decide which arguments GetSkillType gets. Slot B always reads
        // activeSkillList[1], so a B skill needs at least two list entries.
        if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // アクティブスキルのパターンを判定して発動スキルを取り出す
            int skillTypeId = 0;
            
            // 2つのスキルがあるか判断
            if (activeSkillA != "0" && activeSkillB != "0")
            {
                // Both slots available: the gambit's skill pattern list chooses between them.
                skillTypeId = BattleGumbit.GetSkillType(actionInfo.skill_pattern_list, statusInfo.activeSkillList[0], statusInfo.activeSkillList[1]);
            }
            else if (activeSkillA != "0" && activeSkillB == "0")
            {
                skillTypeId = BattleGumbit.GetSkillType(actionInfo.skill_pattern_list, statusInfo.activeSkillList[0], null);
            }
            else if (activeSkillA == "0" && activeSkillB != "0")
            {
                skillTypeId = BattleGumbit.GetSkillType(actionInfo.skill_pattern_list, null, statusInfo.activeSkillList[1]);
            }

            // それぞれのアクションを判定
            if (skillTypeId == (int)ActiveSkillEffectType.SKILL_SLOT.ONE && activeSkillA != "0")
            {
                // 発動させるスキルを保持
                _setSkillTypeId = (int)ActiveSkillEffectType.SKILL_SLOT.ONE;
                // Slot A is kept only if it was actually available. The same check applies to slot
                // B.
                _setSkillId = statusInfo.activeSkillA;

            }
            else if (skillTypeId == (int)ActiveSkillEffectType.SKILL_SLOT.TWO && activeSkillB != "0")
            {
                // Any other result becomes a plain attack. That includes a pattern naming an
                // unavailable slot, and skillTypeId left at 0 when no slot was available.
                _setSkillTypeId = (int)ActiveSkillEffectType.SKILL_SLOT.TWO;
                _setSkillId = statusInfo.activeSkillB;
            }
            else
            {
                // 攻撃
                statusInfo.actionType = (int)BattleView.EXIT_TYPE.ATTACK;
            }
        }
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // The special uses the SP slot and the id confirmed above.
            _setSkillTypeId = (int)ActiveSkillEffectType.SKILL_SLOT.SP;
            _setSkillId = spSkill;
        }
    }

    // アクション開始
    public void ActionStart()
    {
        // Stun and freeze are read again at execution time, not taken from SetAction's stored
        // actionType.
        bool turnStunFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.STUN);
        bool turnFreezeFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);

        // With both states active, two text popups appear 0.5 seconds apart. AddTo(this) disposes
        // each timer if this object is destroyed first.
        if (turnStunFlag && turnFreezeFlag)
        {
            GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
            obj.transform.SetParent(_MonsterBattle.transform, false);
            obj.GetComponent<BattleStateText>().SetText((int)ActiveSkillEffectType.SKILL_EFFECT.STUN);
            obj.SetActive(true);

            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(x =>
            {
                obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                obj.transform.SetParent(_MonsterBattle.transform, false);
                obj.GetComponent<BattleStateText>().SetText((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
                obj.SetActive(true);
            }).AddTo(this);
        }
        else if (turnStunFlag)
        {
            GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
            obj.transform.SetParent(_MonsterBattle.transform, false);
            obj.GetComponent<BattleStateText>().SetText((int)ActiveSkillEffectType.SKILL_EFFECT.STUN);
            obj.SetActive(true);
        }
        else if (turnFreezeFlag)
        {
            GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
            obj.transform.SetParent(_MonsterBattle.transform, false);
            obj.GetComponent<BattleStateText>().SetText((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
            obj.SetActive(true);
        }

        // A stunned or frozen monster skips its action, and BattleView.ActionNext runs after one
        // second without calling Action.
        if (turnStunFlag || turnFreezeFlag)
        {
            Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(x =>
            {
                // スキップされた
                SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
            }).AddTo(this);
        }
        else
        {
            // アクションモード
            // デバフで攻撃不可の場合はスキップされる
            bool turnSilenceFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE);
            // Silence gained after SetAction still forces a plain attack here.
            if (turnSilenceFlag)
            {
                statusInfo.actionType = (int)BattleView.EXIT_TYPE.ATTACK;
            }

            // Attack and skill actions flash the sprite black, white, black and white at 0.1, 0.05
            // and 0.1 second steps, about 0.25 seconds in all, and then call Action.
            if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ATTACK || statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL ||
            statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
            {
                _MonsterImage.GetComponent<RawImage>().color = Color.black;
                Observable.Timer(TimeSpan.FromSeconds(0.1)).Subscribe(x =>
                {
                    _MonsterImage.GetComponent<RawImage>().color = Color.white;
                    Observable.Timer(TimeSpan.FromSeconds(0.05)).Subscribe(y =>
                    {
                        _MonsterImage.GetComponent<RawImage>().color = Color.black;
                        Observable.Timer(TimeSpan.FromSeconds(0.1)).Subscribe(z =>
                        {
                            _MonsterImage.GetComponent<RawImage>().color = Color.white;
                            Action();
                        }).AddTo(this);
                    }).AddTo(this);
                }).AddTo(this);
            }
            else
            {
                Debug.Log("全身いやらしい目で視姦してやった(* ́艸 *)んハァ♪");
                // Any other action type does nothing and passes the turn on after half a second.
                Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(x =>
                {
                    // スキップされた
                    SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
                }).AddTo(this);
            }
        }
    }
    // 攻撃処理
    public void Action()
    {
        // テキストの修正（こっちからアニメーション呼ぶ）
        if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ATTACK)
        {
            // 敵を一体ターゲットに選出
            List<GameObject> targetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.UNIT, statusInfo.actionTarget);

            Debug.Log("actionTarget : " + statusInfo.actionTarget);

            // Only the first search result is attacked. damageSplit is the negative damage divided
            // by attackCount, which must not be 0. For example, -500 over 3 gives -166.
            if (0 < targetList.Count)
            {
                BattleUnit.StatusInfo targetInfo = targetList[0].GetComponent<BattleUnit>().statusInfo;
                _attackInfo = new ActionInfo();
                _attackInfo = CalcDamage(targetInfo, statusInfo.actionType);
                _attackInfo.damageSplit = _attackInfo.damage / statusInfo.attackCount;
                _attackInfo.attackCount = statusInfo.attackCount;
                _attackInfo.unitType = (int)BattleView.TARGET_TYPE.MONSTER;
                // When the attack doesn't miss, FREEZE is removed from the target right away,
                // before HitEffect shows the hit.
                _attackInfo.targetObj = targetList[0];

                // 攻撃が当たったら凍結を解除する
                if (!_attackInfo.isMiss)
                    _attackInfo.targetObj.GetComponent<BattleUnit>().DeleteStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
            }
            else
            {
                // With no target, the turn passes after 0.2 seconds. HitEffect and ActionComplete
                // don't run, so the monster gains no SP.
                Debug.LogError("Target not found!!");
                // スキップされた
                Observable.Timer(TimeSpan.FromSeconds(0.2)).Subscribe(x =>
                {
                    SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
                }).AddTo(this);
                return;
            }
        }
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // Both plan lists are rebuilt for every skill action and filled by SetAttackTarget and
            // SetSupportTarget.
            _attackList = new List<ActionInfo>();
            _supportList = new List<ActionInfo>();

            // 敵を一体ターゲットに選出
            List<GameObject> targetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.UNIT, statusInfo.actionTarget);

            // 使用したアクティブスキルを抽出
            Entity.UnitEntity.ActiveSkillInfo[] list = statusInfo.activeSkillList.ToArray();
            // The skill is found again by _setSkillId, and the loop stops at the first match.
            foreach (Entity.UnitEntity.ActiveSkillInfo info in list)
            {
                if (info.active_skill_id == _setSkillId)
                {
                    // i is the index of the current effect in skill_effect_list. CalcDamage and
                    // CalcRecocery re-read that same entry by index, so i must advance for every
                    // effect, including those that produce no plan.
                    int i = 0;
                    // スキルのターゲット選出
                    foreach (Entity.UnitEntity.SkillEffectInfo effInfo in info.skill_effect_list)
                    {
                        // Effects aimed at enemies go to BattleUnit targets through
                        // SetAttackTarget. All other target types go to monsters through
                        // SetSupportTarget.
                        if (effInfo.target_type_id == (int)ActiveSkillEffectType.TARGET_TYPE.ENEMY)
                        {
                            // 一体指定
                            if (effInfo.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.SINGLE)
                            {
                                if (effInfo.target_id == (int)ActiveSkillEffectType.TARGET_ID.ADJACENT)
                                {
                                    // Adjacent uses only targetList[0], so the list must not be
                                    // empty.
                                    SetAttackTarget(info.attack_count, effInfo, targetList[0], i);
                                }
                                else if (effInfo.target_id == (int)ActiveSkillEffectType.TARGET_ID.ALL)
                                {
                                    // For ALL, each target gets its own CalcDamage or debuff roll.
                                    foreach (GameObject obj in targetList)
                                    {
                                        SetAttackTarget(info.attack_count, effInfo, obj, i);
                                    }
                                }
                                else
                                    Debug.LogError("target_id miss setting : " + effInfo.target_id);

                            }
                            // 属性範囲
                            else if (effInfo.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.ATTRIBUTE)
                            {
                                // 属性レンジ攻撃（何割増しか）
                                foreach (GameObject obj in targetList)
                                {
                                    // In attribute range, target_id holds an attribute id, and
                                    // only units with that attribute are hit.
                                    if (effInfo.target_id == obj.GetComponent<BattleUnit>().statusInfo.attributeId)
                                        SetAttackTarget(info.attack_count, effInfo, obj, i);
                                }
                            }
                        }
                        else
                        {
                            // The default ally list comes from TargetSearch with pattern 1. Effect
                            // ids from 2001 through DEBUF_CUT widen it to the whole group.
                            List<GameObject> groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, 1);
                            // バフの場合（強化解除含む）
                            if (2001 <= effInfo.effect_type_id && effInfo.effect_type_id <= (int)ActiveSkillEffectType.SKILL_EFFECT.DEBUF_CUT)
                            {
                                // 回復・強化は味方全体から取り直す
                                groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.TARGET_ID.GROUP_ALL);
                            }

                            if (effInfo.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.SINGLE)
                            {
                                // 自身「自分自身」
                                if (effInfo.target_id == (int)ActiveSkillEffectType.TARGET_ID.SELF)
                                {
                                    // A self-targeted effect always applies to this monster,
                                    // whatever the search returned.
                                    SetSupportTarget(info.attack_count, effInfo, this.gameObject, i);
                                }
                                else if (effInfo.target_id == (int)ActiveSkillEffectType.TARGET_ID.ADJACENT)
                                {
                                    // Adjacent support searches UP_GROUP and uses its first entry,
                                    // so that search must return at least one monster.
                                    groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.TARGET_ID.UP_GROUP);
                                    SetSupportTarget(info.attack_count, effInfo, groupList[0], i);
                                }
                                else if (effInfo.target_id == (int)ActiveSkillEffectType.TARGET_ID.ALL)
                                {
                                    foreach (GameObject obj in groupList)
                                    {
                                        SetSupportTarget(info.attack_count, effInfo, obj, i);
                                    }
                                }
                            }
                            else if (effInfo.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.ATTRIBUTE)
                            {
                                // 属性レンジ攻撃（何割増しか）
                                foreach (GameObject obj in groupList)
                                {
                                    // The attribute filter reads each ally's BattleMonster status,
                                    // so the group may contain only monsters.
                                    if (effInfo.target_id == obj.GetComponent<BattleMonster>().statusInfo.attributeId)
                                        SetSupportTarget(info.attack_count, effInfo, obj, i);
                                }
                            }
                        }
                        // Advances once per effect, keeping it aligned with skill_effect_list.
                        i++;
                    }
                    // Only the first skill whose id matches is processed.
                    break;
                }
            }
        }
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            _attackList = new List<ActionInfo>();
            _supportList = new List<ActionInfo>();

            // 敵を一体ターゲットに選出
            List<GameObject> targetList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.UNIT, statusInfo.actionTarget);

            // The special skill uses the same targeting rules as active skills. It reads
            // spSkillInfo's effect list and attack_count, with the same index alignment through i.
            int i = 0;
            // スキルのターゲット選出
            foreach (Entity.UnitEntity.SkillEffectInfo info in statusInfo.spSkillInfo.skill_effect_list)
            {
                // Enemy effects go to SetAttackTarget, and the rest to SetSupportTarget, exactly
                // as in the active-skill branch.
                if (info.target_type_id == (int)ActiveSkillEffectType.TARGET_TYPE.ENEMY)
                {
                    // 一体指定
                    if (info.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.SINGLE)
                    {
                        if (info.target_id == (int)ActiveSkillEffectType.TARGET_ID.ADJACENT)
                        {
                            SetAttackTarget(statusInfo.spSkillInfo.attack_count, info, targetList[0], i);
                        }
                        else if (info.target_id == (int)ActiveSkillEffectType.TARGET_ID.ALL)
                        {
                            foreach (GameObject obj in targetList)
                            {
                                SetAttackTarget(statusInfo.spSkillInfo.attack_count, info, obj, i);
                            }
                        }
                        else
                            Debug.LogError("target_id miss setting : " + info.target_id);

                    }
                    // 属性範囲
                    else if (info.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.ATTRIBUTE)
                    {
                        // 属性レンジ攻撃（何割増しか）
                        foreach (GameObject obj in targetList)
                        {
                            if (info.target_id == obj.GetComponent<BattleUnit>().statusInfo.attributeId)
                                SetAttackTarget(statusInfo.spSkillInfo.attack_count, info, obj, i);
                        }
                    }
                }
                else
                {
                    // Ally selection matches the active-skill branch, including the widened search
                    // for effect ids 2001 through DEBUF_CUT.
                    List<GameObject> groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, 1);
                    // バフの場合（強化解除含む）
                    if (2001 <= info.effect_type_id && info.effect_type_id <= (int)ActiveSkillEffectType.SKILL_EFFECT.DEBUF_CUT)
                    {
                        // 回復・強化は味方全体から取り直す
                        groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.TARGET_ID.GROUP_ALL);
                    }

                    if (info.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.SINGLE)
                    {
                        // 自身「自分自身」
                        if (info.target_id == (int)ActiveSkillEffectType.TARGET_ID.SELF)
                        {
                            SetSupportTarget(statusInfo.spSkillInfo.attack_count, info, this.gameObject, i);
                        }
                        else if (info.target_id == (int)ActiveSkillEffectType.TARGET_ID.ADJACENT)
                        {
                            groupList = SingletonMonoBehaviourFast<BattleView>.Instance.TargetSearch((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.TARGET_ID.UP_GROUP);
                            SetSupportTarget(statusInfo.spSkillInfo.attack_count, info, groupList[0], i);
                        }
                        else if (info.target_id == (int)ActiveSkillEffectType.TARGET_ID.ALL)
                        {
                            foreach (GameObject obj in groupList)
                            {
                                SetSupportTarget(statusInfo.spSkillInfo.attack_count, info, obj, i);
                            }
                        }
                    }
                    else if (info.target_range_type_id == (int)ActiveSkillEffectType.TARGET_RANGE_TYPE.ATTRIBUTE)
                    {
                        // 属性レンジ攻撃（何割増しか）
                        foreach (GameObject obj in groupList)
                        {
                            if (info.target_id == obj.GetComponent<BattleMonster>().statusInfo.attributeId)
                                SetSupportTarget(statusInfo.spSkillInfo.attack_count, info, obj, i);
                        }
                    }
                }
                i++;
            }
        }

        // アクションの結果を返す
        Observable.Timer(TimeSpan.FromSeconds(0.05)).Subscribe(x =>
        {
            // Every plan path ends by scheduling HitEffect 0.05 seconds later. The only exception
            // is the no-target attack case, which returned early.
            HitEffect();
        }).AddTo(this);
    }

    // アクション時のイベント(Animation)
    void ActionMove(TrackEntry trackEntry, Spine.Event e)
    {
    }

    // アクションの終了(Animation)
    void ActionMoveComplete(TrackEntry trackEntry)
    {
    }

    // アクション終了の同期
    void HitEffect()
    {
        // Sets the delay before ActionComplete: 0.5 seconds by default and 2.6 for a special.
        double waitTime = 0.5;

        // 攻撃
        if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ATTACK)
        {
            // The weapon sound plays whether or not the attack hit.
            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2,
                "CS-SE-Battle", Manager.CriSoundManager.WeaponTypeSound(statusInfo.weaponTypeId));

            // A hit shakes the enemy side, turns on the target's hit effect and tints its skeleton
            // light red (150/255 on green and blue). ActionComplete later resets the tint for
            // units still alive.
            if (!_attackInfo.isMiss)
            {
                // 揺れる
                SingletonMonoBehaviourFast<BattleShake>.Instance.Play((int)BattleShake.SIDE_TYPE.ENEMY, 0.2f, true);

                // ヒットエフェクトON
                _attackInfo.targetObj.GetComponent<BattleUnit>().SPFXEnable(true);

                // モンスター個体ダメージ
                _attackInfo.targetObj.GetComponent<BattleUnit>().UnitImage().GetComponent<SkeletonGraphic>().color = new Color(1f, 0.5882353f, 0.5882353f, 1f);
                // The full negative damage is applied once, with attackCount passed as the number
                // of popups and hits to log.
                _attackInfo.targetObj.GetComponent<BattleUnit>().UpdateHp(_attackInfo.damage, (int)BattleView.EXIT_TYPE.ATTACK, _attackInfo.attackCount, _attackInfo.isCritical, statusInfo.attributeId, _attackInfo.attributeRate);
                // チェイン
                SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge(10);
                // Each landed hit also charges the command gear by 10 and gives the target 100 SP.
                _attackInfo.targetObj.GetComponent<BattleUnit>().UpdateSp(100);
            }
            else
            {
                // 回避
                GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                obj.transform.SetParent(_attackInfo.targetObj.transform, false);
                obj.GetComponent<BattleStateText>().SetText(999);
                obj.SetActive(true);
            }
        }
        // 多段攻撃とスキル発動
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL || statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // エフェクトを配置
            if (_attackList.Count == 1)
            {
                // With one attack target, the effect goes to that unit's effect point. A special
                // moves it to the field centre instead and then adjusts its local position.
                _spfxEffect.transform.position = _attackList[0].targetObj.GetComponent<BattleUnit>().UnitEffect().transform.position;
                if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
                {
                    _spfxEffect.transform.position = SingletonMonoBehaviourFast<BattleView>.Instance.UnitEffectCenter().transform.position;
                    _spfxEffect.transform.localPosition = new Vector3(_spfxEffect.transform.localPosition.x / 2, _spfxEffect.transform.localPosition.y, _spfxEffect.transform.localPosition.x);
                }
            }
            else if (1 < _attackList.Count)
            {
                // Several attack targets centre the effect. Support targets decide the position
                // only when no attack entries exist.
                _spfxEffect.transform.position = SingletonMonoBehaviourFast<BattleView>.Instance.UnitEffectCenter().transform.position;
                if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
                {
                    _spfxEffect.transform.localPosition = new Vector3(_spfxEffect.transform.localPosition.x / 2, _spfxEffect.transform.localPosition.y, _spfxEffect.transform.localPosition.x);
                }
            }
            else if (_supportList.Count == 1)
            {
                _spfxEffect.transform.position = _supportList[0].targetObj.GetComponent<BattleMonster>().MonsterEffect().transform.position;
            }
            else if (1 < _supportList.Count)
            {
                _spfxEffect.transform.position = SingletonMonoBehaviourFast<BattleView>.Instance.MonsterEffectCenter().transform.position;
            }

            // Delays the damage of a special by 2 seconds so it lines up with the special effect.
            // Active skills apply at once.
            double cueDelay = 0;

            // 大アクション
            if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
            {
                // アクティブスキルのCTを変更
                Entity.UnitEntity.ActiveSkillInfo[] list = statusInfo.activeSkillList.ToArray();

                // The cooldown of whichever slot holds the used skill grows by its wait_turn, and
                // that slot's effect trigger fires. For example, 0 plus wait_turn 3 gives 3.
                foreach (Entity.UnitEntity.ActiveSkillInfo info in list)
                {
                    if (info.active_skill_id == _setSkillId)
                    {
                        if (info.active_skill_id == statusInfo.activeSkillA)
                        {
                            statusInfo.asWaitTurnA += info.wait_turn;
                            _spfxEffect.GetComponent<SPFXInstance>().KickTrigger((uint)ActiveSkillEffectType.EFFECT_KICK_ID.ACTIVE_SKILL_A);
                        }
                        else if (info.active_skill_id == statusInfo.activeSkillB)
                        {
                            statusInfo.asWaitTurnB += info.wait_turn;
                            _spfxEffect.GetComponent<SPFXInstance>().KickTrigger((uint)ActiveSkillEffectType.EFFECT_KICK_ID.ACTIVE_SKILL_B);
                        }
                    }
                }
            }
            else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
            {
                // スペシャル時に効果音追加（モンスターに限った話ではない）
                SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2, "CS-SE-Battle", 231);
                
                // A special delays its damage by 2 seconds and holds ActionComplete until 2.6
                // seconds. It fires the special trigger and turns on BattleView's
                // attribute-coloured special effect.
                cueDelay = 2f;
                waitTime = 2.6;

                _spfxEffect.GetComponent<SPFXInstance>().KickTrigger((uint)ActiveSkillEffectType.EFFECT_KICK_ID.SP_SKILL);
                SingletonMonoBehaviourFast<BattleView>.Instance.OnSpSkillEffect(statusInfo.attributeId, true);

                // Spending the special empties SP. SetAction only chose it at full SP, so Sp
                // returns to exactly 0.
                UpdateSp(-statusInfo.MaxSp);
            }

            // 攻撃と同時に効果音をならす
            if (_attackList != null)
                SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(2,
                    "CS-SE-Battle", Manager.CriSoundManager.WeaponTypeSound(statusInfo.weaponTypeId));

            // ダメージ・デバフの反映
            foreach (ActionInfo info in _attackList)
            {
                // Effect ids from 1001 through FARAWAY_DAMAGE are treated as hits. Drain entries
                // arrive here too, because SetAttackTarget stored them as DAMAGE.
                if (1001 <= info.effectTypeId && info.effectTypeId <= (int)ActiveSkillEffectType.SKILL_EFFECT.FARAWAY_DAMAGE)
                {
                    if (!info.isMiss)
                    {
                        // Each entry gets its own timer. The foreach variable is a fresh variable
                        // on each pass, so every lambda applies its own target and damage.
                        Observable.Timer(TimeSpan.FromSeconds(cueDelay)).Subscribe(x =>
                        {
                            // 揺れる
                            if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
                            {
                                SingletonMonoBehaviourFast<BattleShake>.Instance.Play((int)BattleShake.SIDE_TYPE.ENEMY_ACTIVE_SKILL, 0.2f, true);
                            }
                            else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
                            {
                                SingletonMonoBehaviourFast<BattleShake>.Instance.Play((int)BattleShake.SIDE_TYPE.ENEMY_SP_SKIL, 0.2f, true);
                            }

                            info.targetObj.GetComponent<BattleUnit>().SPFXEnable(true);

                            // モンスター個体ダメージ
                            info.targetObj.GetComponent<BattleUnit>().UnitImage().GetComponent<SkeletonGraphic>().color = new Color(1f, 0.5882353f, 0.5882353f, 1f);
                            // Like the plain attack, the full damage is applied with attackCount
                            // as the popup count, followed by the gear charge and 100 SP for the
                            // target.
                            info.targetObj.GetComponent<BattleUnit>().UpdateHp(info.damage, (int)BattleView.EXIT_TYPE.ATTACK, info.attackCount, info.isCritical, statusInfo.attributeId, info.attributeRate);
                            // チェインする
                            SingletonMonoBehaviourFast<BattleCommondView>.Instance.UpdateGearCharge(10);
                            info.targetObj.GetComponent<BattleUnit>().UpdateSp(100);
                        }).AddTo(this);
                    }
                    else
                    {
                        // 回避
                        GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                        obj.transform.SetParent(info.targetObj.transform, false);
                        obj.GetComponent<BattleStateText>().SetText(999);
                        obj.SetActive(true);
                    }
                }
                // デバフ
                else if (4001 <= info.effectTypeId && info.effectTypeId <= (int)ActiveSkillEffectType.SKILL_EFFECT.REFLECT_DAMAGE)
                {
                    // A landed debuff shows its effect id as text. Lasting states were already
                    // added to the target's effect list by SetAttackTarget, and the turn-based
                    // ones also play a hit sound.
                    if (!info.isMiss)
                    {
                        GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                        obj.transform.SetParent(info.targetObj.transform, false);
                        obj.GetComponent<BattleStateText>().SetText(info.effectTypeId);
                        obj.SetActive(true);

                        // ターゲット取得即時（CT増加・SP増加）
                        if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_CT)
                        {
                            // ADD_CT raises both of the target's skill cooldowns by the stored
                            // amount and refreshes both numbers on its unit panel.
                            info.targetObj.GetComponent<BattleUnit>().statusInfo.asWaitTurnA += info.damage;
                            info.targetObj.GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().SetWaitActiveSkill1(info.targetObj.GetComponent<BattleUnit>().statusInfo.asWaitTurnA);
                            info.targetObj.GetComponent<BattleUnit>().statusInfo.asWaitTurnB += info.damage;
                            info.targetObj.GetComponent<BattleUnit>().UnitPanel().GetComponent<BattleUnitPanel>().SetWaitActiveSkill2(info.targetObj.GetComponent<BattleUnit>().statusInfo.asWaitTurnB);
                        }
                        else if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_SP)
                        {
                            // ADD_SP passes an amount worked out from this monster's MaxSp in
                            // SetAttackTarget.
                            info.targetObj.GetComponent<BattleUnit>().UpdateSp(info.damage);
                        }

                        // ターン継続の状態異常は効果音を鳴らす
                        if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.POISON_DAMAGE ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.BLEEDING ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.STUN ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.ACCURACY_DOWN ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE ||
                            info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.REFLECT_DAMAGE)
                            SingletonMonoBehaviourFast<Manager.CriSoundManager>.Instance.PlayCue(4,
                                "CS-SE-UnitBattle" + info.targetObj.GetComponent<BattleUnit>().statusInfo.unitId, 15);
                    }
                    else
                    {
                        // 回避
                        GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                        obj.transform.SetParent(info.targetObj.transform, false);
                        obj.GetComponent<BattleStateText>().SetText(999);
                        obj.SetActive(true);
                    }
                }
            }
            // バフ
            foreach (ActionInfo info in _supportList)
            {
                // Heals use damageSplit with the RECOCERY hp type. A big boss also updates
                // BattleView's gauge. Otherwise the healed monster's status panel is shown until
                // ActionComplete hides it.
                if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_DAMAGE ||
                    info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_HP)
                {
                    info.targetObj.GetComponent<BattleMonster>().UpdateHp(statusInfo.monsterId, statusInfo.actionType, info.damageSplit, (int)BattleView.UPDATE_HP_TYPE.RECOCERY);
                    if (BattleView.BigBossBattle() && _bigBossFlag)
                    {
                        SingletonMonoBehaviourFast<BattleView>.Instance.UpdateBossHp(info.damageSplit, (int)BattleView.UPDATE_HP_TYPE.RECOCERY);
                    }
                    else
                    {
                        info.targetObj.GetComponent<BattleMonster>().MonsterStatus().SetActive(true);
                    }
                }
                else if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY)
                {
                    // Regeneration and debuff removal already took effect in SetSupportTarget, so
                    // there is nothing left to apply here.
                    continue;
                }
                else if (info.effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.DEBUF_CUT)
                {
                    continue;

                }
                else if (3001 <= info.effectTypeId && info.effectTypeId <= (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_EFFECT_RATE)
                {
                    // Buffs show their id as text. Only 3012 and 3013 need immediate work:
                    // lowering cooldowns and adding SP. Other buffs are already in the effect
                    // list.
                    GameObject obj = Instantiate(Resources.Load("Prefab/Battle/BattleState")) as GameObject;
                    obj.transform.SetParent(info.targetObj.transform, false);
                    obj.GetComponent<BattleStateText>().SetText(info.effectTypeId);
                    obj.SetActive(true);

                    // 状態の付与・ペットCT変更・SPゲージ変更
                    if (info.effectTypeId == 3012)
                    {
                        // SubCT and UpdateSp act on the target monster, using the amount stored by
                        // SetSupportTarget.
                        info.targetObj.GetComponent<BattleMonster>().SubCT(info.damage);
                    }
                    else if (info.effectTypeId == 3013)
                    {
                        info.targetObj.GetComponent<BattleMonster>().UpdateSp(info.damage);
                    }
                }
            }
        }

        // ActionComplete runs after the wait chosen above, so SP gain and death checks come after
        // the delayed damage of a special.
        Observable.Timer(TimeSpan.FromSeconds(waitTime)).Subscribe(x =>
        {
            ActionComplete();
        }).AddTo(this);
    }

    // 受動効果
    void HitEffect(TrackEntry trackEntry, Spine.Event e)
    {
    }

    // アクション終了
    void ActionComplete()
    {
        // Finishes the action: grants SP, plays deaths, clears the plan state, restores visuals
        // and finally passes control to BattleView.
        Debug.Log("ActionComplete");

        // SP回復
        if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ATTACK)
        {
            // 攻撃はクリティカル時に追加で150
            if (_attackInfo != null)
            {
                // A plain attack gives 150 SP on a critical and 100 otherwise. An active skill
                // gives 150, and a special gives nothing.
                if (_attackInfo.isCritical)
                    UpdateSp(150);
                else
                    UpdateSp(100);
            }
        }
        // 単体スキルはそこそこの量を回復
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            UpdateSp(150);
        }
        // 全体スキルは発動した時点での処理をクリア
        else if (statusInfo.actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // スキルの反動を考えて回復させない
        }

        // アニメーション演出などのずらしと終了処理のずらし
        double waitTime = 0.3;
        // For a plain attack, the target's death is checked here. A kill adds one second before
        // the next action.
        if (_attackInfo != null)
        {
            _attackInfo.targetObj.GetComponent<BattleUnit>().DeadAction();
            // 個体撃破のタイムラグ
            if (_attackInfo.targetObj.GetComponent<BattleUnit>().statusInfo.Hp == 0)
                waitTime += 1f;
        }
        if (_attackList != null)
        {
            // Each dead skill target i plays its death 0.15*i seconds in, while the added lag sums
            // 0.1*i. For example, deaths at indices 0, 2 and 3 start at 0, 0.3 and 0.45, and the
            // wait becomes 0.3 + 0.5 + 1 = 1.8. A single death at index 0 adds nothing.
            int i = 0;
            double createTimeLag = 0;
            foreach (ActionInfo info in _attackList)
            {
                if (info.targetObj.GetComponent<BattleUnit>().statusInfo.Hp == 0)
                {
                    createTimeLag += 0.1 * i;
                    Observable.Timer(TimeSpan.FromSeconds(0.15 * i)).Subscribe(x =>
                    {
                        info.targetObj.GetComponent<BattleUnit>().DeadAction();
                    }).AddTo(this);
                }
                i++;
            }
            if (0 < createTimeLag)
                waitTime += createTimeLag + 1f;
        }

        // Clearing the plans here lets the next action's code tell which kind of action ran, since
        // a null _attackInfo skips the attack-only steps.
        _attackInfo = null;
        _attackList = null;
        _supportList = null;

        // ヒットエフェクト
        foreach (GameObject obj in SingletonMonoBehaviourFast<BattleView>.Instance.UnitGroupList())
        {
            // The red tint is removed only from units still alive, and every unit's hit effect is
            // turned off.
            if (0 < obj.GetComponent<BattleUnit>().statusInfo.Hp)
                obj.GetComponent<BattleUnit>().UnitImage().GetComponent<SkeletonGraphic>().color = Color.white;

            obj.GetComponent<BattleUnit>().SPFXEnable(false);
        }

        foreach (GameObject obj in SingletonMonoBehaviourFast<BattleView>.Instance.MonsterGroupList())
        {
            // Status panels shown by heals are hidden on every monster.
            obj.GetComponent<BattleMonster>().MonsterStatus().SetActive(false);
        }

        // BattleView moves to the next actor once the death and animation wait has passed.
        Observable.Timer(TimeSpan.FromSeconds(waitTime)).Subscribe(x =>
        {
            SingletonMonoBehaviourFast<BattleView>.Instance.ActionNext();
        }).AddTo(this);
    }

    // 受動効果
    void ActionComplete(TrackEntry trackEntry)
    {
    }

    // 攻撃ターゲットの設定
    void SetAttackTarget(int attack_count, Entity.UnitEntity.SkillEffectInfo effectInfo, GameObject attackTarget, int effectCount)
    {
        // Damage and debuffs always target a BattleUnit, read through its statusInfo.
        BattleUnit.StatusInfo targetInfo = attackTarget.GetComponent<BattleUnit>().statusInfo;

        // 攻撃系
        if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.DAMAGE || effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.INSTANT_KILL
            || effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.FARAWAY_DAMAGE)
        {
            // effectCount points CalcDamage at this effect's entry in the skill's effect list.
            // FREEZE is removed from the target at planning time whether or not this roll missed.
            ActionInfo info = CalcDamage(targetInfo, statusInfo.actionType, effectCount);
            info.damageSplit = info.damage / attack_count;
            info.effectTypeId = effectInfo.effect_type_id;

            info.unitType = (int)BattleView.TARGET_TYPE.UNIT;
            info.targetObj = attackTarget;
            info.attackCount = attack_count;
            _attackList.Add(info);

            attackTarget.GetComponent<BattleUnit>().DeleteStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
        }
        // 攻撃とセットで回復
        else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.DRAIN_DAMAGE)
        {
            // A drain is stored as a normal DAMAGE entry so HitEffect treats it as a hit. It also
            // adds a self-heal plan scaled from the damage.
            ActionInfo info = CalcDamage(targetInfo, statusInfo.actionType, effectCount);
            info.damageSplit = info.damage / attack_count;
            info.effectTypeId = (int)ActiveSkillEffectType.SKILL_EFFECT.DAMAGE;
            info.unitType = (int)BattleView.TARGET_TYPE.UNIT;
            info.targetObj = attackTarget;
            info.attackCount = attack_count;
            _attackList.Add(info);

            // The heal is info.damage times state_param percent, applied to this monster in one
            // piece with RECOCERY_BY_DAMAGE handling in HitEffect.
            ActionInfo supportInfo = new ActionInfo();
            supportInfo.attackCount = 1;
            supportInfo.effectTypeId = (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_DAMAGE;
            supportInfo.unitType = (int)BattleView.TARGET_TYPE.MONSTER;
            supportInfo.targetObj = this.gameObject;
            supportInfo.damage = (int)(info.damage * (effectInfo.state_param / 100f));
            supportInfo.damageSplit = supportInfo.damage;
            _supportList.Add(supportInfo);

            // ダメージを受けたら凍結を解除
            attackTarget.GetComponent<BattleUnit>().DeleteStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE);
        }
        // デバフ
        else if (4001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= (int)ActiveSkillEffectType.SKILL_EFFECT.REFLECT_DAMAGE)
        {
            // デバフの確率で抽選
            bool effectValue = BadStateEffect(targetInfo, effectInfo.effect_type_id, effectInfo.state_rate);
            // Debuffs in 4001 through REFLECT_DAMAGE each roll separately per target through
            // BadStateEffect, using the effect's state_rate as the base chance.
            if (effectValue)
            {
                ActionInfo stateInfo = new ActionInfo();
                stateInfo.effectTypeId = effectInfo.effect_type_id;
                stateInfo.unitType = (int)BattleView.TARGET_TYPE.UNIT;
                stateInfo.targetObj = attackTarget;
                stateInfo.attackCount = 1;

                // 即時効果の参照用
                if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_CT)
                {
                    stateInfo.damage = effectInfo.state_param;
                }
                else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_SP)
                {
                    // ADD_SP gives the target a share of this monster's MaxSp. For example, MaxSp
                    // 300 at 20 gives 60. ADD_CT instead stores state_param turns as-is.
                    stateInfo.damage = (int)(statusInfo.MaxSp * (effectInfo.state_param / 100f));
                }
                _attackList.Add(stateInfo);
                // Turn-based debuffs are stamped with the applying monster's id and a window from
                // _turn to _turn + state_turn. The skill's own SkillEffectInfo object is added,
                // not a copy, so targets hit by the same effect share one entry.
                if (effectInfo.turn_flag == "1")
                {
                    effectInfo.unitId = statusInfo.monsterId;
                    effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
                    effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;

                    attackTarget.GetComponent<BattleUnit>().AddEffectList(effectInfo);
                }
            }
            else
            {
                // 状態異常回避
                ActionInfo stateInfo = new ActionInfo();
                stateInfo.effectTypeId = effectInfo.effect_type_id;
                stateInfo.unitType = (int)BattleView.TARGET_TYPE.UNIT;
                stateInfo.targetObj = attackTarget;
                stateInfo.attackCount = 1;
                stateInfo.isMiss = true;
                _attackList.Add(stateInfo);
            }
        }
    }
    // 回復・強化ターゲットの設定
    void SetSupportTarget(int attack_count, Entity.UnitEntity.SkillEffectInfo effectInfo, GameObject supportTarget, int effectCount)
    {
        // Support always targets a BattleMonster, and its status feeds CalcRecocery and debuff
        // removal.
        BattleMonster.StatusInfo unitStatus = supportTarget.GetComponent<BattleMonster>().statusInfo;
        ActionInfo supportInfo = new ActionInfo();

        // 回復・強化の場合は多段にしない
        attack_count = 1;
        // Heals and buffs are never split over several hits, so damageSplit always equals damage.
        supportInfo.attackCount = attack_count;
        supportInfo.effectTypeId = effectInfo.effect_type_id;
        supportInfo.unitType = (int)BattleView.TARGET_TYPE.MONSTER;
        supportInfo.targetObj = supportTarget;
        
        if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_DAMAGE || effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_HP)
        {
            // Recovery amounts come from CalcRecocery, which re-reads the effect by index.
            supportInfo.damage = CalcRecocery(unitStatus, statusInfo.actionType, effectCount);
            supportInfo.damageSplit = supportInfo.damage / attack_count;
            _supportList.Add(supportInfo);
        }
        // それ以外は状態系
        // ターン毎回復は効果リストに登録
        else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY)
        {
            // Regeneration goes into the target's effect list with a turn window. TurnStateEffect
            // then heals each turn, and HitEffect skips the entry.
            _supportList.Add(supportInfo);
            effectInfo.unitId = statusInfo.monsterId;
            effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
            effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;

            supportTarget.GetComponent<BattleMonster>().AddEffectList(effectInfo);
        }
        // 全ての状態異常の解除
        else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.DEBUF_CUT)
        {
            // Debuff removal runs at planning time and deletes every entry from 4001 through
            // REFLECT_DAMAGE, including all copies of each type.
            Entity.UnitEntity.SkillEffectInfo[] list = unitStatus.effectList.ToArray();

            foreach (Entity.UnitEntity.SkillEffectInfo info in list)
            {
                // デバフ効果の削除
                if (4001 <= info.effect_type_id && info.effect_type_id <= (int)ActiveSkillEffectType.SKILL_EFFECT.REFLECT_DAMAGE)
                {
                    supportTarget.GetComponent<BattleMonster>().DeleteStateEffect(info.effect_type_id);
                }
            }
            _supportList.Add(supportInfo);
        }
        else if (3001 <= effectInfo.effect_type_id && effectInfo.effect_type_id <= (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_EFFECT_RATE)
        {
            // 即時効果の参照用
            if (effectInfo.effect_type_id == 3012)
            {
                // 3012 stores the turns SubCT will remove, and 3013 stores SP from this monster's
                // MaxSp. Every other buff is added straight to the target's list.
                supportInfo.damage = effectInfo.state_param;
            }
            else if (effectInfo.effect_type_id == 3013)
            {
                supportInfo.damage = (int)(statusInfo.MaxSp * (effectInfo.state_param / 100f));
            }
            // 状態異常の付与
            else
            {
                // The buff is added before its turn window is stamped below. Because the list
                // holds the same object, the stamped values still show up there.
                supportTarget.GetComponent<BattleMonster>().AddEffectList(effectInfo);
            }
            _supportList.Add(supportInfo);
            // The window is stamped for every buff, including 3012 and 3013, which are never added
            // to any list.
            effectInfo.unitId = statusInfo.monsterId;
            effectInfo.effectStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
            effectInfo.effectEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + effectInfo.state_turn;
        }
    }

    // 攻撃ダメージの計算
    ActionInfo CalcDamage(BattleUnit.StatusInfo unitStatus, int actionType, int effectListCount = 0)
    {
        // Checks run in a fixed order: accuracy-down miss, then dodge, then the damage formula. A
        // miss returns damage 0 and attribute rate 1 at once.
        ActionInfo retInfo = new ActionInfo();

        // 命中ダウンを受けてるかどうか
        bool turnThunderFlag = GetStateEffect((int)ActiveSkillEffectType.SKILL_EFFECT.ACCURACY_DOWN);
        if (turnThunderFlag)
        {
            // Random.Range with ints returns 0..99, so accuracy-down misses on half of all rolls.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < 50)
            {
                retInfo.damage = 0;
                retInfo.isCritical = false;
                retInfo.attributeRate = 1;
                retInfo.isMiss = true;
                return retInfo;
            }
        }

        // 自動スキルのリストアップ
        int automaticDodge = 0;
        // Dodge comes from the target's auto skills and active effects. A total of 15 dodges when
        // the roll is under 15, which is 15 percent.
        automaticDodge += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_DODGE,
            unitStatus.unitId,
            unitStatus.attributeId);

        // スキルを検知して回避をプラスさせる（0和算 優先）
        automaticDodge += BattleDamage.ActiveSkillRate(
            unitStatus.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_DODGE);

        if (0 < automaticDodge)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand < automaticDodge)
            {
                retInfo.damage = 0;
                retInfo.isCritical = false;
                retInfo.attributeRate = 1;
                retInfo.isMiss = true;
                return retInfo;
            }
        }

        // 自動スキルのリストアップ
        int automaticAttack = 0;
        // The attack modifier adds this monster's auto-skill bonus, subtracts debuffs from the
        // unit side and adds its own active effects. It is floored at -50.
        automaticAttack += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.MONSTER,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTACK,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // 減算処理検知（「攻撃デバフ」）
        automaticAttack -= BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ATTACK,
            statusInfo.monsterId,
            statusInfo.attributeId);
        // スキル検知（「攻撃デバフ」）
        automaticAttack += BattleDamage.ActiveSkillRate(
            statusInfo.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTACK,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ATTACK);
        // -50より下はしない
        if (automaticAttack < -50)
            automaticAttack = -50;

        // 自動スキル防御系
        int automaticDefence = 0;
        // The defense modifier works the same way from the target's side, with a -50 floor applied
        // after the gear bonus.
        automaticDefence += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_DEFFENCE,
            unitStatus.unitId,
            unitStatus.attributeId);

        // 減算処理検知（「防御デバフ」）
        automaticDefence -= BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.MONSTER,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_DEFFENCE,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // スキル検知（「防御デバフ」）
        automaticDefence += BattleDamage.ActiveSkillRate(
            unitStatus.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_DEFFENCE,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_DEFFENCE);

        // While the gear is active, burst levels 1, 2 and 3 add 5, 10 and 20 percent to the
        // target's defense.
        if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearActive)
        {
            if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 1)
                automaticDefence += 5;
            if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 2)
                automaticDefence += 10;
            if (SingletonMonoBehaviourFast<BattleCommondView>.Instance._gearBurst == 3)
                automaticDefence += 20;
        }

        // -50より下はしない
        if (automaticDefence < -50)
            automaticDefence = -50;

        // ラッシュ補正
        int superAttack = 0;
        // スペシャルの場合はワザマエ補正
        if (actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // ワザマエの和算
            superAttack += BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.MONSTER,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ACTIV_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            superAttack -= BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.UNIT,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ACTIV_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            superAttack += BattleDamage.ActiveSkillRate(
                statusInfo.effectList,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ACTIV_SKILL_DAMAGE,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ACTIV_SKILL_DAMAGE);
        }
        // 単体の場合はラッシュ補正
        int singlAttack = 0;
        if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // ラッシュの和算
            singlAttack += BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.MONSTER,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_SP_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            singlAttack -= BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.UNIT,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_SP_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            singlAttack += BattleDamage.ActiveSkillRate(
                statusInfo.effectList,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_SP_SKILL_DAMAGE,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_SP_SKILL_DAMAGE);
        }

        // Attack is scaled by the modifier and truncated. For example, Atk 800 with +25 gives
        // 1000. The result is floored at 0.
        int addAtk = (int)(statusInfo.Atk + statusInfo.Atk * (automaticAttack / 100f));
        if (addAtk < 0)
            addAtk = 0;
        // Defense is scaled the same way. For example, Def 50 with -20 gives 40. A negative result
        // becomes 1.
        float addDef = unitStatus.Def + unitStatus.Def * (automaticDefence / 100f);
        if (addDef < 0)
            addDef = 1;

        // Crit chance starts from CriRate and takes auto-skill and active-effect modifiers.
        int addCritical = statusInfo.CriRate;
        // 自動スキル追加（和算）
        addCritical += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.MONSTER,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_CRITICAL_PROB,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // 回避検知
        addCritical -= BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_CRITICAL_PROB,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // スキル検知（「会心率デバフ」）
        addCritical += BattleDamage.ActiveSkillRate(
            statusInfo.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_CRITICAL_PROB,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_CRITICAL_PROB);

        int criticalRate = 0;

        bool isCritical = false;
        if (0 < addCritical)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            // A critical adds 50 percent to the damage in the formulas below.
            if (rand <= addCritical)
            {
                isCritical = true;
                criticalRate = 50;
            }
        }

        // attributeRate keeps the plain matchup rate and is returned for display. addAttribute
        // adds modifiers and is used as the damage multiplier.
        int addAttribute = BattleDamage.AttributeRate(statusInfo.attributeId, unitStatus.attributeId, 2);
        int attributeRate = addAttribute;
        addAttribute += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.MONSTER,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTRIBUTE_RATE,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // 減算処理
        addAttribute -= BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DEFFENCE_DOWN,
            statusInfo.monsterId,
            statusInfo.attributeId);

        // スキルを検知して特攻をプラスさせる（0和算 優先）
        addAttribute += BattleDamage.ActiveSkillRate(
            statusInfo.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTRIBUTE_RATE,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DEFFENCE_DOWN);

        // Target resistance to damage comes from its auto skills and effects. Each FREEZE entry on
        // the target lowers it by 50.
        int addSuperEffect = 0;
        // スキルを検知して耐性率を振る（0和算 優先）
        addSuperEffect += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.UNIT,
            (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_EFFECT_RATE,
            unitStatus.unitId,
            unitStatus.attributeId);

        // スキルを検知して耐性率を振る（0和算 優先）
        addSuperEffect += BattleDamage.ActiveSkillRate(
            unitStatus.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_EFFECT_RATE);

        // Every freeze entry counts, so two copies lower resistance by 100.
        foreach (var effect in unitStatus.effectList)
        {
            // 凍結中は耐性を下げる
            if (effect.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE)
                addSuperEffect -= 50;
        }

        int turnRate = 0;
        int turnAttck = 0;
        // ダメージ取得
        if (actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // アクティブスキルの場合
            Entity.UnitEntity.ActiveSkillInfo[] list = statusInfo.activeSkillList.ToArray();
            foreach (Entity.UnitEntity.ActiveSkillInfo info in list)
            {
                // 使用した物を取得
                if (info.active_skill_id == _setSkillId)
                {
                    // effectListCount picks the same effect the targeting loop was handling. If
                    // that entry isn't a damage type, turnRate stays 0.
                    Entity.UnitEntity.SkillEffectInfo effectInfo = info.skill_effect_list[effectListCount];
                    if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.DAMAGE)
                    {
                        // Skill damage is attack times (1 + effect_param%), divided by defense,
                        // times the attribute rate. For example, 1000, 50%, 40 and 120 give 45,
                        // and a critical with 10% resistance gives 45 + 22.5 - 4.5 = 63.
                        turnAttck = (int)(addAtk * (1f + (effectInfo.effect_param / 100f)) / addDef * (addAttribute / 100f));
                        turnRate = (int)(turnAttck + turnAttck * (isCritical == true ? criticalRate / 100f : 0) - turnAttck * (addSuperEffect / 100f));
                    }
                    else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.FARAWAY_DAMAGE)
                    {
                        // FARAWAY_DAMAGE deals a fixed effect_param, reduced only by resistance
                        // and never critical.
                        turnAttck = effectInfo.effect_param;
                        turnRate = (int)(turnAttck - turnAttck * (addSuperEffect / 100f));
                        isCritical = false;
                    }
                    break;
                }
            }
        }
        else if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // スペシャルスキルの場合
            Entity.UnitEntity.SkillEffectInfo effectInfo = statusInfo.spSkillInfo.skill_effect_list[effectListCount];
            if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.DAMAGE)
            {
                turnAttck = (int)(addAtk * (1f + (effectInfo.effect_param / 100f)) / addDef * (addAttribute / 100f));
                turnRate = (int)(turnAttck + turnAttck * (isCritical == true ? criticalRate / 100f : 0) - turnAttck * (addSuperEffect / 100f));
            }
            else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.FARAWAY_DAMAGE)
            {
                turnAttck = effectInfo.effect_param;
                turnRate = (int)(turnAttck - turnAttck * (addSuperEffect / 100f));
                isCritical = false;
            }
        }
        else
        {
            // 通常攻撃
            turnAttck = (int)(addAtk / addDef * (addAttribute / 100f));
            // A plain attack drops the skill multiplier. For example, attack 1000, defense 40 and
            // attribute 100 give 25, before any critical or resistance.
            turnRate = (int)(turnAttck + turnAttck * (isCritical == true ? criticalRate / 100f : 0) - turnAttck * (addSuperEffect / 100f));
        }

        // -1~1%の誤差
        float tel = (int)(UnityEngine.Random.Range(-1f, 1f) / 100);
        turnRate += (int)(turnRate * tel);
        // Damage can't go below 0. It is returned negated, ready to add to HP.
        if (turnRate < 0)
            turnRate = 0;

        // 乱数を足して返す
        retInfo.damage = -turnRate;
        retInfo.isCritical = isCritical;
        retInfo.attributeRate = attributeRate;
        retInfo.isMiss = false;

        return retInfo;
    }

    // 回復値の計算
    int CalcRecocery(BattleMonster.StatusInfo unitStatus, int actionType, int effectListCount)
    {
        // 効果値追加
        int effectRate = 0;
        // Healing power uses only the attack buff or debuff total on top of Atk, with no floor
        // below addAtk's 0.
        effectRate += BattleDamage.AutoSkillRate(
            (int)BattleView.TARGET_TYPE.MONSTER,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTACK,
            statusInfo.monsterId,
            statusInfo.attributeId);

        effectRate += BattleDamage.ActiveSkillRate(
            statusInfo.effectList,
            (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ATTACK,
            (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ATTACK);
        // ラッシュ補正
        int superAttack = 0;
        // スペシャルの場合はワザマエ補正
        if (actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // ワザマエの和算
            superAttack += BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.MONSTER,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ACTIV_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            superAttack += BattleDamage.ActiveSkillRate(
                statusInfo.effectList,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_ACTIV_SKILL_DAMAGE,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_ACTIV_SKILL_DAMAGE);
        }
        // 単体の場合はラッシュ補正
        int singlAttack = 0;
        if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // ラッシュの和算
            singlAttack += BattleDamage.AutoSkillRate(
                (int)BattleView.TARGET_TYPE.MONSTER,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_SP_SKILL_DAMAGE,
                statusInfo.monsterId,
                statusInfo.attributeId);

            singlAttack += BattleDamage.ActiveSkillRate(
                statusInfo.effectList,
                (int)ActiveSkillEffectType.SKILL_EFFECT.INCREASE_SP_SKILL_DAMAGE,
                (int)ActiveSkillEffectType.SKILL_EFFECT.DECREASE_SP_SKILL_DAMAGE);
        }

        // Same attack scaling as CalcDamage, floored at 0.
        int addAtk = (int)(statusInfo.Atk + statusInfo.Atk * (effectRate / 100f));
        if (addAtk < 0)
            addAtk = 0;

        int turnRecocery = 0;
        // 効果取得
        if (actionType == (int)BattleView.EXIT_TYPE.ACTIVE_SKILL)
        {
            // アクティブスキルの場合
            Entity.UnitEntity.ActiveSkillInfo[] list = statusInfo.activeSkillList.ToArray();
            foreach (Entity.UnitEntity.ActiveSkillInfo info in list)
            {
                // 使用した物を取得
                if (info.active_skill_id == _setSkillId)
                {
                    Entity.UnitEntity.SkillEffectInfo effectInfo = info.skill_effect_list[effectListCount];
                    if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_DAMAGE)
                    {
                        // RECOCERY_BY_DAMAGE heals a percent of this monster's scaled attack,
                        // while RECOCERY_BY_HP heals a percent of the target's MaxHp. For example,
                        // MaxHp 5000 at 12 gives 600.
                        turnRecocery = (int)(addAtk * (effectInfo.effect_param / 100f));
                    }
                    else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_HP)
                    {
                        turnRecocery = (int)(unitStatus.MaxHp * (effectInfo.effect_param / 100f));
                    }
                    break;
                }
            }
        }
        else if (actionType == (int)BattleView.EXIT_TYPE.SP_SKIL)
        {
            // スペシャルスキルの場合
            Entity.UnitEntity.SkillEffectInfo effectInfo = statusInfo.spSkillInfo.skill_effect_list[effectListCount];
            // The special-skill branch uses the same two formulas. Any action type other than a
            // skill returns 0.
            if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_DAMAGE)
            {
                turnRecocery = (int)(addAtk * (effectInfo.effect_param / 100f));
            }
            else if (effectInfo.effect_type_id == (int)ActiveSkillEffectType.SKILL_EFFECT.RECOCERY_BY_HP)
            {
                turnRecocery = (int)(unitStatus.MaxHp * (effectInfo.effect_param / 100f));
            }
        }

        // -1~1%の誤差
        float tel = (int)(UnityEngine.Random.Range(-1f, 1f) / 100);
        turnRecocery += (int)(turnRecocery * tel);
        if (turnRecocery < 0)
            turnRecocery = 0;

        // 乱数を足して返す
        return turnRecocery;
    }

    // 状態異常効果の当選判定
    bool BadStateEffect(BattleUnit.StatusInfo unitStatus, int effectTypeId, int effectRate)
    {
        // Resistance starts at 0 and adds matching resist entries, auto skills and active effects.
        // Debuff-boost skills on this monster subtract from it.
        bool isSuccess = false;
        int resistParam = 0;

        // 耐性を探す
        foreach (Entity.UnitEntity.ResistInfo info in unitStatus.resistList)
        {
            // IDが同じだったら
            if (effectTypeId == info.effect_type_id)
            {
                // While a hold window from an earlier success is active, down_rate is added as
                // well. A holdStart or holdEnd of 0 means no window.
                resistParam += info.state_rate;
                // 保持ターンの指定がある場合は継続して耐性を下げる
                if (info.holdStart != 0 && info.holdEnd != 0)
                    if (info.holdStart <= SingletonMonoBehaviourFast<BattleView>.Instance._turn && SingletonMonoBehaviourFast<BattleView>.Instance._turn <= info.holdEnd)
                        resistParam += info.down_rate;
            }
        }

        // 相性判定と耐性値を差し引く
        resistParam -= BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_DEBUF_EFFECT, statusInfo.monsterId, statusInfo.attributeId);
        // Resist-type modifiers are added to the resistance for every debuff. The per-state
        // resistances below apply only to their own effect type.
        resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.RESIST_DEBUFEFFECT, unitStatus.unitId, unitStatus.attributeId);
        resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.RESIST_DEBUFEFFECT, (int)ActiveSkillEffectType.SKILL_EFFECT.SUPER_DEBUF_EFFECT);

        // ターン耐性（即時耐性の追記）
        if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.POISON_DAMAGE)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.POISON_DAMAGE_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.POISON_DAMAGE_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.BLEEDING)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.BLEEDING_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.BLEEDING_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.STUN)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.STUN_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.STUN_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.FREEZE_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.ACCURACY_DOWN)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.ACCURACY_DOWN_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.ACCURACY_DOWN_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, (int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE_RESIST, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.SILENCE_RESIST);
        }
        else if (effectTypeId == (int)ActiveSkillEffectType.SKILL_EFFECT.REFLECT_DAMAGE)
        {
            resistParam += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.UNIT, 3021, unitStatus.unitId, unitStatus.attributeId);
            resistParam += BattleDamage.ActiveSkillRate(unitStatus.effectList, 3021);
        }

        // 状態付与する
        effectRate += BattleDamage.AutoSkillRate((int)BattleView.TARGET_TYPE.MONSTER, (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_EFFECT_RATE, statusInfo.monsterId, statusInfo.attributeId);
        effectRate += BattleDamage.ActiveSkillRate(statusInfo.effectList, (int)ActiveSkillEffectType.SKILL_EFFECT.ADD_EFFECT_RATE);

        // The chance is effectRate scaled by what is left of 100 minus resistance. For example, 80
        // with resistance 25 gives 60. Resistance of 100 or more makes the roll impossible.
        int turnRate = (int)(effectRate * ((100 - resistParam) / 100f));
        if (0 < turnRate)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            // The roll of 0..99 succeeds when it is at most turnRate. A turnRate of 60 succeeds on
            // rolls 0 through 60.
            if (rand <= turnRate)
            {
                isSuccess = true;
                // 獲得した場合は保持を設定
                foreach (Entity.UnitEntity.ResistInfo info in unitStatus.resistList)
                {
                    if (effectTypeId == info.effect_type_id)
                    {
                        // On success, each matching resist entry opens a hold window from _turn to
                        // _turn + hold_turn, which changes later rolls on this same target.
                        info.holdStart = SingletonMonoBehaviourFast<BattleView>.Instance._turn;
                        info.holdEnd = SingletonMonoBehaviourFast<BattleView>.Instance._turn + info.hold_turn;
                    }
                }
            }
        }
        return isSuccess;
    }
}
