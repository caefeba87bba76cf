using System.Collections.Generic;

/// <summary>
/// The names offered in the name entry; each is 2 to 12 characters long.
/// </summary>
public static class NameConstants
{
	public static readonly List<string> nameList = new List<string>
	{
		"アオイ",
		"ハルト",
		"ソラ",
		"ミナト",
		"ユウキ",
		"ヒナタ",
	};
}
