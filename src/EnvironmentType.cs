/// <summary>
/// 環境種別.
/// 開発時は実装環境無し（ローカル環境）
/// </summary>
[System.Serializable]
public enum EnvironmentType
{
	/// <summary>
	/// Local is 0, Development 1 and Production 2, by position. Insert new members only at the end.
	/// </summary>
	Local = 0,
	Development,
	Production,
}
