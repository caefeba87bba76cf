/// <summary>
/// Holds the string constants for a story-sequence editor in four groups. The first is a test-play
/// binary file name and its folder. The second is a configuration panel prefab path for each
/// sequence kind. The third is a Japanese display name that identifies each kind. The fourth is a
/// panel tint color for each kind. Every member is const, so its value is compiled into each caller
/// and a changed value only takes effect once the code using it is rebuilt.
/// </summary>
public static class DataPrefabConstants
{
    public const string TEST_PLAY_FILE_NAME = "TestPlay.bin";
    /// <summary>
    /// The folder path ends with a slash, so a file name can be appended directly: BINARY_DATA_PATH
    /// + TEST_PLAY_FILE_NAME gives "Editor/BinaryDatas/TestPlay.bin".
    /// </summary>
    public const string BINARY_DATA_PATH = "Editor/BinaryDatas/";

    //Sequence用
    public const string TEXT_CONFIG_PREFAB = "Prefab/StoryEdit/TextConfigPanel";
    /// <summary>
    /// Prefab paths are relative, all sit under "Prefab/StoryEdit/" and carry no file extension.
    /// </summary>
    public const string TEXT_CHANGE_CONFIG_PREFAB = "Prefab/StoryEdit/TextChangeConfigPanel";
    public const string IMAGE_CONFIG_PREFAB = "Prefab/StoryEdit/ImageConfigPanel";
    public const string IMAGE_CHANGE_CONFIG_PREFAB = "Prefab/StoryEdit/ImageChangeConfigPanel";
    public const string POSITION_MOVE_CONFIG_PREFAB = "Prefab/StoryEdit/PositionMoveConfigPanel";
    public const string CHANGE_SCALE_CONFIG_PREFAB = "Prefab/StoryEdit/ChangeScaleConfigPanel";
    public const string CHANGE_COLOR_CONFIG_PREFAB = "Prefab/StoryEdit/ChangeColorConfigPanel";
    public const string CHANGE_DELETE_ORDER_PREFAB = "Prefab/StoryEdit/DeleteOrderConfigPanel";
    public const string CHANGE_FORCE_WAIT_PREFAB = "Prefab/StoryEdit/ForceWaitConfigPanel";

    public const string SPINE_EDITOR_PREFAB = "Prefab/StoryEdit/SpineConfigPanel";
    public const string SPINE_CHANGE_ANIMATION_CONFIG_PREFAB = "Prefab/StoryEdit/SpineAnimationChangeConfigPanel";

    public const string USM_EDITOR_PREFAB = "Prefab/StoryEdit/USMConfigPanel";

    public const string SOUND_EDITOR_PREFAB = "Prefab/StoryEdit/SoundPlayConfigPanel";

    public const string LABEL_SET_EDITOR_PREFAB = "Prefab/StoryEdit/LabelSetConfigPanel";
    public const string LABEL_END_EDITOR_PREFAB = "Prefab/StoryEdit/LabelEndConfigPanel";
    public const string LABEL_COMPARISON_EDITOR_PREFAB = "Prefab/StoryEdit/LabelComparisonConfigPanel";

    public const string BRANCH_MESSAGE_EDITOR_PREFAB = "Prefab/StoryEdit/BranchMessageConfigPanel";

    public const string TEXT_AND_COLOR_CHANGE_CONFIG_PREFAB = "Prefab/StoryEdit/TextAndColorChangeConfigPanel";
    public const string GROUP_CHANGE_COLOR_CONFIG_PREFAB = "Prefab/StoryEdit/GroupChangeColorConfigPanel";

    public const string UGUI_VERTEX_ANIMATION_CONFIG_PREFAB = "Prefab/StoryEdit/UGUIVertexAnimationConfigPanel";

    //シーケンス名
    public const string SCRIPT_ID_TEXT = "テキスト作成";
    /// <summary>
    /// Sequence IDs are plain Japanese strings and each is distinct. Any code that compares against
    /// them matches the exact text, so editing a value changes what matches.
    /// </summary>
    public const string SCRIPT_ID_TEXT_CHANGE = "テキスト変更";
    public const string SCRIPT_ID_IMAGE = "画像作成";
    public const string SCRIPT_ID_IMAGE_CHANGE = "画像変更";
    public const string SCRIPT_ID_SPINE = "Spine画像";
    public const string SCRIPT_ID_POSITION_MOVE = "オブジェクト移動";
    public const string SCRIPT_ID_CHANGE_SCALE = "オブジェクト拡縮";
    public const string SCRIPT_ID_CHANGE_COLOR = "オブジェクト色変更";
    public const string SCRIPT_ID_DELETE_ORDER = "オブジェクト削除";
    public const string SCRIPT_ID_FORCE_WAIT = "強制待ち";

