/// <summary>
/// アプリ内リンクの種別設定
/// </summary>
public enum LinkType
{
    GACHA = 1,
    SHOP = 2,
    QUEST_STORY = 3,
    QUEST_EVENT = 4,
    PROFILE = 5,
    CUSTOM = 6,
    FRIEND = 7,
    MISSION = 8,
    PARTY = 9,
    URL_LINK = 10,
    CUSTOM_UNIT = 11,
    CUSTOM_WEAPON = 12,
    CUSTOM_AWAKE_UNIT = 13,
    CUSTOM_AWAKE_WEAPON = 14,
    /// <summary>
    /// Values jump from 14 to 99 and 100, so these two are not contiguous with the rest.
    /// </summary>
    STORE_LINK = 99,  // どのストアにいくかは実行時に決める
    HOME = 100
}
