/// <summary>
/// Abilities; each value indexes the ability levels in GlobalPointManager.
/// </summary>
public enum AbilityType
{
    Stealth
}
