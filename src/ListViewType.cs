/// <summary>
/// リストを開く時の種類
/// </summary>
public enum ListViewType
{
    /// <summary>
    /// Starts at 1, so 0 names no view type.
    /// </summary>
    STRENGTH = 1,
    LIST = 2,
    COLLECTION = 3,
}
