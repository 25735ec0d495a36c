/// <summary>
/// How a monster group's floor ends: after a number of kills, or when the boss dies.
/// </summary>
public enum MonsterGroupDefeatType
{
    DefeatCount,
    Boss,
}
