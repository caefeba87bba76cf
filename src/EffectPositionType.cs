/// <summary>
/// Values 1 to 3 pick a unit in battle, and 4 to 6 pick a fixed spot on screen.
/// </summary>
public enum EffectPositionType
{
    //バトル上の対象の位置
    NONE = 0,
    /// <summary>単体味方</summary>
    TARGET_ALLY = 1,
    /// <summary>単体敵</summary>
    TARGET_ENEMY = 2,
    /// <summary>自分</summary>
    SELF = 3,
    /// <summary>表示：右</summary>
    RIGHT = 4,
    /// <summary>表示：左</summary>
    LEFT = 5,
    /// <summary>表示：中央</summary>
    CENTER = 6,
}
