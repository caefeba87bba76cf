/// <summary>
/// ガチャ保管タイプ
/// </summary>
public enum GachaHoldColor
{
    /// <summary>
    /// Same values as GachaCardColor 1 to 4, but there is no Rainbow.
    /// </summary>
    White = 1,
    Blue,
    Green,
    Red,
}
