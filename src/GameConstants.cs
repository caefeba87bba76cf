/// <summary>
/// Holds the game's fixed strings and small enums as compile-time constants, and has no methods,
/// state or call order of its own. It covers string keys, scene names, asset paths, atlas sprite
/// names, item IDs, Japanese message text, composite format strings and int-backed enums. Each
/// field is const, so its value is copied into the code that reads it when that code is compiled,
/// and a changed value reaches another assembly only after that assembly is rebuilt.
/// DOWNLOAD_PROGRESS and GACHA_PEEPING_CLICK end in a separator and act as prefixes that a suffix
/// completes. Items such as {0} are filled by string.Format, and &lt;size&gt; and &lt;color&gt; are
/// Unity rich-text tags.
/// </summary>
public static class PlayerPrefsConstants
{
    /// <summary>iOSログイン選択</summary>
    public const string IOS_ACCOUNT_SELECT = "iOS-Account-Select";

    /// <summary>DMMの ViewerID</summary>
    public const string TORVATRA_VIEWER_ID = "ViewerId";

    /// <summary>インストール日時</summary>
    public const string INSTALL_DATE = "install_date";

    /// <summary>最終リアクション日時(ログイン・課金)</summary>
    public const string LEAVE_DATE = "leave_date";

    /// <summary>ユーザーID</summary>
    public const string USER_ID = "user_id";

    /// <summary>共通利用ユーザーID</summary>
    public const string COMMON_USER_ID = "common_user_id";

    /// <summary>デバイストークン</summary>
    public const string DEVICE_TOKEN = "device_token";

    /// <summary>音量・全体のオフセット</summary>
    public const string VOLUME_MASTER = "sound_master";

    /// <summary>音量・BGMのオフセット</summary>
    public const string VOLUME_BGM = "sound_bgm";

    /// <summary>音量・UI等のオフセット</summary>
    public const string VOLUME_SYSTEM = "sound_system";

    /// <summary>音量・ボイスのオフセット</summary>
    public const string VOLUME_VOICE = "sound_voice";

    /// <summary>前回プレイしたクエストタイプ設定</summary>
    public const string QUEST_TYPE_ID = "quest_type_id";

    /// <summary>前回プレイしたクエストの章設定(マテリアルクエストとキャラクタークエスト)</summary>
    public const string QUEST_CHAPTER_ID = "quest_chapter_id";

    /// <summary>前回プレイしたクエストで使用したデッキID設定</summary>
    public const string QUEST_DECK_ID = "quest_deck_id";

    /// <summary>バトル Auto</summary>
    public const string BATTLE_AUTO = "battle_auto";

    /// <summary>バトル Auto スキル</summary>
    public const string BATTLE_AUTO_SKILL = "battle_auto_skill";

    /// <summary>バトル Auto SP</summary>
    public const string BATTLE_AUTO_SP = "battle_auto_sp";

    /// <summary>グラフィックレベル</summary>
    public const string QUALITY_LEVEL = "quality_level";

    /// <summary>SP/スキル時のカットインのON/OFF</summary>
    public const string BATTLE_CUT_IN = "battle_cutin";

    /// <summary>前回アップデートが走った日時</summary>
    public const string DOWNLOAD_LAST_UPDATE = "last_update";

    /// <summary>ダウンロード進捗状況設定（マスタデータ別）</summary>
    public const string DOWNLOAD_PROGRESS = "DLProg-";

    /// <summary>カスタマイズメニュー(チュートリアル)スキップ</summary>
    public const string TUTORIAL_CUSTOM = "tutorial_custom";

    /// <summary>パーティ編成(チュートリアル)スキップ</summary>
    public const string TUTORIAL_PARTY = "tutorial_party";

    /// <summary>ガチャラインナップ拡大ON/OFF</summary>
    public const string GACHA_PEEPING = "gacha_peeping";

    /// <summary>ガチャラインナップがクリックされたか(ラインナップ名は後ろに付いてくるのでプレフィックスのみ)</summary>
    public const string GACHA_PEEPING_CLICK = "gacha_peeping_click_";
}
/// <summary>
/// Each of the 17 values repeats its own field name exactly, so nameof(SCENE_HOME) equals
/// SCENE_HOME. String == is ordinal and case-sensitive, so "scene_home" would not match; a new
/// entry that follows the pattern stays distinct as long as its field name is new.
/// </summary>
public static class SceneConstants
{
    /// <summary>スタート画面</summary>
    public const string SCENE_START = "SCENE_START";
    /// <summary>オープニング</summary>
    public const string SCENE_OPENING = "SCENE_OPENING";
    /// <summary>データDL</summary>
    public const string SCENE_DOWNLOAD = "SCENE_DOWNLOAD";
    /// <summary>ホーム</summary>
    public const string SCENE_HOME = "SCENE_HOME";
    /// <summary>プロフィール</summary>
    public const string SCENE_PROFILE = "SCENE_PROFILE";
    /// <summary>フレンド</summary>
    public const string SCENE_FRIEND = "SCENE_FRIEND";
    /// <summary>ミッション</summary>
    public const string SCENE_MISSION = "SCENE_MISSION";
    /// <summary>プレゼント</summary>
    public const string SCENE_PRESENT = "SCENE_PRESENT";
    /// <summary>ヘルプ</summary>
    public const string SCENE_HELP = "SCENE_HELP";
    /// <summary>クエスト</summary>
    public const string SCENE_QUEST = "SCENE_QUEST";
    /// <summary>バトル</summary>
    public const string SCENE_BATTLE = "SCENE_BATTLE";
    /// <summary>ストーリー</summary>
    public const string SCENE_STORY = "SCENE_STORY";
    /// <summary>デッキ編成</summary>
    public const string SCENE_DECK = "SCENE_DECK";
    /// <summary>武器強化</summary>
    public const string SCENE_STRENGTH = "SCENE_STRENGTH";
    /// <summary>一覧 所持ギア</summary>
    public const string SCENE_LIST = "SCENE_LIST";
    /// <summary>図鑑</summary>
    public const string SCENE_COLLECTION = "SCENE_COLLECTION";
    /// <summary>ガチャ</summary>
    public const string SCENE_GACHA = "SCENE_GACHA";
}
/// <summary>
/// These are paths for Unity's loaders. Entries in the first region sit in a Resources folder and
/// are given relative to it, without a file extension. Everything after the second #region belongs
/// to the externally bundled group, including the prefab paths after the battle block, because the
/// last #endregion is the one that closes that region. Values such as "frame_", "frame_rare_",
/// "rare_", "global_attribute_", "global_weaponicon_", "circle_" and "gacha_money_type_" are
/// sprite-name prefixes inside an atlas rather than paths; a suffix is appended, e.g. "rare_" plus
/// "1" gives "rare_1". ATLAS_QUEST_EVENT_RANK_ICON is a format string, and string.Format with 3
/// yields "ranking_3". The space in TORVATRA_DXP is part of the path.
/// </summary>
public static class ResourcesConstants
{
    #region  外部バンドルされないResourcesフォルダ内のリソース

    /// <summary>通信管理クラス</summary>
    public const string HTTP_MANAGER = "Prefab/Common/HttpManager";

