/// <summary>
/// Where the held battle stands: set to BATTLE_START when a quest starts, BATTLE_RESULT when
/// its result is shown, BATTLE_END once it is over.
/// </summary>
public enum BattleStatus
{
	BATTLE_START,
	BATTLE_RESULT,
	BATTLE_END,
}
