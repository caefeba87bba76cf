/// <summary>
/// Panel IDs start at 0; Max equals the count of the five members before it.
/// </summary>
public enum ItemViewToggleStatusType
{
    //ToggleView敷き詰めPanelのID
    BP = 0,
    ATK,
    HP,
    SKILL,
    LV,
    Max
}