    /// <summary>クリック・長押しイベント管理クラス</summary>
    public const string CLICK_MANAGER = "Prefab/Common/ClickManager";

    /// <summary>共通カメラ</summary>
    public const string COMMON_CAMERA = "Prefab/Common/CommonCamera";

    /// <summary>ローディング画面</summary>
    public const string CANVAS_LOADING = "Prefab/Common/CanvasLoading";

    /// <summary>CRI サウンドライブラリ</summary>
    public const string CRIWARE = "Prefab/CriWare/CRIWARE";

    /// <summary>CRI 初期設定</summary>
    public const string CRIWARE_INITIALIZER = "Prefab/CriWare/CriWareLibraryInitializer";

    /// <summary>CRI エラー管理</summary>
    public const string CRIWARE_HANDLER = "Prefab/CriWare/CriWareErrorHandler";

    /// <summary>CRI サウンドオブジェクト</summary>
    public const string CRIWARE_MANAGER = "Prefab/CriWare/CriSoundManager";

    /// <summary>TORVATRA DXPバナー</summary>
    public const string TORVATRA_DXP = "TORVATRA/Prefabs/Dxp Banner";

    /// <summary>DMMナビゲーション バナー</summary>
    public const string TORVATRA_NAVI = "Prefab/Common/NavigationDrawer";

    /// <summary>USE IAPプラグインクラス</summary>
    public const string UNITY_IAP = "Prefab/Common/UnityIapHelper";

    /// <summary>TORVATRA OLG ID SDK</summary>
    public const string TORVATRA_OLGID = "Prefab/Common/TorvatraOlgIdSDK";

    /// <summary>共通背景地</summary>
    public const string COMMON_BG = "MainTexture/Global/common_bg";

    /// <summary>機能 ストーリー再生IDTextbox</summary>
    public const string STORY_DEBUG = "Prefab/Common/StoryIdInputView";

    #endregion


    #region  外部バンドルのリソース

    /// <summary>フォントアセット</summary>
    public const string FONT_STD_W4 = "Font/NtMotoyaAporoStd-W4";

    /// <summary>バトルフォントアセット</summary>
    public const string BATTLE_FONT_DAMAGE_G = "Font/lgfont_damage_g";

    /// <summary>バトルフォントアセット</summary>
    public const string BATTLE_FONT_DAMAGE_Y = "Font/lgfont_damage_y";

    /// <summary>バトルフォントアセット</summary>
    public const string BATTLE_FONT_DAMAGE_B = "Font/lgfont_damage_b";

    /// <summary>バトルフォントアセット</summary>
    public const string BATTLE_FONT_DAMAGE_R = "Font/lgfont_damage_r";

    /// <summary>バトルフォントアセット</summary>
    public const string BATTLE_FONT_DAMAGE_W = "Font/lgfont_damage_w";

    /// <summary>設定・音量ON画像</summary>
    public const string SOUND_ON = "MainTexture/Common/sound_button_on";

    /// <summary>設定・音量OFF画像</summary>
    public const string SOUND_OFF = "MainTexture/Common/sound_button_off";

    #region 共通の素材

    /// <summary>Atlas・共通</summary>
    public const string ATLAS_COMMON = "MainTexture/Common/CommonAtlas";

    /// <summary>Atlas・フレーム</summary>
    public const string ATLAS_COMMON_FRAME = "frame_";

    /// <summary>Atlas・フレーム</summary>
    public const string ATLAS_COMMON_FRAME_RARITY = "frame_rare_";

    /// <summary>Atlas・レアリティ</summary>
    public const string ATLAS_COMMON_RARITY = "rare_";

    /// <summary>Atlas・共通 Parts</summary>
    public const string ATLAS_PARTS_COMMON = "MainTexture/Common/CommonPartsAtlas";

    /// <summary>Atlas・属性</summary>
    public const string ATLAS_ATTRIBUTE = "MainTexture/Common/AttributeAtlas";

    /// <summary>Atlas・属性</summary>
    public const string ATLAS_ATTRIBUTE_FILE_PATH = "global_attribute_";

    #endregion

    #region ガチャ

    /// <summary>Atlas・ガチャ</summary>
    public const string ATLAS_GACHA = "MainTexture/GachaScene/GachaAtlas";

    /// <summary>Atlas・ガチャ 武器アイコン</summary>
    public const string ATLAS_GACHA_WEAPON_FILE_PATH = "global_weaponicon_";

    /// <summary>Atlas・ガチャ ガチャ確認ポップアップ</summary>
    public const string ATLAS_GACHA_CIRCLE_PATH = "gacha_circle";

    /// <summary>Atlas・ガチャ ガチャ演出</summary>
    public const string ATLAS_GACHA_EFFECT_CIRCLE_PATH = "circle_";

    /// <summary>Atlas・ガチャ ステップガチャアイコン</summary>
    public const string ATLAS_GACHA_STEP = "gacha_btn_step";

    /// <summary>Atlasラストステップアイコン</summary>
    public const string ATLAS_GACHA_LAST = "gacha_btn_last";

    /// <summary>Atlas マネー画像（円）</summary>
    public const string ATLAS_GACHA_MONEY_YEN = "point_jpy";

    /// <summary>Atlas マネー画像（DMMポイント）</summary>
    public const string ATLAS_GACHA_MONEY_TORVATRA_POINT = "point_torvatra";

    /// <summary>Atlas マネー画像（コイン）</summary>
    public const string ATLAS_GACHA_MONEY_MOBA_COIN = "point_ymg";

    /// <summary>Atlasマネー画像(ハンコイン)</summary>
    public const string ATLAS_GACHA_MONEY_HANCOIN = "point_hng";

    /// <summary>Atlas マネー種類名</summary>
    public const string ATLAS_GACHA_MONEY_TYPE = "gacha_money_type_";
    #endregion

    #region イベント

    /// <summary>Atlasイベント</summary>
    public const string ATLAS_QUEST_EVENT = "MainTexture/QuestScene/QuestEventAtlas";

    /// <summary>ランキングアイコン</summary>
    public const string ATLAS_QUEST_EVENT_RANK_ICON = "ranking_{0}";
    #endregion

    #region バトル

    /// <summary>Atlasメニューステータス一覧</summary>
    public const string ATLAS_BATTLE_MENU_STATUS_LIST = "MainTexture/BattleScene/battle_menu_parameter_listbg";

    /// <summary>Atlasスプライト名:メニューステータス一覧</summary>
    public const string ATLAS_BATTLE_MENU_STATUS_LIST_SPRITE = "battle_menu_parameter_listbg_0";

    /// <summary>Atlasメニューステータス選択中</summary>
    public const string ATLAS_BATTLE_MENU_STATUS_SELECT = "MainTexture/BattleScene/battle_menu_parameter_selectbg";

    /// <summary>Atlasスプライト名:メニューステータス選択中</summary>
    public const string ATLAS_BATTLE_MENU_STATUS_SELECT_SPRITE = "battle_menu_parameter_selectbg_0";

    /// <summary>バトルチュートリアル吹き出し_1_1</summary>
    public const string BATTLE_TUTORIAL_1_1 = "MainTexture/Tutorial/battle_tutorial_1_1";

    /// <summary>バトルチュートリアル吹き出し_1_2</summary>
    public const string BATTLE_TUTORIAL_1_2 = "MainTexture/Tutorial/battle_tutorial_1_2";

