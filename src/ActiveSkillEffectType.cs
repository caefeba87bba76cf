/// <summary>
/// BattleMonster's names for the skill codes of the battle data. Each value is the code the rest
/// of the battle uses: effect types (EffectType), skill slots (SkillType), target sides
/// (TargetType), target ranges (TargetRangeType), target ids and the SPFX triggers of the skills
/// (BattleConstants.SPFX_*).
/// </summary>
public static class ActiveSkillEffectType
{
    public enum SKILL_EFFECT
    {
        DAMAGE = (int)EffectType.ParamDamage,
        INSTANT_KILL = (int)EffectType.ThroughDamage,
        FARAWAY_DAMAGE = (int)EffectType.FixDamage,
        DRAIN_DAMAGE = (int)EffectType.SuctionDamage,

        RECOCERY_BY_DAMAGE = (int)EffectType.HpRecoveryRate,
        RECOCERY_BY_HP = (int)EffectType.HpRecoveryMaxRate,
        RECOCERY = (int)EffectType.HpRecoveryTurn,
        DEBUF_CUT = (int)EffectType.StateRecovery,

        INCREASE_ATTACK = (int)EffectType.AtkUp,
        INCREASE_DEFFENCE = (int)EffectType.DefUp,
        INCREASE_CRITICAL_PROB = (int)EffectType.CriRateUp,
        INCREASE_ATTRIBUTE_RATE = (int)EffectType.AttributeUp,
        ADD_EFFECT_RATE = (int)EffectType.WeaknessUp,
        RESIST_DEBUFEFFECT = (int)EffectType.ResistUp,
        INCREASE_ACTIV_SKILL_DAMAGE = (int)EffectType.ActiveSkillDamageUp,
        INCREASE_SP_SKILL_DAMAGE = (int)EffectType.SpSkillDamageUp,
        INCREASE_DODGE = (int)EffectType.AvoidUp,
        POISON_DAMAGE_RESIST = (int)EffectType.PoisonGuardUp,
        BLEEDING_RESIST = (int)EffectType.BloodGuardUp,
        STUN_RESIST = (int)EffectType.ParalysisGuardUp,
        FREEZE_RESIST = (int)EffectType.SleepGuardUp,
        ACCURACY_DOWN_RESIST = (int)EffectType.DarknessGuardUp,
        SILENCE_RESIST = (int)EffectType.SilenceGuardUp,
        SUPER_EFFECT_RATE = (int)EffectType.DamageCut,

        DECREASE_ATTACK = (int)EffectType.AtkDown,
        DECREASE_DEFFENCE = (int)EffectType.DefDown,
        DECREASE_CRITICAL_PROB = (int)EffectType.CriRateDown,
        DEFFENCE_DOWN = (int)EffectType.AttributeDown,
        SUPER_DEBUF_EFFECT = (int)EffectType.ResistDown,
        DECREASE_ACTIV_SKILL_DAMAGE = (int)EffectType.ActiveSkillDamageDown,
        DECREASE_SP_SKILL_DAMAGE = (int)EffectType.SpSkillDamageDown,
        ADD_CT = (int)EffectType.SkillTimeAdd,
        ADD_SP = (int)EffectType.SpChargeCut,
        POISON_DAMAGE = (int)EffectType.Poison,
        BLEEDING = (int)EffectType.Blood,
        STUN = (int)EffectType.Paralysis,
        FREEZE = (int)EffectType.Sleep,
        ACCURACY_DOWN = (int)EffectType.Darkness,
        SILENCE = (int)EffectType.Silence,
        REFLECT_DAMAGE = (int)EffectType.Scare,
    }

    public enum SKILL_SLOT
    {
        SP = (int)SkillType.SP_SKILL,
        ONE = (int)SkillType.ACTIVE_SKILL_A,
        TWO = (int)SkillType.ACTIVE_SKILL_B,
    }

    public enum TARGET_TYPE
    {
        ENEMY = (int)TargetType.ENEMY,
    }

    public enum TARGET_RANGE_TYPE
    {
        SINGLE = (int)TargetRangeType.NORMAL,
        ATTRIBUTE = (int)TargetRangeType.ATTRIBUTE,
    }

    /// <summary>
    /// SELF, ADJACENT and ALL are a skill effect's target_id; UP_GROUP and GROUP_ALL are the
    /// BattleView.TargetSearch orders that pick one ally and that gather the allies to heal.
    /// </summary>
    public enum TARGET_ID
    {
        SELF = 0,
        ADJACENT = 1,
        UP_GROUP = (int)GumbitTarget.RANDOM,
        GROUP_ALL = (int)GumbitTarget.LAST_HP_LOW,
        ALL = 9,
    }

    public enum EFFECT_KICK_ID
    {
        SP_SKILL = BattleConstants.SPFX_LIMIT,
        ACTIVE_SKILL_A = BattleConstants.SPFX_SKILL_A,
        ACTIVE_SKILL_B = BattleConstants.SPFX_SKILL_B,
    }
}
