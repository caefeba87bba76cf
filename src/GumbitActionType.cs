/// <summary>
/// NONE is 4, not 0. A default of 0 names no action.
/// </summary>
public enum GumbitActionType
{
    /// <summary>
    /// 通常攻撃
    /// </summary>
    ATTACK = 1,
    /// <summary>
    /// アクティブスキル
    /// </summary>
    ACTIVE_SKILL = 2,
    /// <summary>
    /// スペシャルスキル
    /// </summary>
    SP_SKILL = 3,
    /// <summary>
    ///行動なし
    /// </summary>
    NONE = 4,
    /// <summary>
    /// ランダム
    /// </summary>
    RANDOM = 5,
}
