/// <summary>
/// Holds gacha constants: numeric IDs kept as strings, Japanese UI text including positional format
/// strings, and names of effect animation sequences, events and slots. Circle variants are numbered
/// 1 to 4 for white, blue, green and red. Card frames use 1 to 4 for white, blue, red and rainbow,
/// so a frame's number does not match a circle's number of the same color.
/// </summary>
public static class GachaConstants
{
    public const string GACHA_GOLD_ICON_ID = "4020001";
    public const string GACHA_CORE_ICON_ID = "4010001";
    public const string GACHA_FREE_GACHA_ID = "5000203";

    public const string GACHA_RATE_LIST_TITLE_FORMAT = "出現{0}ギア";
    public const string GACHA_RATE_TITLE_FORMAT = "提供割合「{0}」";
    public const string GACHA_BOX_TITLE_FORMAT = "ボックスガチャ「{0}」";
    /// <summary>
    /// Takes four arguments in SSR, SR, R, N order, separated by full-width spaces (U+3000).
    /// </summary>
    public const string GACHA_RATE_RATE_FORMAT = "SSR：{0}\u3000SR:{1}\u3000R：{2}\u3000N：{3}";
    public const string GACHA_BOX_DESCRIPTION = "現在のボックス数：{0}\u3000残アイテム数：{1}";
    /// <summary>
    /// Takes four arguments: {0} in the first line, then "{1} {2} -&gt; {3}" on the second line
    /// after the \n break.
    /// </summary>
    public const string GACHA_EXEC_ITEM_ATTENTION = "{0}でガチャを引きます。\n{1} {2} -> {3}";
    public const string GACHA_EXEC_MONEY_ATTENTION = "現金でガチャを引きます。\n消費数 : {0}";
    public const string GACHA_EXEC_ITEM_SHORT = "{0}が不足しています。";
    public const string GACHA_SELECT_UNIT_CONFIRM = "{0}\nに決定します";

    public const string STONE_NAME = "CORE";
    public const string CHARGE_STONE_NAME = "有償 CORE";
    public const string MONEY_NAME = "現金";
    public const string GOLD_NAME = "通貨";

    public const string GACHA_EFFECT_ANIMATION_BG = "sequence0";
    public const string GACHA_EFFECT_ANIMATION_CIRCLE = "sequence1";
    public const string GACHA_EFFECT_ANIMATION_CARD_1 = "sequence2_1";
    public const string GACHA_EFFECT_ANIMATION_CARD_2 = "sequence2_2";
    public const string GACHA_EFFECT_ANIMATION_CARD_3 = "sequence2_3";

    public const string GACHA_EFFECT_EVENT_BG_CHANGE = "bg_change";
    /// <summary>
    /// Holds the same value as GACHA_EFFECT_SLOT_SIDE_CIRCLE, so the event name and the slot name
    /// are the same string.
    /// </summary>
    public const string GACHA_EFFECT_EVENT_SIDE_CIRCLE = "side_circle_";
    public const string GACHA_EFFECT_EVENT_NEXT_SCEQUENCE = "gacha_sequence2_on";
    public const string GACHA_EFFECT_EVENT_NEXT_CARD = "card_on";
    public const string GACHA_EFFECT_EVENT_CARD_CHANGE = "flamechange";

    public const string GACHA_EFFECT_SLOT_SIDE_CIRCLE = "side_circle_";
    public const string GACHA_EFFECT_SLOT_SIDE_CIRCLE_WHITE = "gacha_circle1";
    public const string GACHA_EFFECT_SLOT_SIDE_CIRCLE_BLUE = "gacha_circle2";
    public const string GACHA_EFFECT_SLOT_SIDE_CIRCLE_GREEN = "gacha_circle3";
    public const string GACHA_EFFECT_SLOT_SIDE_CIRCLE_RED = "gacha_circle4";

    public const string GACHA_EFFECT_SLOT_BACK_CIRCLE = "back_circle_";
    public const string GACHA_EFFECT_SLOT_BACK_CIRCLE_WHITE = "circle_1";
    public const string GACHA_EFFECT_SLOT_BACK_CIRCLE_BLUE = "circle_2";
    public const string GACHA_EFFECT_SLOT_BACK_CIRCLE_GREEN = "circle_3";
    public const string GACHA_EFFECT_SLOT_BACK_CIRCLE_RED = "circle_4";

    public const string GACHA_EFFECT_SLOT_CARD_FRAME = "gacha_frame";
    public const string GACHA_EFFECT_SLOT_CARD_FRAME_WHITE = "gacha_frame_1";
    public const string GACHA_EFFECT_SLOT_CARD_FRAME_BLUE = "gacha_frame_2";
    public const string GACHA_EFFECT_SLOT_CARD_FRAME_RED = "gacha_frame_3";
    public const string GACHA_EFFECT_SLOT_CARD_FRAME_RAINBOW = "gacha_frame_4";

    public const string GACHA_EFFECT_SLOT_CARD_SHUUCHUUSEN = "shuuchuusen";
    public const string GACHA_EFFECT_SLOT_CARD_FLASH = "flash";
    public const string GACHA_EFFECT_SLOT_CARD_EF = "gacha_ef_1";
}