    /// <summary>バトルチュートリアル吹き出し_1_3</summary>
    public const string BATTLE_TUTORIAL_1_3 = "MainTexture/Tutorial/battle_tutorial_1_3";

    /// <summary>バトルチュートリアル吹き出し_2_1</summary>
    public const string BATTLE_TUTORIAL_2_1 = "MainTexture/Tutorial/battle_tutorial_2_1";

    /// <summary>バトルチュートリアル吹き出し_2_2</summary>
    public const string BATTLE_TUTORIAL_2_2 = "MainTexture/Tutorial/battle_tutorial_2_2";

    /// <summary>モンスター情報</summary>
    public const string BATTLE_MONSTER = "Prefab/Battle/MonsterInfo";

    /// <summary>バトル 攻撃ダメージ</summary>
    public const string BATTLE_DAMAGE = "Prefab/Battle/BattleDamage";

    /// <summary>バトル 攻撃ダメージ情報UI</summary>
    public const string BATTLE_DAMAGE_UI = "Prefab/Battle/BattleDamageUI";

    /// <summary>バトル ステート情報</summary>
    public const string BATTLE_STATE = "Prefab/Battle/BattleState";

    /// <summary>バトル ステートアイコン</summary>
    public const string BATTLE_STATE_ICON = "Prefab/Battle/BattleStateIcon";

    /// <summary>バトル ステータス情報</summary>
    public const string BATTLE_STATUS_PANEL = "Prefab/Battle/BattleStatusPanel";

    /// <summary>バトル報酬Panel</summary>
    public const string BATTLE_REWARD_PANEL = "Prefab/Battle/BattleRewardPanel";

    /// <summary>バトル報酬情報</summary>
    public const string BATTLE_SCORE_INFO = "Prefab/Battle/BattleScoreInfo";

    /// <summary>バトルチェイン演出エフェクト</summary>
    public const string BATTLE_CHAIN = "SPARKGEAR/BattleChain";

    #endregion

    /// <summary>灰色対象除外指定マテリアル</summary>
    public const string GRAY_MATERIAL = "Material/DefultGray";

    /// <summary>ポーズ中のぼかし効果</summary>
    public const string PAUSE_BLUR_MATERIAL = "Material/BattlePauseBlur";

    /// <summary>ホーム ログインボーナスアイテム</summary>
    public const string LOGIN_BONUS_ITEM = "Prefab/Home/LoginBonusItem";

    /// <summary>キープボーナスアイテム</summary>
    public const string LOGIN_KEEP_BONUS_ITEM = "Prefab/Home/LoginKeepBonusItem";

    /// <summary>ホーム 友情ポイントボーナスアイテム</summary>
    public const string LOGIN_FRIEND_BONUS_ITEM = "Prefab/Home/LoginFriendBonusItem";

    /// <summary>ホーム バナー</summary>
    public const string HOME_BANNER_IMAGE = "Prefab/Home/HomeBannerImage";

    /// <summary>ガチャ ピックアップイメージPrefab</summary>
    public const string GACHA_PICKUP_IMAGE = "Prefab/Gacha/PickupItemImage";

    /// <summary>ガチャ ピックアップムービーPrefab</summary>
    public const string GACHA_PICKUP_MOVIE = "Prefab/Gacha/PickupItemMovie";

    /// <summary>ストーリー スパインPrefab</summary>
    public const string STORY_SPINE_PREFAB = "Prefab/Story/SpineSkeletonGraphicPrefab";

    /// <summary>ストーリー 分岐メッセージPanel Prefab</summary>
    public const string STORY_BRANCH_MESSAGE_PANEL = "Prefab/Story/BranchMessagePanel";

    #endregion
}
/// <summary>
/// Item IDs are digit strings, not numbers, so under string == they match only identical text:
/// "04040001" would not equal QUEST_BOOST_ITEM_ID. The other members are display text, and some are
/// built from two adjacent literals that the compiler joins into one constant. With string.Format,
/// QUEST_AP_COUNT_TEXT_FORMAT and 30, 50 gives "30 &gt; 50", and QUEST_AP_SHORT_DESCRIPTION wraps
/// both {0} and {1} in a #ffa200 color tag. QUEST_EVENT_DETAIL_ITEM_COUNT names its items in
/// reverse, so arguments a, b, c, d print as "d c b a" after the small x, and passing fewer than
/// four throws FormatException.
/// </summary>
public static class QuestConstants
{
    /// <summary>ブーストアイテムID</summary>
    public const string QUEST_BOOST_ITEM_ID = "4040001";

    /// <summary>AP回復剤小ID</summary>
    public const string QUEST_AP_RECOVER_10_ITEM_ID = "4030002";

    /// <summary>スタミナ回復剤中ID</summary>
    public const string QUEST_AP_RECOVER_HALF_ITEM_ID = "4030003";

    /// <summary>スタミナ回復剤大ID</summary>
    public const string QUEST_AP_RECOVER_FULL_ITEM_ID = "4030001";

    /// <summary>スタミナ回復数表記フォーマット</summary>
    public const string QUEST_AP_COUNT_TEXT_FORMAT = "{0} > {1}";

    /// <summary>ブーストアイテム説明文</summary>
    public const string QUEST_BOOST_ITEM_DESCTIPTION = "{0}を消費してこのバトルに限り下記取得を50%アップ。\n" +
                                                       "プレイヤー経験値・キャラクター経験値・ドロップアイテム・ゴールド";

    /// <summary>AP回復剤不足時文言</summary>
    public const string QUEST_AP_SHORT_DESCRIPTION = "「<color=#ffa200>{0}</color>」を開始するには\n" +
                                                     "APが<color=#ffa200>{1}</color>足りません。";

    /// <summary>マテリアルクエストタイトル</summary>
    public const string QUEST_MATERIAL_TITLE = "■ マテリアルクエスト-素材を集めてギアやキャラクターを強化しましょう-";

    /// <summary>ボスクエストクエストタイトル</summary>
    public const string QUEST_BOSS_TITLE = "■ ボスクエスト-強敵に勝利し、特別なギアを手に入れましょう-";

    /// <summary>キャラクタークエストタイトル</summary>
    public const string QUEST_CHARACTER_TITLE = "■ キャラクタークエスト";

    /// <summary>イベントクエストタイトル</summary>
    public const string QUEST_EVENT_TITLE = "■ イベントクエスト";

    /// <summary>パーティ編成デッキ名</summary>
    public const string QUEST_PARTY_DECK_NUM = "<size=50>PARTY</size> {0}";

    /// <summary>クエストイベント出現アイテムの個数</summary>
    public const string QUEST_EVENT_DETAIL_ITEM_COUNT = "<size=35>x</size> {3} {2} {1} {0}";

    /// <summary>ランキング内容</summary>
    public const string QUEST_EVENT_RANKING_TITLE = "{0} ランキング（{1}）";

    /// <summary>報酬一覧のタイトル名</summary>
    public const string QUEST_EVENT_REWARD_TITLE = "{0} 報酬一覧";

