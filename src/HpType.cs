public enum HpType {
    /// <summary>
    /// ダメージ
    /// </summary>
    DAMAGE = 1,
    /// <summary>
    /// 回復
    /// </summary>
    RECOVERY = 2,
    /// <summary>
    /// 継続ダメージ
    /// </summary>
    SLIP_DAMAGE = 3,
    /// <summary>
    /// CONTINUE stands apart at 9. Values 4 to 8 are unused.
    /// </summary>
    CONTINUE = 9 
}
