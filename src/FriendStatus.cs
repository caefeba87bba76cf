/// <summary>
/// フレンドとの関係性ステータス
/// 何も無い状態
/// 申請している状態
/// 申請されている状態
/// 相互フレンドの状態
/// </summary>
public enum FriendStatus
{
    /// <summary>
    /// No explicit values, so NONE is 0 and is what an unset field holds.
    /// </summary>
    NONE,
    SEND,
    RECEIVE,
    EACH,
}