    /// <summary>ボスクエスト解放条件</summary>
    public const string QUEST_EVENT_BOSS_OPEN = "ボスクエストはメインストーリー2章5-8をクリアすることで解放されます";
}
/// <summary>
/// Declared order is not value order: SELF is 0, ONE is 1 and ALL is 9. Enum.GetValues and
/// Enum.GetNames sort by value, so they list SELF, ONE, ALL.
/// </summary>
public enum RangeTypeNormal
{
    /// <summary>
    /// Zero, so default(RangeTypeNormal) and any field never assigned read as SELF.
    /// </summary>
    SELF = 0,
    /// <summary>
    /// Nine leaves 2 to 8 unnamed. Casting one of those ints to this enum still compiles and runs,
    /// and ToString then gives only the digits, e.g. "5".
    /// </summary>
    ALL = 9,
    /// <summary>
    /// Declared last, yet it sorts between SELF and ALL because enum listings follow value.
    /// </summary>
    ONE = 1,
}
public static class MessageConstants
{

    /// <summary>LV表示</summary>
    public const string LABEL_LV = "Lv";

    /// <summary>コア表記</summary>
    public const string STONE_NAME = "CORE";

    /// <summary>ゴールド表記</summary>
    public const string GOLD_NAME = "GOLD";

    /// <summary>購入確認文言</summary>
    public const string MESSAGE_BUY_CONFIRM = "購入確認";

    /// <summary>購入完了</summary>
    public const string MESSAGE_BUY_COMPLETE = "購入が完了しました";

    /// <summary>購入失敗</summary>
    public const string MESSAGE_BUY_FAILD = "購入に失敗しました";

    /// <summary>ハンコイン情報の取得に失敗</summary>
    public const string MESSAGE_FAILD_HANCOIN = "ハンコイン情報が取得できませんでした\n再度、実行をお試しください";

    /// <summary>支払い不可端末</summary>
    public const string MESSAGE_BUY_DEVICE_FAILD = "この端末では購入することが出来ません";

    /// <summary>MESSAGE_PARTY</summary>
    public const string MESSAGE_PARTY = "PARTY";

    /// <summary>パーセント</summary>
    public const string PERCENTAGE = "%";

    /// <summary>エン</summary>
    public const string ENMARK = "¥";

    /// <summary>アンダーバー</summary>
    public const string UNDER_BAR = "_";

    /////// ヘッダー表記 ///////

    /// <summary>スタミナフォーマット</summary>
    public const string HEADER_STAMINA_TIME = "{0}:{1}";

    /// <summary>スタミナフォーマット</summary>
    public const string HEADER_STAMINA = "{0}<size=32>/{1}</size>";

    /// <summary>有償石フォーマット</summary>
    public const string HEADER_CHARGE = "有償 : ";

    /// <summary>無料石フォーマット</summary>
    public const string HEADER_FREE = "無償 : ";

    /////// メッセージボックス ///////

    /// <summary>開発中メッセージ</summary>
    public const string DEVELOPMENT_MESSAGE = "開発中・・・";

    /// <summary>各種ボタンメッセージ</summary>
    public const string BUTTON_OK = "OK";

    /// <summary>キャンセルボタンメッセージ</summary>
    public const string BUTTON_CANCEL = "キャンセル";

    /// <summary>スキップボタンメッセージ</summary>
    public const string BUTTON_SKIP = "Skip";

    /// <summary>確認メッセージ</summary>
    public const string MESSAGE_CONFIRM = "確認";

    /// <summary>登録メッセージ</summary>
    public const string ENTRY_CONFIR_MMESSAGE = "登録が完了しました";

    /// <summary>通信障害のご連絡メッセージ</summary>
    public const string NETWORK_ERROR_MESSAGE = "通信状態をご確認の上\n再度お試しください";

    /// <summary>データ取得エラー</summary>
    public const string CONECTION_ERROR = "データ取得エラー";

    /// <summary>データ取得失敗</summary>
    public const string CONECTION_ERROR_MESSAGE = "データの取得に失敗しました\n\n通信状態をご確認の上\n再度お試しください";

    /// <summary>周期的な更新で通信タイムアウトすると表示される</summary>
    public const string CONECTION_TIMEOUT = "通信接続が切れました\nリトライを行いますか？";

    /// <summary>TORVATRA NET ID認証エラー</summary>
    public const string TORVATRA_LOGIN_ERROR = "DMMのログインに失敗しました\nご確認の上、再度お試しください";

    /// <summary>データが見つからない場合のメッセージ</summary>
    public const string DATA_NOT_FOUND_MESSAGE = "取得データが見つかりません";

    /// <summary>リソースが見つからない場合</summary>    
    public const string BINARY_NOT_FOUND_MESSAGE = "再生データが見つかりません\nキャンセルでスキップすることができます";

    /// <summary>送信情報異常</summary>
    public const string SEND_PARAM_ERROR = "正常に情報が送信されませんでした";

    /// <summary>ファイルの保存失敗</summary>
    public const string SAVE_FILE_ERROR = "ファイルのダウンロードまたは保存に\n失敗しました\n起動画面に戻ります";

    /// <summary>クライアント版数でエラー</summary>
    public const string APPLICATION_ERROR = "このアプリでは起動できません";

    /// <summary>DMMアカウント引き継ぎエラー</summary>
    public const string TORVATRA_TRACEFAR_ERROR = "DMMアカウントのゲーム情報は\n引き継ぐことが出来ません";

    /// <summary>アップデート失敗</summary>
    public const string UPDATE_FILE = "ファイルの更新がありました\nスタート画面に戻ります";

    /// <summary>アップデート完了</summary>
    public const string UPDATE_FINISH = "登録が完了しました";

    /// <summary>入力文字・禁止</summary>
    public const string INPUT_TEXT_ERROR = "使用できない文字が含まれています";

    /// <summary>入力文字・長さ</summary>
    public const string INPUT_TEXT_LENGTH_ERROR = "2文字以上12文字以内で\n入力してください";

    /// <summary>キャッシュ削除クリア時の文言(ボタン)</summary>
    public const string LOCAL_DATA_DELETE_BUTTON = "キャッシュ削除";

    /// <summary>キャッシュ削除クリア時の文言(ポップアップ)</summary>
    public const string LOCAL_DATA_DELETE = "端末に保存されたファイルを削除します\n※ゲームデータは削除されません";

    /// <summary>キャッシュ削除完了メッセージ</summary>
    public const string LOCAL_DATA_DELETE_FINISH = "キャッシュファイルが削除されました";

    /// <summary>一覧の抽出設定初期化時</summary>
    public const string FILTER_SETTING_RESET = "設定を初期化してよろしいですか？";

    /// <summary>一覧にキャラがいない時</summary>
    public const string LIST_NOHAVE_UNIT = "表示可能なキャラクターがいません";

    /// <summary>一覧にギアがいない時</summary>
    public const string LIST_NOHAVE_WEAPON = "表示可能なギアがありません";

    /// <summary>一覧にアイテムがない時</summary>
    public const string LIST_NOHAVE_ITEM = "表示可能なアイテムがありません";

    /////// ホーム ///////

    /// <summary>引き継ぎ文言</summary>
    public const string DATA_COPY_COFIRM = "データの引き継ぎを行います\n引き継ぎを行うと現在のゲーム情報ではプレイできなくなりますのでご注意ください";

