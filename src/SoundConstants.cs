/*
 * Holds sound settings as compile-time constants: volume defaults and limit, the sound folder and
 * ACF file name, cue sheet names, and numeric cue IDs grouped by range. BGM IDs are in the
 * thousands, system SE in 1xx, battle SE mostly in 2xx, and character and skill cues below 100.
 * Because every member is const, each value is copied into the calling code when it is compiled,
 * so changing one means rebuilding the code that uses it.
 */
using UnityEngine;

/// <summary>
/// サウンド定数
/// </summary>
public static class SoundConstants {
	//SoundSetting
	public const string SOUND_TEXT_ON = "SOUND ON";
	public const string SOUND_TEXT_OFF = "SOUND OFF";
	/// <summary>
	/// WebGL starts quieter, at 0.3 against 0.7 elsewhere; both defaults sit below MAX_VOLUME.
	/// </summary>
	public const float DEFULT_VOLUME_WEBGL = 0.3f;
	public const float DEFULT_VOLUME = 0.7f;
	/// <summary>
	/// Top of the volume scale, so the two defaults are 30% and 70% of full volume.
	/// </summary>
	public const float MAX_VOLUME = 1.0f;
	//cueファイル共通
	public const string ACF_FILE_NAME = "LitGear.acf";
	/// <summary>
	/// Ends in a slash so a file name can be appended directly, as in FILE_PATH + ACF_FILE_NAME
	/// giving "smartphone/sound/LitGear.acf".
	/// </summary>
	public const string FILE_PATH = "smartphone/sound/";
	// BGM
	public const string CUESHEET_BGM = "CS-BGM-Base"; //TOP・ホーム
	public const string CUESHEET_BGM_BATTLE = "CS-BGM-Battle"; //バトル
	public const string CUESHEET_BGM_BATTLE_NORMAL = "CS-BGM-BattleNormal"; //バトル-ノーマル
	public const string CUESHEET_BGM_BATTLE_BOSS = "CS-BGM-BattleBoss"; //バトル-ボス
	public const string CUESHEET_BGM_BATTLE_EVENT = "CS-BGM-BattleEvent"; //バトル-イベント
	public const string CUESHEET_BGM_STORY = "CS-BGM-Story";                            //ストーリー
	public const string CUESHEET_BGM_PV = "CS-BGM-PV";                                    //PV終了（Bluray用途含む）
	// SE
	public const string CUESHEET_SYSTEM = "CS-SE-System";   //システム汎用SE
	public const string CUESHEET_OTHER = "CS-SE-Other";     //システムメテオ演出含
	public const string CUESHEET_BATTLE = "CS-SE-Battle";   //バトル演出関連
	public const string CUESHEET_SKILL = "CS-SE-Skill";     //スキルシーケンス専用
	public const string CUESHEET_UNIT = "CS-SE-Unit";                   // キャラクターSE/Voice（汎用）
	public const string CUESHEET_UNIT_BATTLE = "CS-SE-UnitBattle";      //キャラクターSE/Voice（バトル用）
	public const string CUESHEET_UNIT_STORY = "CS-SE-UnitStory";        //キャラクターSE/Voice（ストーリー用）
	public const string CUESHEET_UNIT_ADULT = "CS-SE-UnitAdult";        //キャラクターSE/Voice(Adult用)

	//BGM
	public const int BGM_BASE = 1001;   //TOP・ホーム
	public const int BGM_OTHER = 1002;  //ガール・ガールナンバリングお知らせなど
	public const int BGM_GACHA = 2001;  //ガチャ演出
	public const int BGM_QUEST = 3001;  //受注画面
	public const int BGM_BATTLE = 4001; //バトル
	/// <summary>
	/// The clear and gear tracks stay in the 4xxx battle block but are set apart from BGM_BATTLE at
	/// 4010 and 4011.
	/// </summary>
	public const int BGM_BATTLE_CLEAR = 4010;//バトル終了（BGMlocal依存）
	public const int BGM_BATTLE_GEAR = 4011;//ギア使用時遷移（ネームドバトルのみ適用。）
	public const int BGM_STORY_QUEST = 5001;                    //ストーリー
	public const int BGM_STORY_UNIT = 5002;                     //ストーリー
	public const int BGM_STORY_ADULT = 5003;                    //ストーリー(Adult用)
	public const int BGM_PV = 9001;                             //PV終了（Bluray用途含む）

	//SystemSE
	public const int SYSTEM_START = 101;                    //スタート
	public const int SYSTEM_CLICK = 102;                    //画面操作
	public const int SYSTEM_PRESENT = 111;                  //プレゼント
	public const int SYSTEM_LOGIN_BONUS = 112;              //ログインボーナス
	/// <summary>
	/// There is one ID for each of the ball counts 1, 3, 5, 7 and 10 (115 to 119); any other count
	/// has no constant of its own.
	/// </summary>
	public const int SYSTEM_GACHA_BALL_1 = 115;     //ガチャ_玉_1個
	public const int SYSTEM_GACHA_BALL_3 = 116;     //ガチャ_玉_3個
	public const int SYSTEM_GACHA_BALL_5 = 117;     //ガチャ_玉_5個
	public const int SYSTEM_GACHA_BALL_7 = 118;     //ガチャ_玉_7個
	public const int SYSTEM_GACHA_BALL_10 = 119;    //ガチャ_玉_10個
	public const int SYSTEM_GACHA_PUSH = 121;       //ガチャ_ボタン
	public const int SYSTEM_GACHA_LIGHT_FLASH = 123;//ガチャ_電光_着弾
	public const int SYSTEM_GACHA_CHARA_CUT = 124;  //ガチャ_キャラ_カット
	public const int SYSTEM_GACHA_ELECTRIC = 125;   //ガチャ_電光
	public const int SYSTEM_GACHA_CARD_FLASH = 126; //ガチャ_カード_光
	public const int SYSTEM_GACHA_FLASH_LINE = 127; //ガチャ_光_ラインフラッシュ
	public const int SYSTEM_GACHA_FLASH_OUT = 128;  //ガチャ_光_フラッシュアウト
	public const int SYSTEM_STLENGTH = 131;         //強化
	public const int SYSTEM_AWAKE = 132;            //覚醒