    public const string SCRIPT_ID_SPINE_OBJECT = "Spine作成";
    public const string SCRIPT_ID_SPINE_CHANGE_ANIMATION = "Spineアニメーション変更";
    public const string SCRIPT_ID_USM = "USM作成";
    public const string SCRIPT_ID_SOUND = "サウンド再生";

    public const string SCRIPT_ID_LABEL_SET = "ラベル名と値";        //ラベルをセットする処理スクリプト
    public const string SCRIPT_ID_LABEL_END = "ラベルの終端";        //ラベルの終端に飛ぶ
    public const string SCRIPT_ID_LABEL_COMPARISON = "ラベルの状態を判断して分岐";        //ラベルの条件分岐 

    public const string SCRIPT_ID_BRANCH_MESSAGE = "会話選択"; //会話を分岐させて会話終了するスクリプト

    public const string SCRIPT_ID_TEXT_AND_COLOR_CHANGE = "テキストと色変更";
    public const string SCRIPT_ID_GROUP_CHANGE_COLOR = "グループ色変更";
    public const string SCRIPT_ID_VERTEX_ANIMATION = "頂点アニメーション";

    /// <summary>
    /// Colors are eight-digit hex strings in #RRGGBBAA form, and every one here ends in ff, meaning
    /// full alpha.
    /// </summary>
    public const string SCRIPT_PANEL_TEXT_COLOR = "#ddddffff";
    public const string SCRIPT_PANEL_TEXT_CHANGE_COLOR = "#ddbbffff";
    public const string SCRIPT_PANEL_SPINE_COLOR = "#ddffddff";
    /// <summary>
    /// Several kinds share a tint: image and Spine share #ddffddff, text and scale share #ddddffff,
    /// and label end and label comparison share #aca1b0ff. A color alone therefore does not
    /// identify a kind.
    /// </summary>
    public const string SCRIPT_PANEL_IMAGE_COLOR = "#ddffddff";
    public const string SCRIPT_PANEL_IMAGE_CHANGE_COLOR = "#ddffeeff";
    public const string SCRIPT_PANEL_POSITION_MOVE = "#ffffddff";
    public const string SCRIPT_PANEL_CHANGE_SCALE = "#ddddffff";
    public const string SCRIPT_PANEL_CHANGE_COLOR = "#dd88ffff";
    public const string SCRIPT_DELETE_ORDER_COLOR = "#888888ff";
    public const string SCRIPT_FORCE_WAIT_COLOR = "#ffaaaaff";
    public const string SCRIPT_SPINE_CREATE_COLOR = "#bbaaaaff";
    public const string SCRIPT_SPINE_CHANGE_ANIMATION_COLOR = "#55aaaaff";
    public const string SCRIPT_PANEL_USM = "#cfaa1aff";
    public const string SCRIPT_PANEL_SOUND = "#5cac1aff";
    public const string SCRIPT_PANEL_LABEL_SET_COLOR = "#1caf1aff";
    public const string SCRIPT_PANEL_LABEL_END_COLOR = "#aca1b0ff";
    public const string SCRIPT_PANEL_LABEL_COMPARISON_COLOR = "#aca1b0ff";
    public const string SCRIPT_PANEL_BRNACH_MESSAGE_COLOR = "#acd1b0ff";
    /// <summary>
    /// Despite its SCRIPT_ID prefix, this holds a color like its neighbours, and it matches
    /// SCRIPT_PANEL_TEXT_CHANGE_COLOR.
    /// </summary>
    public const string SCRIPT_ID_TEXT_AND_COLOR_CHANGE_COLOR = "#ddbbffff";
    public const string SCRIPT_GROUP_CHANGE_COLOR_COLOR = "#dd88ffff";
    public const string SCRIPT_GROUP_VERTEX_ANIMATION_IMAGE_COLOR = "#dd3388ff";
}
