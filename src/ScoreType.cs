/// <summary>
/// Score categories; the level builder makes one limit for each.
/// </summary>
public enum ScoreType
{
    Traps,
    Agility,
    Puzzle,
    PuzzleTime,
    Enemy,
    HP
}
