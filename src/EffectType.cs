/// <summary>
/// Lists battle effect kinds as integer codes grouped by thousands: 1000s for damage, 2000s for
/// recovery, 3000s for buffs and 4000s for debuffs. None (0) and Miss (999) sit outside those
/// blocks. Within each block the values run consecutively from x001, so integer division by 1000
/// gives the block: AtkDown 4001 gives 4, while Miss 999 gives 0, the same as None. Every value is
/// explicit, so reordering members leaves the numbers unchanged, but renumbering a member changes
/// the integer it stands for.
/// </summary>
public enum EffectType
{
    /// <summary>効果なし</summary>
    None = 0,

    /// <summary>ミス</summary>
    Miss = 999,

    #region ダメージ

    /// <summary>パラメーターダメージ(ATKに対してDEFの数値を引いたもの)</summary>
    ParamDamage = 1001,
    /// <summary>貫通ダメージ(ATKからDEF無視)</summary>
    ThroughDamage = 1002,
    /// <summary>固定ダメージ</summary>
    FixDamage = 1003,
    /// <summary>吸収ダメージ(ATKに対してDEFの数値を引いたものを吸収する)</summary>
    SuctionDamage = 1004,

    #endregion

    #region 回復

    /// <summary>HP回復割合</summary>
    HpRecoveryRate = 2001,
    /// <summary>HP回復最大値から回復する</summary>
    HpRecoveryMaxRate = 2002,
    /// <summary>HP回復毎ターン</summary>
    HpRecoveryTurn = 2003,
    /// <summary>状態回復(毒、麻痺)</summary>
    StateRecovery = 2004,

    #endregion

    #region バフ

    /// <summary>ATK上昇</summary>
    AtkUp = 3001,
    /// <summary>DEF上昇</summary>
    DefUp = 3002,
    /// <summary>HP上昇</summary>
    HpUp = 3003,
    /// <summary>AGI上昇</summary>
    AgiUp = 3004,
    /// <summary>会心率上昇</summary>
    CriRateUp = 3005,
    /// <summary>属性上昇</summary>
    AttributeUp = 3006,
    /// <summary>弱点与ダメージ増</summary>
    WeaknessUp = 3007,
    /// <summary>被弱点被ダメージ減</summary>
    ResistUp = 3008,
    /// <summary>アクティブスキル与ダメージ増</summary>
    ActiveSkillDamageUp = 3009,
    /// <summary>スペシャルスキル与ダメージ増</summary>
    SpSkillDamageUp = 3010,
    /// <summary>会心ダメージ量増</summary>
    CriDamageUp = 3011,
    /// <summary>スキル待ち時間減</summary>
    SkillTimeCut = 3012,
    /// <summary>スペシャルゲージ溜まり増</summary>
    SpCharge = 3013,
    /// <summary>回避率上昇</summary>
    AvoidUp = 3014,
    /// <summary>毒無効化</summary>
    PoisonGuardUp = 3015,
    /// <summary>出血無効化</summary>
    BloodGuardUp = 3016,
    /// <summary>麻痺無効化</summary>
    ParalysisGuardUp = 3017,
    /// <summary>睡眠無効化</summary>
    SleepGuardUp = 3018,
    /// <summary>暗闇無効化</summary>
    DarknessGuardUp = 3019,
    /// <summary>沈黙無効化</summary>
    SilenceGuardUp = 3020,
    /// <summary>恐怖無効化</summary>
    ScareGuardUp = 3021,
    /// <summary>被ダメージ減</summary>
    DamageCut = 3022,

    #endregion

    #region デバフ

    /// <summary>ATK減少</summary>
    AtkDown = 4001,
    /// <summary>DEF減少</summary>
    DefDown = 4002,
    /// <summary>AGI減少</summary>
    AgiDown = 4003,
    /// <summary>会心率減</summary>
    CriRateDown = 4004,
    /// <summary>属性低下</summary>
    AttributeDown = 4005,
    /// <summary>被弱点被ダメージ増</summary>
    ResistDown = 4006,
    /// <summary>アクティブスキル与ダメージ減</summary>
    ActiveSkillDamageDown = 4007,
    /// <summary>スペシャルスキル与ダメージ減</summary>
    SpSkillDamageDown = 4008,
    /// <summary>会心ダメージ量減</summary>
    CriDamageDown = 4009,
    /// <summary>スキル待ち時間増</summary>
    SkillTimeAdd = 4010,
    /// <summary>スペシャルゲージ溜まり減</summary>
    SpChargeCut = 4011,
    /// <summary>毒付与</summary>
    Poison = 4012,
    /// <summary>出血付与</summary>
    Blood = 4013,
    /// <summary>麻痺付与</summary>
    Paralysis = 4014,
    /// <summary>睡眠付与</summary>
    Sleep = 4015,
    /// <summary>暗闇付与</summary>
    Darkness = 4016,
    /// <summary>沈黙付与</summary>
    Silence = 4017,
    /// <summary>恐怖付与</summary>
    Scare = 4018,

    #endregion
}