	//BattleSE
	public const int BATTLE_CLICK = 201;            //操作クリック
	public const int BATTLE_START = 202;            //スタート
	public const int BATTLE_CLEAR = 203;            //クリア表示
	public const int BATTLE_GAME_ORVER = 204;       //ゲームオーバー
	public const int BATTLE_CLEAR_REWARD = 205;     //クリアドロップ
	public const int BATTLE_LVUP = 206;             //レベルアップ
	//武器属性別
	public const int BATTLE_KATANA = 11;    //刀
	/// <summary>
	/// With BATTLE_KATANA, the eight values 11 to 18 equal WeaponType's KATANA through MACHINE in
	/// the same order, so (int)WeaponType.SWORD is 12, the same as BATTLE_SWORD. Renumbering either
	/// side breaks that match.
	/// </summary>
	public const int BATTLE_SWORD = 12;     //剣
	public const int BATTLE_AX = 13;        //斧
	public const int BATTLE_PUNCHI = 14;    //パンチ
	public const int BATTLE_GUN = 15;       //ガン
	public const int BATTLE_RIFUL = 16;     //ライフル
	public const int BATTLE_THROW = 17;     //弾丸
	public const int BATTLE_MACHINE = 18;   //機械

	public const int BATTLE_GEAR_BURST          = 220;//ギアバースト
	public const int BATTLE_GEAR_CHARGE         = 221;//ギアチャージ
	public const int BATTLE_LIMIT_CHARGE_MAX    = 230;//リミットチャージ完了
	public const int BATTLE_LIMIT_ON            = 231;//リミットブースト発動
	public const int BATTLE_CUT_IN              = 240;//アクティブカットイン
	/// <summary>
	/// There is one ID per chain length, 1 to 3 blocks as 251 to 253; longer chains have no
	/// constant.
	/// </summary>
	public const int BATTLE_CHAIN_ONE           = 251;//チェイン_1ブロック
	public const int BATTLE_CHAIN_TWO           = 252;//チェイン_2ブロック
	public const int BATTLE_CHAIN_THREE         = 253;//チェイン_3ブロック

	//CharaSE(汎用)
	public const int UNIT_SET_ICON      = 1;//セット解除
	public const int UNIT_FIRST         = 2;//初入手時
	public const int UNIT_LVUP          = 3;//レベルアップ時
	public const int UNIT_STRENGTH      = 4;//強化時
	public const int UNIT_AWAKE         = 5;//覚醒時
	public const int UNIT_HOME          = 6;//ホーム時
	public const int UNIT_LOGIN_BONUS   = 7;//ログインボーナスゲット時
	/// <summary>
	/// The values 11 to 18 here repeat the weapon group's numbers, so a number alone does not say
	/// which cue it is across groups.
	/// </summary>
	public const int UNIT_BATTLE_START  = 11;//バトル開始
	public const int UNIT_ATTACK        = 12;//攻撃(2分割時は1Stのみ)
	public const int UNIT_CRITICAL      = 13;//クリティカル(2分割時は1Stのみ)
	public const int UNIT_DAMAGE        = 14;//ダメージ
	public const int UNIT_STATE         = 15;//状態反応
	public const int UNIT_DOWN          = 16;//死亡
	public const int UNIT_MONSTER_KILL  = 17;//モンスター撃破
	public const int UNIT_QUEST_CLEAR   = 18;//クエストクリア
	public const int UNIT_ACTIVE_SKILL_A= 19;//発動_通常1
	public const int UNIT_ACTIVE_SKILL_B= 20;//発動_通常2。本数2本の場合1は19の代わりに鳴らす。
	public const int UNIT_LIMIT_ON      = 21;//限界突破発動
	public const int UNIT_CHAIN_ON      = 22;//チェイン発生。キャラ個別のボイスある場合のみ。
	public const int UNIT_GEAR_BURST    = 23;//ギアバースト演出

	//Skill
	public const int ACTIVE_SKILL_A = 24;//発動_通常1
	public const int ACTIVE_SKILL_B = 25;//発動_通常2。本数2本の場合1は19の代わりに鳴らす。
	public const int LIMIT_ON = 26;//リミット発動。ENEMY-1003専用。

	//intervoice以外はループフラグをつける（下記は暫定）
	public const int VOICE_LOOP = 999;                           //該当SE回帰

	/// <summary>
	/// These are negative, while every cue ID in the class is positive, so a control value can
	/// never collide with a cue number.
	/// </summary>
	public const int STORY_SCRIPT_CONTROL_SOUND_STOP = -1;//BGMやSEの停止
	public const int STORY_SCRIPT_CONTROL_SOUND_PAUSE_ON = -2;//音源を再生中の場合、一時停止
	public const int STORY_SCRIPT_CONTROL_SOUND_PAUSE_OFF = -3;//一時停止している場合、再生
}
