/*
 * Checks in simulated time how mines, drones, snipers and defenders light up, move, shoot, take
 * damage and die, along with the shared enemy hit points. Helpers build inactive mines and
 * defenders piece by piece. Collisions are delivered through SendMessage with Hit. Game counters
 * are static, and some tests set them before the kill they expect to count down.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// The mine stays inactive while its model renderer, audio, obstacle damage 7 and hit points
    /// are added; later hp checks expect exactly that damage of 7.
    /// </summary>
    BombScript Mine(float z, bool staticMine = false)
    {
        GameObject go = Obj("Mine", new Vector3(0, 0, z));
        go.SetActive(false);
        Obj("Mine Model", default, go.transform).AddComponent<Renderer>();
        go.AddComponent<AudioSource>();
        go.AddComponent<ObstacleObject>().damage = 7;
        go.AddComponent<EnemyScript>();
        return Make<BombScript>(b =>
        {
            b.changeIllumIntensive = true;
            b.activateSound = SoundTypes.CollideBomb;
            b.staticMine = staticMine;
        }, go);
    }

    /// <summary>
    /// Reading material makes the renderer's own copy on first use, and an unset float reads 0, so
    /// a mine that never set _Intensity counts as dark.
    /// </summary>
    static bool Lit(BombScript mine)
    {
        return mine.GetComponentInChildren<Renderer>().material.GetFloat("_Intensity") == 3;
    }

    [Fact]
    public void MineLightsUpOnceSpeaksAndChasesTheShip()
    {
        Level();
        BombScript mine = Mine(8);
        Run(0.05f);
        Assert.True(Lit(mine));
        Assert.True(mine.GetComponent<AudioSource>().isPlaying);
        Assert.True(sound.effectsSource.isPlaying);
        Assert.True(GameController.FirstMineDetected);
        Assert.True(game.shootTip.activeSelf);
        Run(0.5f);
        Assert.Equal(2.5f, mine.transform.position.z, 1);
        // With the mine near z 2.5, the ship at 90 keeps it and the ship at 110 hides it, which
        // puts the hide distance between about 87.5 and 107.5.
        mine.CheckDistanceToHide();
        ship.transform.position = new Vector3(0, 0, 90);
        Run(1.1f);
        Assert.True(mine.gameObject.activeSelf);
        ship.transform.position = new Vector3(0, 0, 110);
        Run(1.1f);
        Assert.False(mine.gameObject.activeSelf);
    }

    [Fact]
    public void StealthShrinksTheRadiusArtifactTwoKeepsMinesStillAndMinesBehindAreIgnored()
    {
        // Stealth level 4 is expected to leave the mine at 9 dark but light the one at 7.5, and
        // artifact 2 should keep that mine still with the static activation sound.
        PlayerPrefs.SetInt("Ability_Stealth", 4);
        ArtifactsController.selectedArtifact = 2;
        Level();
        BombScript far = Mine(9);
        BombScript near = Mine(7.5f);
        BombScript behind = Mine(-5);
        Run(1);
        Assert.False(Lit(far));
        Assert.True(Lit(near));
        Assert.False(Lit(behind));
        Assert.Equal(7.5f, near.transform.position.z);
        Assert.Equal(SoundTypes.StaticBombActivate, near.activateSound);
    }

    [Fact]
    public void StaticMineDetonatesAfterItsCountdownAndHurtsOnlyInRange()
    {
        Level();
        BombScript mine = Mine(5, true);
        mine.flySpeed = 0;
        // The countdown is expected to end between 1.4 and 1.6 s, taking hp from 100 to 93 by the
        // damage of 7. With the ship moved to -30, about 35 away, no damage lands.
        Run(1.4f);
        Assert.Equal(100, game.hp);
        Run(0.2f);
        Assert.Equal(93, game.hp);
        Assert.True(mine == null);

        BombScript away = Mine(5, true);
        away.flySpeed = 0;
        Run(0.1f);
        ship.transform.position = new Vector3(0, 0, -30);
        Run(1.5f);
        Assert.Equal(93, game.hp);
        Assert.True(away == null);
    }

    [Fact]
    public void DroneShootsEveryPeriodAndTheDamageLandsAfterTheFlight()
    {
        Level();
        // The first shot near 1 s shows one rocket particle and its 5 damage lands by 1.2 s. No
        // hit comes in the next 1.2 s, and the second hit lands by 4.0 s.
        Object.Instantiate(game.dronePrefab, new Vector3(0, 0, 30), Quaternion.identity);
        Run(1);
        Assert.Equal(100, game.hp);
        Assert.Equal(1, particles.simplyRocketParticle.particleCount);
        Run(0.2f);
        Assert.Equal(95, game.hp);
        Run(1.2f);
        Assert.Equal(95, game.hp);
        Run(1.6f);
        Assert.Equal(90, game.hp);
    }

    [Fact]
    public void DroneIsDestroyedByLayers0And12UnlessImmune()
    {
        Level();
        GameObject drone = Object.Instantiate(game.dronePrefab);
        // Set to 1 so the kill is expected to bring it to 0.
        GameController.DroneCounter = 1;
        Run(0.05f);
        drone.GetComponent<EnemyScript>().immune = true;
        // Layer 0 is ignored while immune and layer 5 does nothing, but layer 12 destroys the
        // drone.
        drone.SendMessage("OnCollisionEnter", Hit(0));
        drone.GetComponent<EnemyScript>().immune = false;
        drone.SendMessage("OnCollisionEnter", Hit(5));
        Assert.True(drone.activeSelf);
        drone.SendMessage("OnCollisionEnter", Hit(12));
        Assert.False(drone.activeSelf);
        Assert.Equal(0, GameController.DroneCounter);
    }

    [Fact]
    public void SniperShootsWithTheSnipeSound()
    {
        Level();
        // Only the SnipeAttack slot holds a clip, 5 s long, so the effects source playing at 1.2 s
        // shows that this exact sound was played.
        sound.sounds = new AudioClip[sound.sounds.Length];
        sound.sounds[(int)SoundTypes.SnipeAttack] = Clip(5);
        Object.Instantiate(game.sniperPrefab, new Vector3(0, 0, 30), Quaternion.identity);
        Run(1);
        Assert.False(sound.effectsSource.isPlaying);
        Assert.Equal(1, particles.powerfulRocketParticle.particleCount);
        Run(0.2f);
        Assert.True(sound.effectsSource.isPlaying);
        Assert.Equal(95, game.hp);
    }

    [Fact]
    public void SniperDiesOnStrongHitsLosesOneHpOnWeakOnesAndIgnoresHitsWhileImmune()
    {
        Level();
        GameObject sniper = Object.Instantiate(game.sniperPrefab);
        GameController.SniperCounter = 2;
        Run(0.05f);
        EnemyScript hp = sniper.GetComponent<EnemyScript>();
        hp.immune = true;
        sniper.SendMessage("OnCollisionEnter", Hit(0, 5));
        Assert.True(sniper.activeSelf);
        hp.immune = false;
        // The weaker hit is expected to cost hp without a kill, deactivate the object that hit,
        // and leave the sniper counter at 2; the following Hit(0, 3) kills.
        Collision weak = Hit(12, 2);
        sniper.SendMessage("OnCollisionEnter", weak);
        Assert.Equal(1, hp.hp);
        Assert.False(weak.gameObject.activeSelf);
        Assert.Equal(2, GameController.SniperCounter);
        sniper.SendMessage("OnCollisionEnter", Hit(0, 3));
        Assert.False(sniper.activeSelf);
        Assert.Equal(1, GameController.SniperCounter);
    }

    DefenderScript Defender(int drones)
    {
        GameObject go = Obj("Defender", new Vector3(0, 0, 40));
        go.SetActive(false);
        go.AddComponent<Renderer>().sharedMaterial = new Material();
        go.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", Color.white);
        go.AddComponent<EnemyScript>().hp = 10;
        go.AddComponent<ObstacleObject>();
        DefenderScript defender = Make<DefenderScript>(d => { d.dronePref = game.dronePrefab; d.dronesCount = drones; }, go);
        Run(0.1f);
        return defender;
    }

    [Fact]
    public void DefenderRingsItselfWithStillImmuneEscortsAndItsDeathFreesThem()
    {
        Level();
        DefenderScript defender = Defender(7);
        GameController.DefenderCounter = 1;
        Assert.Equal(7, GameController.DroneCounter);
        Assert.All(defender.drones, d => Assert.True(d.hpScript.immune && !d.isCanFly));
        // Drone 1 sits one seventh of a turn round a radius-4 ring: x = 4·sin(51.43°) ≈ 3.127.
        Assert.Equal(4 * Mathf.Sin(360f / 7 * Mathf.Deg2Rad), defender.drones[1].transform.localPosition.x, 3);
        Collision weak = Hit(0, 2);
        defender.gameObject.SendMessage("OnCollisionEnter", weak);
        Run(0.05f);
        // The weak hit is expected to take hp from 10 to 8 and fade the tint alpha to 0.1.
        Assert.Equal(8, defender.GetComponent<EnemyScript>().hp);
        Assert.False(weak.gameObject.activeSelf);
        Assert.Equal(0.1f, defender.GetComponent<Renderer>().material.GetColor("_TintColor").a);
        defender.gameObject.SendMessage("OnCollisionEnter", Hit(12, 3));
        Assert.False(defender.gameObject.activeSelf);
        Assert.Equal(0, GameController.DefenderCounter);
        Assert.All(defender.drones, d => Assert.True(!d.hpScript.immune && d.isCanFly));
    }

    [Fact]
    public void EnemyTakesNoDamageWhileImmuneAndDiesAtZero()
    {
        Level();
        // With hp 2, GetDamage is expected to return true only on the killing blow, after which
        // the object is gone and 30 debris particles are emitted.
        EnemyScript enemy = Make<EnemyScript>(e => e.hp = 2);
        enemy.immune = true;
        Assert.False(enemy.GetDamage(5));
        enemy.immune = false;
        Assert.False(enemy.GetDamage(1));
        Assert.Equal(1, enemy.hp);
        Assert.True(enemy.GetDamage(1));
        Assert.True(enemy == null);
        Assert.Equal(30, particles.debrisEnemyParticle.particleCount);
    }
}
