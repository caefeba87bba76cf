using UnityEngine;
using System;

/// <summary>
/// 武器種定義
/// </summary>
[Serializable] // Inspectorに表示させる為
public enum WeaponType : int {
	/// <summary>
	/// Members run 11–18 and match the BATTLE_* weapon cue IDs in SoundConstants.
	/// </summary>
	KATANA = 11,        // 刀
	SWORD,              // 剣
	AX,                 // 斧
	PUNCHI,             // パンチ
	GUN,                // ガン
	RIFUL,              // ライフル
	THROW,              // 弾丸
	MACHINE,            // 機械
}
