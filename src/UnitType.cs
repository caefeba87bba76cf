using UnityEngine;

/// <summary>
/// ユニットタイプ定義
/// </summary>
public enum UnitType:int {
	/// <summary>
	/// Starts at 1, so the zero default matches no unit type.
	/// </summary>
	UNIT = 1,   //キャラ
	MONSTER,    //モンスター
}
