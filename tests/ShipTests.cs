/*
 * Tests CollisionDetector and GameController on top of Level: how a collision's obstacle type and
 * damage change hp, ammo and engines, what changes while the ship moves back, when the level is
 * lost, and how reinforcements and their timer count.
 */
using UnityEngine;
using Xunit;

public class ShipTests : GameTest
{
    CollisionDetector Detector()
    {
        Level();
        return Make<CollisionDetector>(c => { c.gameController = game; c.moveController = ship; });
    }

    [Fact]
    public void CollisionDetectorAppliesDamageHealAmmoAndEnginesMines()
    {
        CollisionDetector detector = Detector();
        // Hp starts at 100: 10 damage gives 90 and -5 heals to 95; mine hits go to ammo, down 30
        // to 70, and engines, 0 after 140, instead of hp; a bullet is removed without touching hp.
        Collision hit = Hit(0, 10);
        detector.gameObject.SendMessage("OnCollisionEnter", hit);
        Assert.Equal(90, game.hp);
        Assert.False(hit.gameObject.activeSelf);
        detector.gameObject.SendMessage("OnCollisionEnter", Hit(0, -5));
        Assert.Equal(95, game.hp);
        detector.gameObject.SendMessage("OnCollisionEnter", Hit(0, 30, ObstacleType.AmmoMine));
        detector.gameObject.SendMessage("OnCollisionEnter", Hit(0, 140, ObstacleType.EnginesMine));
        Assert.Equal(70, game.ammo);
        Assert.Equal(0, game.engines);
        Collision bullet = Hit(0, 10, ObstacleType.Bullet);
        detector.gameObject.SendMessage("OnCollisionEnter", bullet);
        Assert.Equal(95, game.hp);
        Assert.False(bullet.gameObject.activeSelf);
    }

    [Fact]
    public void MovingBackOnlyBulletsHurtAndOtherObstaclesVanishUnlessOnPrivyazka()
    {
        CollisionDetector detector = Detector();
        // While moving back only the bullet hurts, 100 to 90, and it stays active; the plain rock
        // is removed without damage, and the Privyazka obstacle is left alone.
        MoveShip.moveBack = true;
        Collision bullet = Hit(0, 10, ObstacleType.Bullet);
        Collision rock = Hit(0, 10);
        Collision tied = Hit(LayerMask.NameToLayer("Privyazka"), 10);
        foreach (Collision c in new[] { bullet, rock, tied })
            detector.gameObject.SendMessage("OnCollisionEnter", c);
        Assert.Equal(90, game.hp);
        Assert.True(bullet.gameObject.activeSelf);
        Assert.False(rock.gameObject.activeSelf);
        Assert.True(tied.gameObject.activeSelf);
    }

    [Fact]
    public void GameControllerLosesTheLevelOnceAtZeroHp()
    {
        Level();
        // 99 damage leaves 1 hp and shows 10 spark particles; the next hit reaches 0 and loses the
        // level, and the extra 5 afterwards must not count a second try.
        game.GetDamage(99, Vector3.zero, Vector3.up);
        Assert.False(MoveShip.StopAllMovement);
        Assert.Equal(10, particles.sparcleParticle.particleCount);
        game.GetDamage(1, Vector3.zero, Vector3.up);
        game.GetDamage(5, Vector3.zero, Vector3.up);
        Assert.True(MoveShip.StopAllMovement);
        Assert.True(results.scoreUI_root.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Test_Try"));
    }

    [Fact]
    public void ReinforcementsStopAtTheirMaximumAndTheTimerCountsDown()
    {
        Level();
        // Two drone calls give four drones and one sniper call gives two snipers, six enemies in
        // all.
        game.AddEnemyBot("3_4");
        game.AddEnemyBot("3_4");
        game.AddEnemySniper("2_5");
        Assert.Equal(4, GameController.DroneCounter);
        Assert.Equal(2, GameController.SniperCounter);
        Assert.Equal(6, GameController.EnemyCounter);
        Assert.NotNull(Object.FindObjectOfType<SniperScript>());
        // The timer text shows whole seconds left: 3 at start, 2 after about a second, 0 after
        // about three.
        game.StartEnemyReinforceTimer(3);
        Assert.Equal("3", game.reinforceTimerText.text);
        Run(1.05f);
        Assert.Equal("2", game.reinforceTimerText.text);
        Run(2.1f);
        Assert.Equal("0", game.reinforceTimerText.text);
    }
}
