/// <summary>
/// Gacha系列のEnumを集めたファイル
/// </summary>

/// <summary>
/// ガチャカードの背景色種別
/// </summary>
public enum GachaCardColor
{
    /// <summary>
    /// Starts at 1, so default(GachaCardColor) is 0, which names no member.
    /// </summary>
    White = 1,
    Blue,
    Green,
    Red,
    Rainbow,
}

/// <summary>
/// 保持中のガチャ通貨タイプ
/// </summary>
public enum GachaMoneyType
{
    Stone = 1,
    ChaegeStone,
    Money,
    Gold,
}

/// <summary>
/// ガチャカードのレアリティタイプ
/// </summary>
public enum GachaRarityType
{
    /// <summary>
    /// Values rise with rarity, from N = 1 to SSR = 4.
    /// </summary>
    N = 1,
    R,
    SR,
    SSR,
}

/// <summary>
/// ガチャの種別タイプ
/// </summary>
public enum GachaType
{
    Special = 1,    // スペシャルガチャ
    Limited,        // リミテッド
    SpLimited,      // スペシャルリミテッド
    Premiere,       // プレミアム
    Gold,           // ゴールド
    Box,            // ボックスガチャ
}

/// <summary>
/// ガチャショップの表示タイプ
/// </summary>
public enum GachaViewType
{
    Gacha = 1,  // ガチャの表示
    Shop = 2,   // ショップの表示
}
