/// <summary>
/// ガチャ保管タイプ
/// </summary>
public enum GachaHoldColor
{
    /// <summary>
    /// Same values as GachaCardColor.
    /// </summary>
    White = 1,
    Blue,
    Green,
    Red,
    Rainbow = GachaCardColor.Rainbow,
}