    /// <summary>引き継ぎ文言</summary>
    public const string DATA_COPY_INPUT_COFIRM = "引き継ぎコードまたはパスワードの入力をご確認ください";

    /// <summary>引き継ぎ文言</summary>
    public const string DATA_COPY_COMPLETE = "引き継ぎが完了しました";

    /// <summary>パスワード更新文言</summary>
    public const string DATA_COPY_PASS_COFIRM = "パスワードは4文字の英数字で\n入力してください";

    /// <summary>パスワード更新文言</summary>
    public const string DATA_COPY_PASS_ENTRY = "パスワードを登録します";

    /// <summary>パスワード更新文言</summary>
    public const string DATA_COPY_PASS_UPDATE = "パスワードを更新します";

    /// <summary>更新前更新警告文言</summary>
    public const string DATA_COPY_WARNING = "引き継ぎコードとパスワードは\n必ずメモをして大切に保管してください\n\n保管の際は第三者に知られないよう注意してください";

    /////// お問い合わせ ///////

    /// <summary>メッセージ送信文言</summary>
    public const string INQUIRY_SEND_BUTTON = "メッセージ送信";

    /// <summary>送信確認メッセージ</summary>
    public const string INQUIRY_SEND_CONFIRM = "メッセージを送信しますか？";

    /// <summary>入力内容不備時メッセージ</summary>
    public const string INQUIRY_INPUT_COFIRM = "入力内容に問題あるため送信できません\n<color=#ffa200>メールアドレス・メッセージ文字数</color>をご確認ください";

    /// <summary>チュートリアル確認文言</summary>
    public const string TUTORIAL_CONFiRM = "チュートリアル";

    /// <summary>オープニング確認文言</summary>
    public const string TUTORIAL_MOVIE = "オープニングムービーを\n再生しますか？";

    /// <summary>オープニングスキップ確認文言</summary>
    public const string TUTORIAL_MOVIE_SKIP = "オープニングをムービーを\nスキップしますか？";

    /// <summary>オープニング失敗</summary>
    public const string TUTORIAL_MOVIE_LOAD_ERROR = "ムービーの取得に失敗しました\n次へスキップします";

    /// <summary>オープニング失敗2</summary>
    public const string TUTORIAL_ERROR = "情報の取得に失敗しました";

    /// <summary>データDL文言</summary>
    public const string DOWNLOAD_CONFiRM = "をダウンロードします\n\n通信環境により\n多少時間がかかる場合がございます\n安定した環境でダウンロードすることを\nお勧めします";

    /// <summary>データDL文言(読み込み)</summary>
    public const string LOADING_STATUS = "Downloading({0}/{1})";

    /// <summary>データDL文言(ファイルチェック中)</summary>
    public const string LOADING_CHECK = "File Check OK.";

    /// <summary>データDL文言(WebGL読み込み)</summary>
    public const string LOADING_STATUS_WEBGL = "File Loading({0}/{1})";

    /// <summary>データDL文言(WebGLファイルチェック中)</summary>
    public const string LOADING_CHECK_WEBGL = "File load Finish.";

    /// <summary>ローディング用文言</summary>
    public const string LOADING_PROGRESS = "{0}<size=30>.{1}%</size>";

    /////// ログインボーナス///////

    /// <summary>周回表記</summary>
    public const string LOGIN_WEEK_COUNT = "周目";

    /// <summary>日付表記</summary>
    public const string LOGIN_DATE_COUNT = "通算ログイン{0}日目";

    /// <summary>1日目冒頭</summary>
    public const string LOGIN_FIRST_MSG = "{0}さん、おかえりなさい\n";

    /// <summary>2日目以降冒頭</summary>
    public const string LOGIN_BONUS_MSG = "今日は{0}をプレゼントしちゃいます";

    /// <summary>特殊ボーナスの場合</summary>
    public const string LOGIN_SPECIAL_MSG = "{0}として特別に{1}もプレゼントしちゃいますね";

    /// <summary>次回ボーナス予告</summary>
    public const string LOGIN_NEXT_MSG = "明日は{0}をプレゼントするわ\nたのしみに待っててね";

    /// <summary>フレンドサポートボーナス進捗</summary>
    public const string LOGIN_FRIEND_SUPPORT_GET_MESSAGE = "あと{0}回フレンドをサポートすると報酬GET!!";

    /// <summary>サポート回数</summary>
    public const string LOGIN_FRIEND_SUPPORT_COUNT = "{0}回";

    /////// プレゼント ///////

    /// <summary>プレゼント</summary>
    public const string GIFT_TITLE = "プレゼント内容";

    /// <summary>プレゼント</summary>
    public const string GIFT_RECEIVE = "\n上記を受け取りました";

    /// <summary>プレゼント更新</summary>
    public const string GIFT_UPDATE = "プレゼントを受け取りました";

    /// <summary>プレゼント更新失敗</summary>
    public const string GIFT_NONE = "<size=35>所持上限のため受け取れませんでした\n拡張または消費後に受け取りを行ってください</size>\n\n";

    /// <summary>シリアルコード入力成功時</summary>
    public const string SERIAL_COPMLETE = "報酬を受け取りました";

    //シンプルプレゼント
    /// <summary>受取報酬がない場合</summary>
    public const string GIFT_REWARD_NONE = "受取り可能な報酬がありません";

    /// <summary>件数</summary>
    public const string GIFT_NUBER_UNIT = "件の";

    /// <summary>受領表記</summary>
    public const string GIFT_ITEM_NAME_RECEIVE = "を受け取りました";

    /// <summary>受領確認表題(単体)</summary>
    public const string GIFT_ONE_CHECK_POPUP_TITLE = "受け取り確認";

    /// <summary>受領確認表題(全件)</summary>
    public const string GIFT_ALL_CHECK_POPUP_TITLE = "一括受け取り確認";

    /// <summary>プレゼント一覧で空白</summary>
    public const string GIFT_EMPTY_MESSAGE = "プレゼントはありません";

    /// <summary>プレゼント履歴一覧で空白</summary>
    public const string GIFT_RECEIVE_HISTORY_MESSAGE = "履歴はありません";

    /////// プロフィール ///////

    /// <summary>名前編集から確定時の文言変更警告</summary>
    public const string NAME_EDIT_CONFIRM = "変更内容がありません\n\n変更は名前を選択することで\n編集することができます";

    /// <summary>名前編集ポップアップ</summary>
    public const string NAME_UPDATE_CONFIRM = "プレイヤー名の\n変更登録をしますか？";

    /// <summary>フッター表記</summary>
    public const string PROFILE_FOOTER_CHANGE_PROFILE = "自分のプロフィールを確認できます";

    /// <summary>フッター表記</summary>
    public const string PROFILE_FOOTER_CHANGE_SUPPORT = "サポートキャラクターを設定できます";

    /// <summary>サポートキャラ設定時の確認文言</summary>
    public const string PROFILE_SET_CHARA_SUPPORT_MESSAGE = "を編成しました";

    /// <summary>無償コア所持数フォーマット</summary>
    public const string PROFILE_CORE_FREE_MONEY = "無償：";

    /// <summary>有償コア所持数フォーマット</summary>
    public const string PROFILE_CORE_CHARGE_MONEY = "有償：";

