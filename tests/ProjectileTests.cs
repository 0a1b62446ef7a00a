/*
 * Tests ProjectileController's pools and shots, and RocketLaunch, on top of Level with its six
 * plain and two frag boss rockets. They check vault shots that hit the ship at the end of their
 * flight, pools that hand out objects in order and wrap around, turret bullets that fly and switch
 * on their collider, and launchers that fire volleys across their spawn points and stay quiet when
 * movement is stopped.
 */
using UnityEngine;
using Xunit;

public class ProjectileTests : GameTest
{
    [Fact]
    public void ShotsDamageTheShipAtTheirTargetAfterTheirFlight()
    {
        Level();
        Transform barrel = Obj("Barrel", new Vector3(0, 0, 30)).transform;
        // The numbers read 1 as flight time and 7 as damage: from 30 units out the particle is at
        // z 15 after 0.5 s, and after 1.05 s hp is 93 and the particle is gone.
        projectiles.GetVaultProjectile(barrel, particles.vaultRocketParticle, Vector3.zero, 1, 7);
        Assert.True(sound.effectsSource.isPlaying);
        Run(0.5f);
        Assert.Equal(100, game.hp);
        ParticleSystem.Particle[] shot = new ParticleSystem.Particle[1];
        particles.vaultRocketParticle.GetParticles(shot);
        Assert.Equal(15, shot[0].position.z, 1);
        Run(0.55f);
        Assert.Equal(93, game.hp);
        Assert.Equal(0, particles.vaultRocketParticle.particleCount);
    }

    [Fact]
    public void PoolsHandOutTheirObjectsInARingAndStopTogether()
    {
        Level();
        // With six rockets, the first call plus five more use the whole pool, so the seventh
        // returns the first again.
        GameObject first = projectiles.GetBossProjectile();
        for (int i = 0; i < 5; i++)
            projectiles.GetBossProjectile();
        Assert.Same(first, projectiles.GetBossProjectile());
        Assert.All(projectiles.bossProjectile, r => Assert.True(r.activeSelf));
        projectiles.StopAllBossProjectile();
        Assert.All(projectiles.bossProjectile, r => Assert.False(r.activeSelf));

        // A frag rocket is reset when handed out: body shown again, frag children hidden.
        BossRocket frag = projectiles.bossFragProjectile[0].GetComponent<BossRocket>();
        frag.frags[0].SetActive(true);
        frag.Rocket.SetActive(false);
        projectiles.GetBossFragProjectile();
        Assert.True(frag.Rocket.activeSelf);
        Assert.False(frag.frags[0].activeSelf);

        GameObject bullet = Obj("Bullet");
        bullet.SetActive(false);
        SphereCollider hitBox = bullet.AddComponent<SphereCollider>();
        bullet.AddComponent<TurretProjectile>();
        projectiles.projectiles = new[] { bullet };
        Transform muzzle = Obj("Muzzle", new Vector3(0, 0, 10)).transform;
        muzzle.LookAt(Vector3.zero);
        // The muzzle is 10 units out facing the origin; after 0.35 s the bullet is at z 6.5, 3.5
        // units in 0.35 s, so 10 acts as the speed, and its collider is on by then.
        projectiles.GetProjectile(muzzle, 3, 10);
        Assert.False(hitBox.enabled);
        Run(0.35f);
        Assert.Equal(6.5f, bullet.transform.position.z, 2);
        Assert.True(hitBox.enabled);
        projectiles.StopAllTurretProjectile();
        Assert.False(bullet.activeSelf);
    }

    /// <summary>
    /// Four spawn points 10 units apart on x and 50 units ahead, all aiming at the ship model.
    /// </summary>
    RocketLaunch Launcher(int volley)
    {
        return Make<RocketLaunch>(r =>
        {
            r.rocketSpawnPoints = new Transform[4];
            for (int i = 0; i < 4; i++)
                r.rocketSpawnPoints[i] = Obj("Spawn", new Vector3(i * 10, 0, 50), r.transform).transform;
            r.mainTargets = new[] { ship.shipModel };
            r.flyCurves = new[] { Curve() };
            r.volleySize = volley;
        });
    }

    [Fact]
    public void RocketLaunchFiresVolleysFromItsSpawnPoints()
    {
        Level();
        Launcher(6);
        // After 0.55 s only the first rocket is out; by 1.55 s all six are, rocket i from spawn i
        // % 4, e.g. rocket 5 at x 10, with rotate speed 45 for spawns 0 and 1 and -45 for spawns 2
        // and 3.
        Run(0.55f);
        Assert.True(projectiles.bossProjectile[0].activeSelf);
        Assert.False(projectiles.bossProjectile[1].activeSelf);
        Run(1);
        for (int i = 0; i < 6; i++)
        {
            BossRocket rocket = projectiles.bossProjectile[i].GetComponent<BossRocket>();
            Assert.True(rocket.gameObject.activeSelf);
            Assert.Equal(i % 4 * 10, rocket.parent.position.x);
            Assert.Equal(i % 4 < 2 ? 45 : -45, rocket.rotateSpeed);
        }
    }

    [Fact]
    public void NoRocketsWhileMovementStopsOrAfterTheLauncherIsStopped()
    {
        Level();
        // While StopAllMovement is set nothing launches; the launcher is stopped before the flag
        // is cleared, so six more seconds still bring no rocket.
        MoveShip.StopAllMovement = true;
        RocketLaunch launcher = Launcher(4);
        Run(1.5f);
        Assert.DoesNotContain(projectiles.bossProjectile, r => r.activeSelf);
        MoveShip.StopAllMovement = false;
        launcher.StopGenerateRockets();
        Run(6);
        Assert.DoesNotContain(projectiles.bossProjectile, r => r.activeSelf);
    }
}
