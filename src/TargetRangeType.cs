using UnityEngine;

/// <summary>
/// 攻撃対象範囲定義
/// </summary>
public enum TargetRangeType:int {
	/// <summary>
	/// ATTRIBUTE and WEAPON_TYPE take 2 and 3 implicitly. Only append new members.
	/// </summary>
	NORMAL = 1,     //単体
	ATTRIBUTE,      //属性
	WEAPON_TYPE,    //武器種
}
