using System.Collections.Generic;

/// <summary>
/// The five units the download screen introduces while the contents download: their unit ids,
/// names and profiles, in the same order.
/// </summary>
public static class DownloadConstants
{
	public static readonly List<string> UnitIdList = new List<string> { "100101", "100201", "100301", "100401", "100501" };

	public static readonly List<string> NameList = new List<string> { "ユニット1", "ユニット2", "ユニット3", "ユニット4", "ユニット5" };

	public static readonly List<string> ProfileList = new List<string> { "紹介文1", "紹介文2", "紹介文3", "紹介文4", "紹介文5" };
}
