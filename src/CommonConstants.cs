using System.Collections.Generic;

/// <summary>
/// AttributeNameList is indexed by attribute number: 0, 7 and 8 are empty and 9 is フリー, so it needs
/// ten entries.
/// </summary>
public static class CommonConstants
{
    /// <summary>
    /// AES暗号化キー
    /// </summary>
    public const string AES_KEY = "YOUR_AES_KEY";

    /// <summary>
    /// 言語
    /// </summary>
    public const string LANG_JAPANESE = "ja";
    /// <summary>
    /// Language codes follow ISO 639-1 ("ja", "en").
    /// </summary>
    public const string LANG_ENGLISH = "en";

    /// <summary>
    /// PartyDB関連
    /// </summary>
    public const int PARTY_APP_ID = 0;
    public const string PARTY_APP_KEY = "YOUR_PARTY_APP_KEY";

    /// <summary>
    /// TORVATRA Account接頭語
    /// </summary>
    public const string TORVATRA_ACCOUNT = "TORVATRA-";

    /// <summary>
    /// 属性名
    /// </summary>
    public static readonly List<string> AttributeNameList = new List<string>{string.Empty, "火", "水", "土", "風", "光", "闇", string.Empty, string.Empty, "フリー"};
}
