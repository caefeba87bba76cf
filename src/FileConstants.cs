using System.Collections.Generic;

/// <summary>
/// The local content folders under the download path, one per file type (the two-digit names
/// that EnvironmentManager.AppLocalPath builds).
/// </summary>
public static class FileConstants
{
	public static readonly List<string> localDirList = new List<string>
	{
		((int)FileType.News).ToString("D2"),
		((int)FileType.HomeBanner).ToString("D2"),
		((int)FileType.GachaBanner).ToString("D2"),
		((int)FileType.QuestEvent).ToString("D2"),
		((int)FileType.StoryQuest).ToString("D2"),
		((int)FileType.StoryUnit).ToString("D2"),
		((int)FileType.StoryEvent).ToString("D2"),
		((int)FileType.Unit).ToString("D2"),
		((int)FileType.Skill).ToString("D2"),
		((int)FileType.SetItem).ToString("D2"),
		((int)FileType.Monster).ToString("D2"),
		((int)FileType.Weapon).ToString("D2"),
		((int)FileType.Item).ToString("D2"),
		((int)FileType.Shop).ToString("D2"),
		((int)FileType.Background).ToString("D2"),
		((int)FileType.Animation).ToString("D2"),
		((int)FileType.Sound).ToString("D2"),
	};
}
