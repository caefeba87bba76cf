/*
 * Collects fixed numbers, codes and layout values for the battle screens in one static class, so
 * every user reads the same thresholds and positions. Gear charge thresholds, SP gains and stat
 * bonuses are plain integers. Action, unit-type and HP-update codes are ints cast from enums,
 * while move, skill, wait and event names are strings. The rest are screen positions and gauge
 * sizes as Unity vectors. The const members are copied into calling code when it compiles, while
 * the static readonly lists and vectors are read at run time.
 */
using UnityEngine;
using System.Collections.Generic;

public static class BattleConstants
{
    public const string TUTORIAL_BATTLE_FIRST = "900101";
    public const string TUTORIAL_BATTLE_SECOND = "900102";

    /// <summary>
    /// Six party slots against four that fight; the three unit position lists below each hold six
    /// entries, matching this count.
    /// </summary>
    public const int PARTY_FULL_COUNT = 6;
    public const int PARTY_BATTLE_COUNT = 4;
    public const int CRITICAL_DAMAGE_RATE = 50;
    public const string UNIT_GUMBIT_ID = "1000001";

    /// <summary>
    /// GEAR_CHANGE_POINT equals the step between the charge thresholds: ZERO, FIRST, SECOND and
    /// THIRD are 0, 1, 2 and 3 times 300, so a charge of 450 lies between FIRST and SECOND.
    /// </summary>
    public const int GEAR_CHANGE_POINT = 300;
    public const int GEAR_CHARGE_ZERO = 0;
    public const int GEAR_CHARGE_FIRST = 300;
    public const int GEAR_CHARGE_SECOND = 600;
    public const int GEAR_CHARGE_THIRD = 900;
    public const int GEAR_SUB_BASE_POINT = 100;
    public const float GEAR_SUB_SKILL_RATE = 0.2f;
    public const int GEAR_CHARGE_TURN = 60;
    public const int GEAR_CHARGE_ATTACK = 10;
    public const int GEAR_CHARGE_ATTACK_CRITICAL = 15;
    public const int GEAR_CHARGE_SKILL = 15;
    public const int GEAR_CHARGE_SP_SKILL = 10;
    public const int GEAR_CHARGE_DAMAGE = 10;
    public const int GEAR_CHARGE_ORVER_DAMAGE = 100;
    public const int GEAR_CHARGE_TURN_DOWN = 150;
    public const int GEAR_CHARGE_LIMIT_DOWN_RATE = 60;
    /// <summary>
    /// Stat bonuses per gear level: ATK and DEF double from second to third (10 to 20), while AGI
    /// stays at 10.
    /// </summary>
    public const int GEAR_FIRST_ATK = 5;
    public const int GEAR_FIRST_DEF = 5;
    public const int GEAR_FIRST_AGI = 5;
    public const int GEAR_SECOND_ATK = 10;
    public const int GEAR_SECOND_DEF = 10;
    public const int GEAR_SECOND_AGI = 10;
    public const int GEAR_THIRD_ATK = 20;
    public const int GEAR_THIRD_DEF = 20;
    public const int GEAR_THIRD_AGI = 10;

    public const int SP_POINT_ATTACK = 100;
    public const int SP_POINT_ATTACK_CRITICAL = 150;
    public const int SP_POINT_SKILL = 150;
    public const int SP_POINT_DAMAGE = 100;
    /// <summary>
    /// 800 is eight SP_POINT_ATTACK amounts of 100, or five and a third SP_POINT_SKILL amounts of
    /// 150.
    /// </summary>
    public const int SP_POINT_MAX = 800;

    /// <summary>
    /// Casting the enum inside a const keeps this code equal to GumbitActionType.ATTACK after a
    /// rebuild; ACTION_MOVE to ACTION_DOWN below are strings instead, so they are not comparable
    /// with these int codes.
    /// </summary>
    public const int ACTION_ATTACK = (int)GumbitActionType.ATTACK;
    public const string ACTION_MOVE = "move";
    public const string ACTION_SKILL = "skill";
    public const string ACTION_WAIT = "wait";
    public const string ACTION_DOWN = "down";

    /// <summary>
    /// A unit's action in its turn (GumbitActionType), and the side it fights on (UnitType).
    /// </summary>
    public const int ACTION_ACTIVE_SKILL = (int)GumbitActionType.ACTIVE_SKILL;
    public const int ACTION_SP_SKILL = (int)GumbitActionType.SP_SKILL;
    public const int ACTION_NONE = (int)GumbitActionType.NONE;
    public const int UNIT_TYPE_PARTY = (int)UnitType.UNIT;
    public const int UNIT_TYPE_ENEMY = (int)UnitType.MONSTER;
    /// <summary>
    /// What BattleView's party check returns when no unit is left standing.
    /// </summary>
    public const int ALIVE_ERROR = -1;
    /// <summary>
    /// HP update kinds taken from HpType in the same way, as ints.
    /// </summary>
    public const int UPDATE_DAMAGE_DOWN = (int)HpType.DAMAGE;
    public const int UPDATE_HEAL_UP = (int)HpType.RECOVERY;

    public const string EVENT_ATTACK = "action-";
    public const string EVENT_MOVE = "move";
    public const string EVENT_FEED_IN = "feedIn";

