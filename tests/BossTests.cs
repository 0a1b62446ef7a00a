/*
 * Runs a boss fight in simulated time and checks what each phase is expected to produce. Each test
 * builds a Level, spawns a Boss and advances time with Run, so every assertion depends on the
 * summed durations before it. Game counters and the movement stop flag are static fields, and the
 * tests read them directly.
 */
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    [Fact]
    public void BossArmingSendsDronesThenAfterTheCountdownSnipersThenFragRocketsAndReportsTheWin()
    {
        Level();
        GameObject boss = Boss(new Vector3(0, 0, 50));
        BossArming arming = boss.GetComponent<BossArming>();
        AudioSource voice = boss.GetComponent<AudioSource>();
        // Phase 2 is expected to add two drones and show "5" at once. By 4.55 s there should be
        // one more drone but no sniper, and two snipers once 5.15 s passes the countdown.
        Run(0.05f);
        arming.PreparePhase2();
        Assert.Equal(2, GameController.DroneCounter);
        Assert.Equal("5", game.reinforceTimerText.text);
        Run(0.05f);
        Assert.True(voice.isPlaying);
        Run(4.5f);
        Assert.Equal(3, GameController.DroneCounter);
        Assert.Equal(0, GameController.SniperCounter);
        Run(0.6f);
        Assert.Equal(2, GameController.SniperCounter);
        // Phase 3 starts with rocket generation stopped, and a frag rocket with its first pooled
        // projectile is expected within 0.6 s.
        arming.StopGenerateRockets();
        arming.StartPhase3();
        Run(0.6f);
        Assert.True(arming.FragRocket);
        Assert.True(projectiles.bossFragProjectile[0].activeSelf);
        // Destroying the boss is expected to stop all movement and show the score screen at once,
        // with no Run in between.
        Object.Destroy(boss);
        Assert.True(MoveShip.StopAllMovement);
        Assert.True(results.scoreUI_root.activeSelf);
    }

    [Fact]
    public void Phase3ShortensOnlyALongerReinforcementCountdown()
    {
        Level();
        BossArming arming = Boss(new Vector3(0, 0, 50)).GetComponent<BossArming>();
        Run(0.05f);
        arming.PreparePhase2();
        Run(1);
        // One second into the five-second countdown about 4 s remain, which phase 3 is expected to
        // cut to 2.
        arming.PreparePhase3();
        Assert.Equal("2", game.reinforceTimerText.text);
        Run(2.1f);
        Assert.Equal(2, GameController.SniperCounter);

        Application.LoadLevel("Test");
        Level();
        arming = Boss(new Vector3(0, 0, 50)).GetComponent<BossArming>();
        Run(0.05f);
        arming.PreparePhase2();
        Run(4.1f);
        // Here under a second remains, so phase 3 is expected to leave the countdown at 1 rather
        // than raise it.
        arming.PreparePhase3();
        Assert.Equal("1", game.reinforceTimerText.text);
    }

    [Fact]
    public void BossSpeechLinesPlayOneAfterAnotherAndDuckTheAmbientVolume()
    {
        Level();
        BossFightSounds speech = Boss(new Vector3(0, 0, 50)).GetComponent<BossFightSounds>();
        AudioSource voice = speech.GetComponent<AudioSource>();
        Run(0.05f);
        // Two 1.5 s lines queue back to back: the second still plays at 2.55 s and is done by 4.05
        // s, while the ambient volume stays lowered until shortly after.
        speech.PlayBossSpeach(Clip(1.5f));
        speech.PlayBossSpeach(Clip(1.5f));
        Run(1);
        Assert.True(sound.masterVolume < -1);
        Run(1.5f);
        Assert.True(voice.isPlaying);
        Run(1.5f);
        Assert.False(voice.isPlaying);
        Run(0.1f);
        Assert.True(sound.masterVolume < -1);
        Run(5);
        Assert.Equal(0, sound.masterVolume);
    }

    /// <summary>
    /// Linear curve, 2 s flight, amplitude 2 and a target 10 ahead on z; a null parent gives the
    /// lost-rocket case.
    /// </summary>
    BossRocket FlyingRocket(Transform parent)
    {
        BossRocket rocket = Rocket(false).GetComponent<BossRocket>();
        rocket.gameObject.SetActive(true);
        rocket.flyCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        rocket.amplitude = 2;
        rocket.flyTime = 2;
        rocket.parent = parent;
        rocket.target = Obj("Target", new Vector3(0, 0, 10)).transform;
        rocket.MyAwake(true);
        return rocket;
    }

    [Fact]
    public void BossRocketRollsAndFliesAlongItsCurvesThenIsPutAway()
    {
        BossRocket rocket = FlyingRocket(Obj("Spawn").transform);
        Assert.InRange(rocket.angle, 15, 134);
        Run(1);
        // Halfway through the flight the curve reads 0.5, so z is expected at 5 of 10 and the
        // child at height 1 of amplitude 2.
        Assert.Equal(5, rocket.transform.position.z, 1);
        Assert.Equal(1, rocket.childContainer.localPosition.y, 1);
        Assert.Equal(rocket.angle + 5, rocket.transform.eulerAngles.z, 1);
        Run(1.1f);
        Assert.False(rocket.gameObject.activeSelf);
        BossRocket lost = FlyingRocket(null);
        Run(0.05f);
        Assert.False(lost.gameObject.activeSelf);
    }

    [Fact]
    public void CatchUpKeepsPaceFasterWhenFarSlowerWhenNear()
    {
        Level();
        ship.speed = 10;
        SWS.splineMove far = Boss(new Vector3(0, 0, 500)).GetComponent<SWS.splineMove>();
        Run(2);
        // At ship speed 10, the boss is expected to run at 14–15 when 500 ahead, at 11–12.5 when
        // 50 ahead and at 8–9 alongside.
        Assert.InRange(far.speed, 14, 15);
        ship.transform.position = new Vector3(0, 0, far.transform.position.z - 50);
        Run(2);
        Assert.InRange(far.speed, 11, 12.5f);
        ship.transform.position = far.transform.position;
        Run(2);
        Assert.InRange(far.speed, 8, 9);
    }

    [Fact]
    public void BossChangesPhaseAtTwoThirdsAndOneThirdOfItsHp()
    {
        Level();
        GameObject boss = Boss(new Vector3(0, 0, 5));
        EnemyScript hp = boss.GetComponent<EnemyScript>();
        MeshFilter model = boss.GetComponentInChildren<MeshFilter>();
        Set(boss.GetComponent<CatchUpScript>(), "DamagePoints", new Transform[0]);
        // Hp 201 is expected to change nothing and 200 to trigger the swap, so the first threshold
        // is met at exactly 200.
        hp.hp = 201;
        Run(0.1f);
        Assert.Null(model.mesh);
        hp.hp = 200;
        Run(0.05f);
        Assert.Same(bossMeshes[1], model.mesh);
        Assert.Equal(LayerMask.NameToLayer("Invisible"), boss.layer);
        Assert.Equal(2, GameController.DroneCounter);
        Assert.Equal(1, particles.glowParticle.particleCount);
        Run(5.1f);
        Assert.Equal(8, boss.layer);
        hp.hp = 0;
        Run(0.1f);
        Assert.Same(bossMeshes[1], model.mesh);
        hp.hp = 100;
        Run(0.05f);
        Assert.Same(bossMeshes[0], model.mesh);
    }

    [Fact]
    public void BossFreezesWithEveryBossProjectileWhenMovementStops()
    {
        Level();
        GameObject boss = Boss(new Vector3(0, 0, 50));
        Run(1.5f);
        Assert.Contains(projectiles.bossProjectile, r => r.activeSelf);
        // The boss is expected to keep its z for a full second and drop every boss projectile.
        MoveShip.StopAllMovement = true;
        Run(0.05f);
        float z = boss.transform.position.z;
        Run(1);
        Assert.Equal(z, boss.transform.position.z);
        Assert.DoesNotContain(projectiles.bossProjectile, r => r.activeSelf);
    }
}
