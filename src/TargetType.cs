using UnityEngine;

/// <summary>
/// 対象タイプ定義
/// </summary>
public enum TargetType:int {
	/// <summary>
	/// Starts at 1, so default(TargetType), which is 0, is neither side.
	/// </summary>
	ALLY = 1, //味方
	ENEMY,    //敵
}
