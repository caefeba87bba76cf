using UnityEngine;

/// <summary>
/// チュートリアルステータス定数
/// </summary>
public enum TutorialStatus {
	/// <summary>
	/// Steps take 1–10 in order, so inserting one shifts every later value. COMPLETE stays 99.
	/// </summary>
	NO_ENTRY = 1,//未登録
	DATA_ENTRY,//データ入力
	OPENING_START,//オープニング開始
	STORY_A,//オープニング_1
	BATTLE_A,//ストーリー1_チュートリアル戦闘1
	STORY_B,//オープニング_2
	BATTLE_B,//ストーリー1_戦闘2
	STORY_C,//エピローグ
	TUTORIAL_GACHA,//チュートリアルガチャ
	STORY_D,//フレペドストーリー_1
	COMPLETE = 99,//完了
}
