/// <summary>
/// Starts at 1, so 0 names no condition.
/// </summary>
public enum GumbitStateType
{
    /// <summary>
    /// デフォルト条件
    /// </summary>
    DEFULT = 1,
    /// <summary>
    /// HP条件
    /// </summary>
    HP = 2,
    /// <summary>
    /// ターン条件
    /// </summary>
    TURN = 3,
    /// <summary>
    /// 状態異常条件(状態指定)
    /// </summary>
    STATE_SPEC = 4,
    /// <summary>
    /// 状態異常条件(異常のみ)
    /// </summary>
    STATE = 5,
}