    public const string DAMAGE_CRITICAL = "critical";
    public const string DAMAGE_HEAL = "heal";
    public const string DAMAGE_NORMAL = "normal";
    public const string DAMAGE_RESIST = "resist";
    public const string DAMAGE_WEAK = "weak";

    public const string SKILL_CHAIN_TEXT = "chain-";
    public const string SKILL_SP_TEXT = "limitskill";

    public const int SPFX_ATTACK = 1;
    public const int SPFX_LIMIT = 2;
    public const int SPFX_SKILL_A = 3;
    public const int SPFX_SKILL_B = 4;
    public const int SPFX_CHAIN_ONE = 1;
    public const int SPFX_CHAIN_TWO = 1;
    public const int SPFX_CHAIN_THREE = 3;

    /// <summary>
    /// Three chain rates, so valid indexes are 0 to 2; readonly fixes only the list reference, and
    /// any caller can still change its items, which every other reader then sees.
    /// </summary>
    public static readonly List<float> chainRate = new List<float>() { 0.25f, 0.3f, 0.5f };

    /// <summary>
    /// UnitPositionList and UnitPanelPositionList use large values, while UnitEffectPositionList
    /// uses values near 1; the last two UnitPositionList entries share x = 1500.
    /// </summary>
    public static readonly List<Vector3> UnitPositionList = new List<Vector3>() { new Vector3(435f, 305f, 0f), new Vector3(485f, 75f, 0f), new Vector3(670f, 220f, 0f), new Vector3(720f, -10f, 0f), new Vector3(1500f, -125f, 0f), new Vector3(1500f, -325f, 0f) };
    public static readonly List<Vector3> UnitPanelPositionList = new List<Vector3>() { new Vector3(320f, -370f, 0f), new Vector3(-60f, -370f, 0f), new Vector3(-440f, -370f, 0f), new Vector3(-820f, -370f, 0f), new Vector3(-820f, -670f, 0f), new Vector3(-440f, -670f, 0f) };
    public static readonly List<Vector3> UnitEffectPositionList = new List<Vector3>() { new Vector3(0.804f, 0.341f, 0f), new Vector3(0.898f, -0.09f, 0f), new Vector3(1.242f, 0.181f, 0f), new Vector3(1.334f, -0.249f, 0f), new Vector3(2.2f, 0f, 0f), new Vector3(2.2f, 0f, 0f) };
    /// <summary>
    /// Only three monster positions, against six for units.
    /// </summary>
    public static readonly List<Vector3> MonsterPositionList = new List<Vector3>() { new Vector3(-652f, 62f, 0f), new Vector3(-362f, -110f, 0f), new Vector3(-223f, 170f, 0f) };

    /// <summary>
    /// Each _ON variant moves x from 135 to 100, 35 to the left, and keeps y: 60 for skill A, -50
    /// for skill B.
    /// </summary>
    public static readonly Vector3 ACTIVE_SKILL_A_POISION = new Vector3(135f, 60f, 0f);
    public static readonly Vector3 ACTIVE_SKILL_A_POISION_ON = new Vector3(100f, 60f, 0f);
    public static readonly Vector3 ACTIVE_SKILL_B_POISION = new Vector3(135f, -50f, 0f);
    public static readonly Vector3 ACTIVE_SKILL_B_POISION_ON = new Vector3(100f, -50f, 0f);

    public static readonly Vector3 BATTLE_MENU = new Vector3(1250f, 0f, 0f);
    public static readonly Vector3 BATTLE_UNIT_PANEL = new Vector3(0f, -300f, 0f);
    /// <summary>
    /// BATTLE_EFFECT and BATTLE_DAMAGE sit at z = 92.5 and -92.5, mirrored about zero, with
    /// BATTLE_EFFECT_PAUSE at -15 between them.
    /// </summary>
    public static readonly Vector3 BATTLE_EFFECT = new Vector3(0f, 0f, 92.5f);
    public static readonly Vector3 BATTLE_EFFECT_PAUSE = new Vector3(0f, 0f, -15f);
    public static readonly Vector3 BATTLE_DAMAGE = new Vector3(0f, 0f, -92.5f);

    /// <summary>
    /// Gauge sizes as width and height: party and monster HP and SP gauges share the widths 115 and
    /// 102 and differ only in height, 10 against 22.
    /// </summary>
    public static readonly Vector2 GAUGE_HP_MAX_PARTY = new Vector2(115f, 10f);
    public static readonly Vector2 GAUGE_SP_MAX_PARTY = new Vector2(102f, 10f);
    public static readonly Vector2 GAUGE_HP_MAX_MONSTER = new Vector2(115f, 22f);
    public static readonly Vector2 GAUGE_SP_MAX_MONSTER = new Vector2(102f, 22f);
    public static readonly Vector2 GAUGE_EXP_MAX_PLAYER = new Vector2(352f, 16f);
    public static readonly Vector2 GAUGE_EXP_MAX_UNIT = new Vector2(93f, 6f);
    public static readonly Vector2 GAUGE_HP_MAX_BOSS = new Vector2(509f, 30f);
    public static readonly Vector2 GAUGE_SP_MAX_BOSS = new Vector2(411f, 17f);
}
