/*
 * Gives numeric and string constants under several alias names that resolve to
 * CriSoundManager.PlayType values, SoundConstants ids, SoundConstants cue sheet names and
 * SceneConstants scene names. The nested classes join CriSoundManager through partial. The
 * top-level classes sit in the global, Cri and TableUtil namespaces so code can use them by those
 * names. All are const, so each use compiles to the resolved value and can stand in switch case
 * labels. Many aliases share one value, so comparing them cannot tell which name a caller used.
 */
namespace Manager
{
    /// <summary>
    /// The play types and cue ids under the names that files of other versions pass to PlayCue,
    /// Stop and Pause; each stands for a PlayType or a SoundConstants id.
    /// </summary>
    public partial class CriSoundManager
    {
        /// <summary>
        /// SE_SYSTEM resolves to the SE play type, the same value as the other system-sheet aliases
        /// below.
        /// </summary>
        public static class ACB_TYPE { public const int SE_SYSTEM = (int)PlayType.SE; }
        public static class CueSheet_Type { public const int SE = (int)PlayType.SE; }
        public static class eCueSheet_ID
        {
            /// <summary>
            /// The map sheet alias resolves to the BGM play type.
            /// </summary>
            public const int CUE_SHEET_map = (int)PlayType.BGM;
            public const int CUE_SHEET_system = (int)PlayType.SE;
        }
        public static class CueSheetId
        {
            public const int EVE2 = (int)PlayType.SE;
            /// <summary>
            /// UNIT selects the voice play type, while EVE2 selects SE.
            /// </summary>
            public const int UNIT = (int)PlayType.VOICE;
        }
        public static class SoundType
        {
            public const int BGM = (int)PlayType.BGM;
            public const int SE_INTERFACE = (int)PlayType.SE;
            public const int CRI_RESERVE02_CUESHEET_0 = (int)PlayType.SE;
        }
        public static class CRI_SOUNDCUE_ID
        {
            /// <summary>
            /// Names here do not follow their prefixes: SE_BATTLE gives BATTLE, and SE_UNIT gives
            /// VOICE, the same as VOICE_UNIT.
            /// </summary>
            public const int SE_BATTLE = (int)PlayType.BATTLE;
            public const int SE_UNIT = (int)PlayType.VOICE;
            public const int VOICE_UNIT = (int)PlayType.VOICE;
        }
        public static class CriAtomType { public const int BonusSE = (int)PlayType.SE; }
        public static class Cuesheets
        {
            public const int CS_BGM_BASE = (int)PlayType.BGM;
            public const int CS_SE_SYSTEM = (int)PlayType.SE;
        }
        public static class CueNamesType
        {
            public const int CS_SE_SYSTEM = (int)PlayType.SE;
            /// <summary>
            /// Unlike its sibling, this is a SoundConstants cue id, not a play type.
            /// </summary>
            public const int CueNamesTypeCSServerConnect = SoundConstants.SYSTEM_CLICK;
        }
        public static class CueSheetType { public const int Battle = (int)PlayType.BATTLE; }
        /// <summary>
        /// Plain literals, not tied to PlayType or SoundConstants, so they stay fixed if those
        /// change.
        /// </summary>
        public static class CriSeTypeInfo
        {
            public const int S03_FORCED = 3;
            public const int S33_CRACKER = 33;
            public const int S34_SIGHT = 34;
            public const int S35_NOON = 35;
            public const int S36_FLOWER = 36;
            public const int S37_ELECTRIC = 37;
        }
        public static class GroupType { public const int NONE = (int)PlayType.SE; }
        /// <summary>
        /// This class and the next two hold SoundConstants ids rather than play types.
        /// </summary>
        public static class SYSTEM_SE_CUE { public const int SYSTEM_SE_SELECT = SoundConstants.SYSTEM_CLICK; }
        public static class BATTLE_SOUND_ID { public const int SE_UNIT_UNT = SoundConstants.BATTLE_CLICK; }
        public static class BATTLE_VOICE_SOUND_ID
        {
            /// <summary>
            /// The VOICE_ entries take the SoundConstants names without the UNIT_ prefix that the
            /// entries above use.
            /// </summary>
            public const int BATTLE_ATK = SoundConstants.UNIT_ATTACK;
            public const int DAMAGE = SoundConstants.UNIT_DAMAGE;
            public const int DOWN = SoundConstants.UNIT_DOWN;
            public const int KILL = SoundConstants.UNIT_MONSTER_KILL;
            public const int ASKILL1 = SoundConstants.UNIT_ACTIVE_SKILL_A;
            public const int ASKILL2 = SoundConstants.UNIT_ACTIVE_SKILL_B;
            public const int SP = SoundConstants.UNIT_LIMIT_ON;
            public const int BATTLE_ULT = SoundConstants.UNIT_GEAR_BURST;
            public const int VOICE_ASKILL1 = SoundConstants.ACTIVE_SKILL_A;
            public const int VOICE_ASKILL2 = SoundConstants.ACTIVE_SKILL_B;
            public const int VOICE_SP = SoundConstants.LIMIT_ON;
        }
    }
}