    /// <summary>合計コア所持数フォーマット</summary>
    public const string PROFILE_CORE_TOTAL_MONEY = "合計：";

    /// <summary>コア所持数の説明文</summary>
    public const string PROFILE_CORE_MONEY_DESCRIPTION = "※コアは無償分から先に消費されます\n※コア購入時に入手したオマケは無償分となります";

    //プロフィール履歴

    /// <summary>履歴一覧でリストが空</summary>
    public const string PROFILE_EMPTY_HISTORY_LIST_MESSAGE = "履歴はありません";

    // プロフィールサポート切り替え

    /// <summary>サポート切替一覧で空</summary>
    public const string PROFILE_EMPTY_SUPPORT_CHARA_LIST_MESSAGE = "設定可能なキャラクターがいません";

    //フレンド

    /// <summary>フレンド最終ログインフォーマット</summary>
    public const string LAST_LOGIN_DATE = "最終ログイン";

    /// <summary>フレンドフレンドID検索エラー</summary>
    public const string FRIEND_SEARCH_INPUT_ERROR = "USER IDを入力してください";

    /// <summary>フレンドフレンドID検索エラー</summary>
    public const string FRIEND_SEARCH_NONE = "対象のプレイヤーは\n見つかりませんでした";

    /// <summary>フレンドフレンド申請</summary>
    public const string FRIEND_APPLY = "フレンド申請しました";

    /// <summary>フレンドフレンド申請</summary>
    public const string FRIEND_ENTRY = "フレンドの登録をしました";

    /// <summary>フレンドフレンド申請解除確認</summary>
    public const string FRIEND_CONFIRM_DELETE = "フレンドを解除してよろしいですか？";

    /// <summary>フレンドフレンド申請解除</summary>
    public const string FRIEND_DELETE = "フレンドの解除をしました";

    /// <summary>フレンド申請取り消し確認</summary>
    public const string FRIEND_CONFIRM_APPLY_CANCEL = "フレンド申請を取り消しますか？";

    /// <summary>フレンド申請取り消し</summary>
    public const string FRIEND_APPLY_CANCEL = "フレンド申請を取り消しました";

    /// <summary>フレンドフレンド申請拒否確認</summary>
    public const string FRIEND_CONFIRM_REQUEST_CANCEL = "フレンド申請を却下して\nよろしいですか？";

    /// <summary>フレンドフレンドNGリクエスト</summary>
    public const string FRIEND_REQUEST_CANCEL = "フレンド申請を却下しました";

    /// <summary>フレンドフレンド申請許可確認</summary>
    public const string FRIEND_PERMISSION_SEND_CONFIRM = "フレンド申請してよろしいですか";

    /// <summary>フレンドフレンド申請承認確認</summary>
    public const string FRIEND_REQUEST_OK_CONFIRM = "フレンド承認してよろしいですか";

    /// <summary>フレンドボーナス告知文言</summary>
    public const string FRIEND_FOOTER_UNLOCK_NUMBER_TOTAL_RANK = "フレンドにサポートデッキを使用すると" + "ボーナスがもらえます";

    /// <summary>ユーザーフッター</summary>
    public const string FRIEND_FOOTER_SENDING_USER = "フレンド申請中のユーザーを管理できます";

    /// <summary>受信ユーザーフッター</summary>
    public const string FRIEND_FOOTER_RECEIVE_USER = "申請を承認するとフレンドになることができます";

    /// <summary>申請ユーザーフッター</summary>
    public const string FRIEND_FOOTER_SEARCH = "ユーザーIDで検索しフレンド申請を送ることができます";

    /// <summary>フレンドフッター</summary>
    public const string FRIEND_FOOTER_CHECK_SUPPORT = "サポートキャラクター情報を確認できます";

    //各種リスト

    /// <summary>フレンドリスト一覧で空白</summary>
    public const string FRIEND_EMPTY_LIST_MESSAGE = "該当するプレイヤーがいません";

    /////// ミッション ///////

    /// <summary>ミッション達成なしメッセージ</summary>
    public const string MISSION_REWARD_NONE = "受取り可能な報酬がありません";

    /// <summary>ミッションチュートリアル用</summary>
    public const string MISSION_GUIDE = "毎日いろいろな依頼がはいってくるよ\n達成すると貴重品がもらえたりするから頑張ろうね！";

    /// <summary>ミッションチュートリアル用</summary>
    public const string MISSION_COMPLETE = "達成したミッションがあるよ！\n" + "報酬が貰えるから受け取ってね";

    /// <summary>ミッション見出し</summary>
    public const string MISSION_TITLE_TEXT = "■ミッション";

    /// <summary>フッター表記</summary>
    public const string MISSION_FOOTER_DESCRIPTION = "進行中のミッションを確認できます";

    /// <summary>ミッション一覧で空白</summary>
    public const string MISSION_EMPTY_LIST_MESSAGE = "挑戦可能なミッションはありません";

    /////// 一覧画面 ///////

    /// <summary>ロック確認メッセージ</summary>
    public const string ITEM_LOCK_ON_CONFIRM = "対象の保護をしますか？\n保護をすると合成・売却などの\n対象から外れます";

    /// <summary>ロック解除確認メッセージ</summary>
    public const string ITEM_LOCK_OFF_CONFIRM = "対象の保護を解除しますか？";

    /// <summary>所持ギア一覧で空白</summary>
    public const string ITEM_LIST_WEAPON_EMPTY_LIST_MESSAGE = "所持しているギアがありません";

    /// <summary>所持アイテム一覧で空白</summary>
    public const string ITEM_LIST_MATERIAL_EMPTY_LIST_MESSAGE = "所持しているアイテムがありません";

    /// <summary>一括売却該当無し</summary>
    public const string NO_MATCH_SELL_WEAPON = "条件に合う武器がありません";

    /// <summary>ストーリー一覧で空白</summary>
    public const string COLLECTION_EMPTY_STORY_LIST_MESSAGE = "ストーリーはありません";

    /////// バトル ///////

    /// <summary>WAVE表記</summary>
    public const string BATTLE_WAVE = "W A V E {0}";

    /// <summary>TURN表記</summary>
    public const string BATTLE_TURN = "T U R N {0}";

    /// <summary>SPゲージ表記</summary>
    public const string BATTLE_SP_GAUGE = "{0}<size=20>.{1}%</size>";

    /// <summary>AP回復剤数</summary>
    public const string CONTINUE_ITEM_COUNT = "A P 回 復 剤 所 持 数  :  {0}";

    /////// キャラクター、ギア ///////
    /// <summary>強化完了メッセージ</summary>
    public const string LEVELUP_COMPLETE = "強化が完了しました";

    /// <summary>最大到達強化成功メッセージ</summary>
    public const string LEVELUP_LIMIT = "最大レベルに達しています";

    /// <summary>最大到達強化成功メッセージ</summary>
    public const string LEVELUP_LIMIT_ATUO = "最大レベルに達しました";

    /// <summary>最大到達覚醒成功メッセージ</summary>
    public const string AWAKE_LIMIT = "最大まで限界突破しています";

    /// <summary>強化することが出来ません</summary>
    public const string RESOURCES_SHORTAGE = "必要な素材が不足しています";

