/// <summary>
/// Only the first three are numbered. The rest follow as 4 to 12, so AGI_HIGH is 12, and inserting
/// a member shifts later values.
/// </summary>
public enum GumbitTarget
{
    /// <summary>
    /// 最前列敵
    /// </summary>
    FIRST_POSITION = 1,
    /// <summary>
    /// ランダム敵
    /// </summary>
    RANDOM = 2,
    /// <summary>
    /// 現HP低
    /// </summary>
    LAST_HP_LOW = 3,
    /// <summary>
    /// 現HP高
    /// </summary>
    LAST_HP_HIGH,
    /// <summary>
    /// 最大HP低
    /// </summary>
    MAX_HP_LOW,
    /// <summary>
    /// 最大HP高
    /// </summary>
    MAX_HP_HIGH,
    /// <summary>
    /// ATK低
    /// </summary>
    ATK_LOW,
    /// <summary>
    /// ATK高
    /// </summary>
    ATK_HIGH,
    /// <summary>
    /// DEF低
    /// </summary>
    DEF_LOW,
    /// <summary>
    /// DEF高
    /// </summary>
    DEF_HIGH,
    /// <summary>
    /// AGI低
    /// </summary>
    AGI_LOW,
    /// <summary>
    /// AGI高
    /// </summary>
    AGI_HIGH,
}
