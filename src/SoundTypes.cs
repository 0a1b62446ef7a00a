/// <summary>
/// Sound effects whose values index SoundController.sounds; none has no clip.
/// </summary>
public enum SoundTypes
{
    none,
    StaticBombActivate,
    Teleport_in,
    Teleport_in_hangar,
    Teleport_out,
    Teleport_out_menu,
    DroneAttack,
    SnipeAttack,
    VaultShot,
    BossRocketAppearance,
    CollideBomb,
    ScoreBars,
    ScoreSkillPoints
}