    /// <summary>未選択</summary>
    public const string REQUEST_SELECTWEAPON = "強化素材を選択してください";

    /// <summary>一括強化該当無し</summary>
    public const string NO_MATCH_STRENGTH_MATERIAL = "条件に合う強化素材がありません";

    /////// 強化 ///////

    /// <summary>スキル強化失敗</summary>
    public const string SKILL_LVUP_FAILED = "強化に失敗しました";

    /////// 強化、ギアセレクト ///////

    /// <summary>所持ギアが一致しない</summary>
    public const string STRENGTH_EMPTY_GEAR_LIST_MESSAGE = "所持しているギアがありません";

    //編成

    /// <summary>組み合わせNG</summary>
    public const string UNIT_GROUP_CHECK = "{0}と{1}は\n同じデッキに編成できません";

    /// <summary>デッキ初期化確認</summary>
    public const string UNIT_DECK_RESET = "先頭のキャラクター以外を\n外してもよろしいですか？";

    /// <summary>デッキ初期化確認</summary>
    public const string WEAPON_DECK_RESET = "デッキからギアを\n全て外してもよろしいですか？";

    //復活画面

    /// <summary>APの回復メッセージ</summary>
    public const string STAMINA_RECOVERY = "APが回復しました。";

    //クエスト画面
    public const string DECK_TRANSITION_MSG = "デッキ編成画面へ遷移しますか？";

    /// <summary>ボスクエストが開放されていないメッセージ</summary>
    public const string DECK_BOSS_LIST_EMPTY = "ストーリーを進めると解放されます";

    /// <summary>イベント未開催メッセージ</summary>
    public const string DECK_EVENT_LIST_EMPTY = "現在、イベントは開催されておりません";

    /// <summary>キャラクタークエストがないメッセージ</summary>
    public const string DECK_CHARACTER_LIST_EMPTY = "キャラクタークエストはありません";

    ///////ストーリー///////

    /// <summary>名前の変換用</summary>
    public const string STORY_REPLACE_USER_NAME = "[username]";

    ///ストーリー音声再生時のダイアログ
    public const string STORY_CONFIRM_VOICE_PLAY = "音声を再生してよろしいですか";

    ///ストーリースキップConfirmタイトル
    public const string STORY_SKIP_TITLE = "あらすじ";

    ///ストーリースキップConfirmメッセージ
    public const string STORY_SKIP_CONFIRM_MESSAGE = "このストーリーをスキップしますか？";

    ///ストーリー読み込み失敗メッセージ
    public const string STORY_LOAD_ERROR = "ストーリーの読み込みに失敗しました";

    ///ストーリー音声再生時のConfirmメッセージ
    public const string STORY_VOICE_CONFIRM_MESSAGE = "ストーリーの音声を再生しますか？";

    /////// ガチャ ///////
    /// <summary>ガチャ購入</summary>
    public const string GACHA_BUY_MSG = "{0}を購入します";

    /// <summary>無料ガチャ</summary>
    public const string GACHA_FREE_MSG = "{0}を\n無料で利用します";

    /// <summary>アイテム使用数メッセージ</summary>
    public const string GACHA_COST_MSG = "消費数:{0} / 所持数:{1}";

    /// <summary>アイテム使用数メッセージ(ハンコイン)</summary>
    public const string GACHA_COST_COIN_MSG = "消費数:{0}\nハンコイン所持数:{1}";

    /// <summary>アイテム使用数不足エラーメッセージ</summary>
    public const string GACHA_COST_ITEM_ERROR = "所持数が不足しています";

    /// <summary>ハンコイン不足エラーメッセージ</summary>
    public const string COST_COIN_ERROR = "所持ハンコインが不足しています";

    /// <summary>ガチャリセット</summary>
    public const string GACHA_RESET_CONFIRM = "リセット確認";

    /// <summary>ガチャリセット</summary>
    public const string GACHA_RESET_TEXT = "{0}ボックス目のリセットが可能です。\n{0}ボックス目\u3000残アイテム数{1}\n\nリセットを行いますか？";

    /// <summary>ガチャリセット</summary>
    public const string GACHA_RESET_COMPLETE = "ボックス内のリセットが完了しました";

    /////// ショップ ///////
    /// <summary>ショップスワップで交換</summary>
    public const string SHOP_BUY_MSG = "で下記のアイテムと交換します";

    /// <summary>外部ストア決済で購入</summary>
    public const string SHOP_BUY_STORE_MSG = "{0}{1}で下記のアイテムを購入します";

    /// <summary>購入後付与先</summary>
    public const string SHOP_BUY_DIRECT = "※購入後は直接付与されます";

    /// <summary>購入後付与先</summary>
    public const string SHOP_BUY_GIFT = "※購入後はプレゼントに付与されます";

    /// <summary>ハンコイン消費文言</summary>
    public const string HANCOIN_ALERT = "\n<color=red>ハンコインを消費します</color>";

    //ヘルプ

    /// <summary>フッター表記</summary>
    public const string HELP_FOOTER_DESCRIPTION = "ゲームに関するヘルプが確認できます";

    //ニュース

    /// <summary>お知らせ一覧ラベル</summary>
    public const string NEWS_TITLE_MESSAGE = "■おしらせ";

    /// <summary>フッター表記</summary>
    public const string NEWS_FOOTER_MESSAGE = "運営からのおしらせを確認できます";