/// <summary>
/// Sheet and scene names under the names that files of other versions use.
/// </summary>
public static class Definition
{
    /// <summary>
    /// The CueName_ entries give cue sheet name strings, and the SCENE_ entries give scene name
    /// strings.
    /// </summary>
    public const string CueName_CS_BGM_Base = SoundConstants.CUESHEET_BGM;
    public const string CueName_CS_BGM_Battle = SoundConstants.CUESHEET_BGM_BATTLE;
    public const string CueName_CS_BGM_BattleNormal = SoundConstants.CUESHEET_BGM_BATTLE_NORMAL;
    public const string CueName_CS_BGM_BattleBoss = SoundConstants.CUESHEET_BGM_BATTLE_BOSS;
    public const string CueName_CS_BGM_BattleEvent = SoundConstants.CUESHEET_BGM_BATTLE_EVENT;
    public const string CueName_CS_BGM_PV = SoundConstants.CUESHEET_BGM_PV;
    public const string CueName_CS_SE_System = SoundConstants.CUESHEET_SYSTEM;
    public const string CueName_CS_SE_Other = SoundConstants.CUESHEET_OTHER;
    public const string SCENE_NAM_START = SceneConstants.SCENE_START;
    public const string SCENE_NAME_OPENING = SceneConstants.SCENE_OPENING;
    public const string SCENE_NAME_STORY = SceneConstants.SCENE_STORY;
    public const string SCENE_NAME_BATTLE = SceneConstants.SCENE_BATTLE;
    public const string SCENE_NAME_QUEST = SceneConstants.SCENE_QUEST;
    public const string SCENE_NAME_PRESENT = SceneConstants.SCENE_PRESENT;
}

public static class CueSheet
{
    /// <summary>
    /// Three play types; CS_SE_VOICE is the same value as CueSheetId.UNIT.
    /// </summary>
    public const int CS_BGM = (int)Manager.CriSoundManager.PlayType.BGM;
    public const int CS_SE_SYSTEM = (int)Manager.CriSoundManager.PlayType.SE;
    public const int CS_SE_VOICE = (int)Manager.CriSoundManager.PlayType.VOICE;
}

public static class CueName
{
    public const string CN_BGM = SoundConstants.CUESHEET_BGM;
    public const string CN_SE_SYSTEM = SoundConstants.CUESHEET_SYSTEM;
}

public static class MusicSE { public const int SYSTEM = (int)Manager.CriSoundManager.PlayType.SE; }

public static class SoundPlayerType
{
    /// <summary>
    /// SE here resolves to the BATTLE play type, not PlayType.SE.
    /// </summary>
    public const int SE = (int)Manager.CriSoundManager.PlayType.BATTLE;
    public const int VOICE = (int)Manager.CriSoundManager.PlayType.VOICE;
}

public static class SeDefine
{
    /// <summary>
    /// UnitBattleVoice2 and UnitBattleVoice3 map to the same ids as BATTLE_VOICE_SOUND_ID.ASKILL2
    /// and SP.
    /// </summary>
    public const int VOICE_BATTLE_CHAIN = SoundConstants.BATTLE_CHAIN_ONE;
    public const int VOICE_BATTLE_CHAIN2 = SoundConstants.BATTLE_CHAIN_TWO;
    public const int VOICE_BATTLE_CHAIN3 = SoundConstants.BATTLE_CHAIN_THREE;
    public const int VOICE_BATTLE_CHAIN_CARD = SoundConstants.BATTLE_CUT_IN;
    public const int VOICE_BATTLE_WAVE = SoundConstants.BATTLE_START;
    public const int UnitBattle = SoundConstants.UNIT_CHAIN_ON;
    public const int UnitBattleVoice = SoundConstants.UNIT_ACTIVE_SKILL_A;
    public const int UnitBattleVoice2 = SoundConstants.UNIT_ACTIVE_SKILL_B;
    public const int UnitBattleVoice3 = SoundConstants.UNIT_LIMIT_ON;
}

public static class BgmDefine
{
    /// <summary>
    /// BattleBoss resolves to BGM_BATTLE and Result to BGM_BATTLE_CLEAR.
    /// </summary>
    public const int BattleBoss = SoundConstants.BGM_BATTLE;
    public const int Result = SoundConstants.BGM_BATTLE_CLEAR;
}

public static class SENameList { public const int PermitSE = SoundConstants.SYSTEM_CLICK; }

public static class CriCueKind
{
    /// <summary>
    /// SEAndVoice resolves to the SE play type only, while Voice gives VOICE.
    /// </summary>
    public const int SEAndVoice = (int)Manager.CriSoundManager.PlayType.SE;
    public const int Voice = (int)Manager.CriSoundManager.PlayType.VOICE;
}

namespace Cri
{
    public static class SEInformation
    {
        /// <summary>
        /// WORD_LINK is a play type value, not a cue id.
        /// </summary>
        public static class System_SE { public const int WORD_LINK = (int)Manager.CriSoundManager.PlayType.SE; }
    }
}

namespace TableUtil
{
    public static class VoiceGeneration
    {
        /// <summary>
        /// The same pair as CueSheet.CS_SE_SYSTEM and CS_SE_VOICE, under other names.
        /// </summary>
        public const int SE_SYSTEM = (int)Manager.CriSoundManager.PlayType.SE;
        public const int CV_BATTLE = (int)Manager.CriSoundManager.PlayType.VOICE;
    }
}
