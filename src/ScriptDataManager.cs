using UnityEngine;

/// <summary>
/// Makes the data class of a story command from its id: each id has a registered data, and
/// GetClone returns a new one of its kind.
/// </summary>
public static class ScriptDataManager
{
	/// <summary>
	/// コマンドID（DataPrefabConstantsの並び順）
	/// </summary>
	public enum SCRIPT_ID
	{
		TEXT_NORMAL = 0,
		TEXT_CHANGE = 1,
		IMAGE_NORMAL = 2,
		IMAGE_CHANGE = 3,
		POSITION_MOVE = 4,
		CHANGE_SCALE = 5,
		CHANGE_COLOR = 6,
		DELETE_ORDER = 7,
		FORCE_WAIT = 8,
		SPINE_OBJECT = 9,
		SPINE_CHANGE_ANIMATION = 10,
		USM = 11,
		SOUND_PLAY_ORDER = 12,
		LABEL_SET = 13,
		LABEL_END = 14,
		LABEL_COMPARISON = 15,
		BRANCH_MESSAGE = 16,
		TEXT_AND_COLOR_CHANGE = 17,
		GROUP_CHANGE_COLOR = 18,
		UGUI_VERTEX_ANIMATION_IMAGE = 19,
	}

	//登録データ（SCRIPT_IDの順）
	static readonly ScriptBaseData[] _scriptDataList = new ScriptBaseData[]
	{
		new TextData(),
		new TextChangeData(),
		new ImageData(),
		new ImageChangeData(),
		new PositionMoveData(),
		new ChangeScaleData(),
		new ChangeColorData(),
		new DeleteOrderData(),
		new ForceWaitData(),
		new SpineData(),
		new SpineChangeAnimationData(),
		new USMData(),
		new SoundPlayData(),
		new LabelSetData(),
		new LabelEndData(),
		new LabelComparisonData(),
		new BranchMessageData(),
		new TextAndColorChangeData(),
		new GroupChangeColorData(),
		new UGUIVertexAnimationImageData(),
	};

	/// <summary>
	/// A new data of the command with this id; null (and an error log) for an unknown id.
	/// </summary>
	public static ScriptBaseData GetClone(int id)
	{
		if (id < 0 || id >= _scriptDataList.Length)
		{
			Debug.LogError("存在しないスクリプトIDです: " + id);
			return null;
		}
		return _scriptDataList[id].Clone();
	}
}
