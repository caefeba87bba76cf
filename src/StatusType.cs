/// <summary>
/// バトル状態定義
/// </summary>
public enum StatusType : int {
	/// <summary>
	/// Starts at 1, so default(StatusType), which is 0, names no member.
	/// </summary>
	BadStatus = 1,// 状態異常
	BufStatus,	// 上昇
	DebufStatus,// 低下
}
