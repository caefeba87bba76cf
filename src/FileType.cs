/// <summary>
/// Declares a two-value load source and a content category whose explicit values leave gaps, such
/// as 4, 9 and 12.
/// </summary>
public enum FileLoadType
{
    LOCAL = 0,
    DOWNLOAD = 1,
}

public enum FileType
{
    News = 1,
    HomeBanner = 2,
    GachaBanner = 3,
    QuestEvent = 5,
    StoryQuest = 6,
    StoryUnit = 7,
    StoryEvent = 8,

    Unit = 10,
    Skill = 11,
    SetItem = 13,

    Monster = 20,
    Weapon = 30,
    Item = 40,
    Shop = 50,
    Background = 60,

    Animation = 70,
    Sound = 90,
}
