/// <summary>
/// Kinds of obstacle an ObstacleObject can be: plain, bullet, or ammo or engines mine.
/// </summary>
public enum ObstacleType
{
    Default,
    Bullet,
    AmmoMine,
    EnginesMine
}
