using UnityEngine;

/// <summary>
/// ストーリータイプ定義
/// </summary>
public enum StoryType {
	/// <summary>
	/// Starts at 1, so the zero default is not a story type.
	/// </summary>
	Quest = 1,
	Unit,
	Event,
}