    /// <summary>インフォメーション一覧で空白</summary>
    public const string NEWS_EMPTY_LIST_MESSAGE = "お知らせはありません";
}
/// <summary>
/// No member has an explicit value, so they take 0 to 3 in declared order. Inserting a member above
/// Android renumbers every member after it, which changes the meaning of any value already stored
/// or sent as an integer.
/// </summary>
public enum PlatformType
{
    /// <summary>
    /// Declared first, so Unknown is 0, the value of default(PlatformType) and of any field never
    /// set.
    /// </summary>
    Unknown,
    /// <summary>
    /// Implicitly 1, and it stays 1 only while Unknown remains the single member above it.
    /// </summary>
    WebGL,
    /// <summary>
    /// Implicitly 2. Enum.Parse matches "iOS" only in this exact case unless ignoreCase is passed.
    /// </summary>
    iOS,
    /// <summary>
    /// Implicitly 3, the largest PlatformType value, and ToString gives "Android", so renaming a
    /// member changes any text made from it.
    /// </summary>
    Android,
}
/// <summary>
/// Values are explicit and skip 1 and 5 to 8, so a new member can take one of those numbers without
/// moving the others. Enum.IsDefined(typeof(RequestType), 1) is false.
/// </summary>
public enum RequestType
{
    /// <summary>
    /// Zero, so an unset RequestType reads as Normal.
    /// </summary>
    Normal = 0,
    /// <summary>
    /// Two, with 1 left unnamed between Normal and this member.
    /// </summary>
    JsApi = 2,
    AdrApi = 3,
    /// <summary>
    /// Four ends the contiguous run 2 to 4, and 5 to 8 follow unnamed.
    /// </summary>
    IapApi = 4,
    /// <summary>
    /// Nine, the highest value. A cast from 5 through 8 gives an unnamed RequestType whose ToString
    /// is the digits.
    /// </summary>
    Debug = 9,
}
/// <summary>
/// Values rise 0, 1, 2 in declared order, so relational operators follow that order: RECEIVE &lt;
/// RECEIVED is true, and status &gt;= MissionStatus.RECEIVE holds for both non-NONE members.
/// </summary>
public enum MissionStatus
{
    /// <summary>
    /// Zero and first, so it is the value of an unset MissionStatus.
    /// </summary>
    NONE = 0,
    RECEIVE = 1,
    /// <summary>
    /// The highest member; no value above 2 is named.
    /// </summary>
    RECEIVED = 2
}
/// <summary>
/// Numbering starts at 1, so default(PayItemType), which is 0, matches no member. A field left
/// unset holds that unnamed 0, its ToString is "0", and Enum.IsDefined returns false for it.
/// </summary>
public enum PayItemType
{
    /// <summary>
    /// One, the lowest named value.
    /// </summary>
    Money = 1,
    ShopItem = 2,
    /// <summary>
    /// Three, the highest PayItemType.
    /// </summary>
    GachaItem = 3,
}
/// <summary>
/// Runs 1 to 4 with no zero member. It is separate from QuestType and QuestEventType, which use
/// other numbers, so casting between them by value ties unrelated names:
/// (QuestEventType)QuestTabType.BOSS is UNIT, because both are 2.
/// </summary>
public enum QuestTabType
{
    /// <summary>
    /// One, so MATERIAL is the first named tab value but not the default, which is the unnamed 0.
    /// </summary>
    MATERIAL = 1,
    BOSS = 2,
    CHARACTER = 3,
    /// <summary>
    /// Four, the largest here, while QuestType.QUEST_EVENT is 2, so the two event members differ in
    /// value.
    /// </summary>
    EVENT = 4,
}
/// <summary>
/// Values 1 through 7 are contiguous, 8 is skipped and SP is 9, and 0 is unnamed, so an unset field
/// holds a value outside the list.
/// </summary>
public enum ReceiveType
{
    /// <summary>
    /// One, the lowest ReceiveType.
    /// </summary>
    RECEIVE_TYPE_FIRST_CLEAR = 1,
    RECEIVE_TYPE_CLEAER = 2,
    RECEIVE_TYPE_DROP_A = 3,
    RECEIVE_TYPE_DROP_B = 4,
    RECEIVE_TYPE_DROP_C = 5,
    RECEIVE_TYPE_MISSION = 6,
    /// <summary>
    /// Seven ends the contiguous run that began at 1.
    /// </summary>
    RECEIVE_TYPE_POINT = 7,
    /// <summary>
    /// Nine follows the skipped 8, so stepping an int from FIRST_CLEAR up to SP passes an unnamed
    /// 8, while Enum.GetValues lists only the eight named members.
    /// </summary>
    RECEIVE_TYPE_SP = 9,
}
/// <summary>
/// Values 1 to 4 ascend in declared order, so SMALL &lt; MIDDLE &lt; LARGE &lt; SPECIAL compares
/// true, and 0 is not named.
/// </summary>
public enum ShakerSize
{
    SMALL = 1,
    MIDDLE = 2,
    LARGE = 3,
    /// <summary>
    /// The largest value, so it compares greater than LARGE.
    /// </summary>
    SPECIAL = 4
}
/// <summary>
/// Starts at 1 like PayItemType. An unset ShopGroup is 0 and equals none of Core, Item, Swap or
/// Event, so a switch over these members falls to its default branch for it.
/// </summary>
public enum ShopGroup
{
    Core = 1,
    Item = 2,
    Swap = 3,
    /// <summary>
    /// Four, the highest ShopGroup.
    /// </summary>
    Event = 4,
}
/// <summary>
/// PT is the only member. Any other int cast to ShopBuyType is unnamed, and default(ShopBuyType) is
/// 0, not PT.
/// </summary>
public enum ShopBuyType
{
    /// <summary>
    /// One million fits easily in the int that backs this enum, whose maximum is 2147483647.
    /// </summary>
    PT = 1000000,
}
/// <summary>
/// Values 0 to 3 follow declared order, so SP_SKILL &lt; ACTIVE_SKILL_A &lt; ACTIVE_SKILL_B
/// compares true.
/// </summary>
public enum SkillType
{
    /// <summary>
    /// Zero, so an unset SkillType reads as NONE, a named member, unlike the enums here that start
    /// at 1.
    /// </summary>
    NONE = 0,
    SP_SKILL = 1,
    ACTIVE_SKILL_A = 2,
    /// <summary>
    /// Three, the highest SkillType.
    /// </summary>
    ACTIVE_SKILL_B = 3
}
/// <summary>
/// Two members, so an int maps back to a named SellType only when it is 1 or 2.
/// </summary>
public enum SellType
{
    /// <summary>
    /// One. SellType has no zero member, so default(SellType) is unnamed.
    /// </summary>
    WEAPON = 1,
    ITEM = 2
}
/// <summary>
/// Its numbering is its own: QUEST_EVENT is 2 here while EVENT is 4 in QuestTabType, so casting
/// between the two changes meaning.
/// </summary>
public enum QuestType
{
    /// <summary>
    /// Zero, so default(QuestType) is QUEST_TUTORIAL, and a field never assigned reads as this
    /// member rather than as an absent value.
    /// </summary>
    QUEST_TUTORIAL = 0,
    QUEST_NORMAL = 1,
    QUEST_EVENT = 2,
    /// <summary>
    /// Three, the highest QuestType.
    /// </summary>
    QUEST_SP = 3
}

/// <summary>
/// Contiguous 0 to 6 in declared order, so relational tests follow this list: status &gt;= Clear is
/// true for Clear, Continue, Retire and GameOrver.
/// </summary>
public enum QuestStatus
{
    /// <summary>
    /// Zero, so an unset QuestStatus reads as NoOpen.
    /// </summary>
    NoOpen = 0,
    New = 1,
    Play = 2,
    Clear = 3,
    Continue = 4,
    Retire = 5,
    /// <summary>
    /// Six, the highest value. ToString and Enum.Parse use the member name exactly as written here.
    /// </summary>
    GameOrver = 6,
}
//クエストイベントクエストの種類
public enum QuestEventType
{
    /// <summary>
    /// Runs 1 to 4 with no zero member. BOSS is 3 here but 2 in QuestTabType, so equal names do not
    /// mean equal values.
    /// </summary>
    NORMAL = 1,
    UNIT = 2,
    BOSS = 3,
    /// <summary>
    /// Four, the highest QuestEventType.
    /// </summary>
    RAID = 4,
}
//イベントクエストタブ内容
public enum QuestRewardTabType
{
    /// <summary>
    /// Zero, so a default QuestRewardTabType selects Ranking.
    /// </summary>
    Ranking = 0,                //ランキング
    /// <summary>
    /// One, the only other QuestRewardTabType value.
    /// </summary>
    Reward = 1,                 //報酬
}
//イベントクエストランキング内容
public enum QuestRankingTabType
{
    /// <summary>
    /// Zero, so TopRank is the default QuestRankingTabType.
    /// </summary>
    TopRank = 0,                //上位ランキング
    /// <summary>
    /// One. With TopRank at 0, these two are the only named values, so any other int cast here is
    /// unnamed.
    /// </summary>
    CloseRank = 1,              //近くのランキング
}
