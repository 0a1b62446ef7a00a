/*
 * Shared base for the game's tests: the constructor resets the scene, saved prefs and the static
 * flags the scripts read, and the helpers build objects as a scene and its inspector would. Make
 * is the core pattern, filling a component's fields on an inactive object and only then activating
 * it. Level builds the controllers a level needs and stores them in the protected fields that
 * tests read; Boss uses ship and game from those fields, so Level must run first. Run advances
 * time in fixed frames, and parallel runs are turned off because all tests share statics and one
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene with the statics it reads reset.
public abstract class GameTest
{
    protected SoundController sound;
    protected ParticleController particles;
    protected MoveShip ship;
    protected GameController game;
    protected ProjectileController projectiles;
    protected ScoreManager score;
    protected ScoreResults results;
    protected GameObject portal;
    /// <summary>
    /// Three empty meshes handed to CatchUpScript's non-public bossMeshes field by Boss.
    /// </summary>
    protected Mesh[] bossMeshes = { new Mesh(), new Mesh(), new Mesh() };

    protected GameTest()
    {
        // The scene is named Test, which is why ScoreTests read keys such as Test_HiScore and log
        // LevelName:Test.
        Application.LoadLevel("Test");
        // Prefs are wiped before InitFromSave, so the global points load from an empty save; tests
        // that seed prefs do so in their own body, after this constructor and before Level.
        PlayerPrefs.DeleteAll();
        GlobalPointManager.InitFromSave();
        GlobalPointManager.GearVR_Mode = false;
        // These statics outlive any scene, so each is reset here for every test.
        ArtifactsController.selectedArtifact = -1;
        MoveShip.StopAllMovement = false;
        MoveShip.moveBack = false;
        GameController.FirstMineDetected = false;
    }

    protected static GameObject Obj(string name, Vector3 position = default, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    // Adds T to an inactive object, lets setup fill it as the inspector would, then activates it.
    protected static T Make<T>(Action<T> setup = null, GameObject go = null) where T : Component
    {
        go = go ?? new GameObject(typeof(T).Name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    protected static void Run(float seconds, float dt = 0.05f)
    {
        // Frames are counted by rounding, so Run(3.05f) gives 61 frames of 0.05 s; Run(0.02f)
        // rounds to zero and runs no frame.
        for (int i = 0; i < Math.Round(seconds / dt); i++)
            Host.RunFrame(dt);
    }

    protected static void Set(object target, string field, object value)
    {
        // A wrong field name makes GetField return null, and the SetValue call then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    protected static AudioClip Clip(float seconds = 1)
    {
        // Samples at 1000 Hz, so the sample count is seconds times 1000; Clip(3) is 3000 samples,
        // three seconds, and fractions of a sample are truncated.
        return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);
    }

    // A collision with a new obstacle on that layer.
    protected static Collision Hit(int layer, int damage = 1, ObstacleType type = ObstacleType.Default)
    {
        GameObject go = Obj("Obstacle");
        go.layer = layer;
        ObstacleObject obstacle = go.AddComponent<ObstacleObject>();
        obstacle.damage = damage;
        obstacle.obstacleType = type;
        // The obstacle stays active, so a test can check whether the code under test deactivated
        // it; the contact is at the origin with an upward normal.
        return new Collision(go.AddComponent<SphereCollider>(), Vector3.zero, Vector3.up);
    }

    protected SoundController Sound()
    {
        return sound = Make<SoundController>(s =>
        {
            // One slot per SoundTypes name; slot 0 stays null and every other slot gets a
            // one-second clip.
            s.sounds = new AudioClip[Enum.GetNames(typeof(SoundTypes)).Length];
            for (int i = 1; i < s.sounds.Length; i++)
                s.sounds[i] = Clip();
            s.voices = new[] { Clip() };
            s.effectsSource = s.gameObject.AddComponent<AudioSource>();
            s.ambientSource = s.gameObject.AddComponent<AudioSource>();
        });
    }

    /// <summary>
    /// Built inactive, so it waits in a pool until handed out; the acceleration curve is linear
    /// from 0 to 1, and a frag rocket gets one Frag child beside its Body.
    /// </summary>
    protected static GameObject Rocket(bool frag)
    {
        GameObject go = Obj("Rocket");
        go.SetActive(false);
        BossRocket rocket = go.AddComponent<BossRocket>();
        Set(rocket, "accelerationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        rocket.childContainer = Obj("Container", default, go.transform).transform;
        rocket.Rocket = Obj("Body", default, rocket.childContainer);
        rocket.Rocket.AddComponent<EnemyScript>();
        rocket.Rocket.AddComponent<ObstacleObject>();
        rocket.frags = frag ? new[] { Obj("Frag", default, rocket.childContainer) } : new GameObject[0];
        return go;
    }

    /// <summary>
    /// Each enemy prefab is on layer 8, the same layer ShootController's test targets with
    /// enemyMask 1 &lt;&lt; 8, and has 2 hp and a Barrel child.
    /// </summary>
    protected static GameObject EnemyPrefab<T>() where T : AbstractEnemyClass
    {
        GameObject prefab = Host.Prefab(typeof(T).Name);
        prefab.layer = 8;
        prefab.AddComponent<EnemyScript>().hp = 2;
        prefab.AddComponent<ObstacleObject>();
        prefab.AddComponent<SphereCollider>();
        T enemy = prefab.AddComponent<T>();
        enemy.barrelPoint = Host.Prefab("Barrel").transform;
        enemy.barrelPoint.SetParent(prefab.transform);
        enemy.catchTime = 0;
        enemy.shootPeriod = 2;
        enemy.projectileDamage = 5;
        return prefab;
    }

    // A level's shared parts, a still ship at the origin among them, after one frame.
    protected void Level()
    {
        portal = Obj("Portal");
        Make<SceneSettings>(s => s.portal = portal);
        Sound();
        GameObject particlePrefab = Host.Prefab("Particles");
        particlePrefab.AddComponent<ParticleSystem>();
        particles = Make<ParticleController>(p =>
        {
            // Every non-public GameObject field declared on ParticleController gets the same
            // prefab, so each effect slot is filled without naming the fields.
            foreach (FieldInfo f in typeof(ParticleController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.FieldType == typeof(GameObject))
                    f.SetValue(p, particlePrefab);
        });
        GameObject model = Obj("Ship Model");
        model.AddComponent<SphereCollider>().radius = 1;
        ship = Make<MoveShip>(m =>
        {
            m.shipModel = model.transform;
            m.shipMoveContainer = m.transform;
            m.speed = 0;
            m.maxSpeed = 20;
        });
        // The model is parented only after Make returns, so while the ship is being activated its
        // shipModel is still a root object at the origin.
        model.transform.SetParent(ship.transform);
        game = Make<GameController>(g =>
        {
            g.shootTip = Obj("Tip");
            g.shootTip.SetActive(false);
            g.reinforceTimerText = Obj("Timer").AddComponent<Text>();
            g.dronePrefab = EnemyPrefab<DroneScript>();
            g.sniperPrefab = EnemyPrefab<SniperScript>();
            // The spawn point sits 20 units ahead of the ship on z.
            g.enemySpawnPoint = Obj("Spawn", new Vector3(0, 0, 20)).transform;
        });
        projectiles = Make<ProjectileController>(p =>
        {
            // Six plain rockets and two frag rockets; ProjectileTests expect the plain pool to
            // come back to its first rocket on the seventh call.
            p.bossProjectile = new GameObject[6];
            for (int i = 0; i < 6; i++)
                p.bossProjectile[i] = Rocket(false);
            p.bossFragProjectile = new[] { Rocket(true), Rocket(true) };
        });
        score = Make<ScoreManager>(s =>
        {
            s.scoreLimits = new List<ScoreLimit>();
            // Every score type gets a limit of 1000, with 1200 and 3000 as the two- and
            // three-point bars; for example Enemy 1400 is expected to count as 1000.
            foreach (ScoreType t in Enum.GetValues(typeof(ScoreType)))
                s.scoreLimits.Add(new ScoreLimit { scoreType = t, limit = 1000 });
            s.TwoPointLimit = 1200;
            s.ThreePointLimit = 3000;
        });
        results = Make<ScoreResults>(r =>
        {
            r.scoreUI_root = Obj("Score UI");
            r.scoreUI_root.AddComponent<Animation>();
            r.scoreUI_root.SetActive(false);
            r.titles_root = Obj("Titles");
            r.titles_root.SetActive(false);
            // Five bars, each with a text, and three skill point marks, each mark with an
            // Animation so tests can check which clip plays.
            r.sliders = new Slider[5];
            r.scoreAndLimits = new Text[5];
            for (int i = 0; i < 5; i++)
            {
                r.sliders[i] = Obj("Bar").AddComponent<Slider>();
                r.scoreAndLimits[i] = Obj("Bar Text").AddComponent<Text>();
            }
            r.skillPoints = new GameObject[3];
            for (int i = 0; i < 3; i++)
                (r.skillPoints[i] = Obj("Point")).AddComponent<Animation>();
            r.HiScore = Obj("Hi Score").AddComponent<Text>();
        });
        Run(0.05f);
    }

    protected static RocketLaunch.RocketCurveParam Curve()
    {
        return new RocketLaunch.RocketCurveParam { flyCurve = new AnimationCurve(new Keyframe(0, 0)), amplitudeRange = new Vector2(0, 0), flyTimeRange = new Vector2(2, 3) };
    }

    // A boss with 300 hp, three phases, four rocket spawn points and eight speech lines.
    protected GameObject Boss(Vector3 position)
    {
        GameObject go = Obj("Boss", position);
        // Kept inactive while its many components are wired, as Make does, so none of them starts
        // with empty fields.
        go.SetActive(false);
        go.layer = 8;
        go.AddComponent<EnemyScript>().hp = 300;
        go.AddComponent<SWS.splineMove>().speed = 10;
        CatchUpScript catchUp = go.AddComponent<CatchUpScript>();
        catchUp.Boss = true;
        catchUp.moveControll = ship;
        catchUp.distanceFar = 100;
        catchUp.distanceNear = 10;
        GameObject model = Obj("Boss Model", default, go.transform);
        model.AddComponent<MeshFilter>();
        // These CatchUpScript fields are not public, so Set writes them; all three damage points
        // are the boss's own transform.
        Set(catchUp, "bossModelObject", model);
        Set(catchUp, "bossMeshes", bossMeshes);
        Set(catchUp, "DamagePoints", new[] { go.transform, go.transform, go.transform });
        BossArming arming = go.AddComponent<BossArming>();
        arming.gameControll = game;
        arming.mainTargets = new[] { ship.shipModel };
        arming.rocketSpawnPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
            arming.rocketSpawnPoints[i] = Obj("Spawn", new Vector3(i, 0, 0), go.transform).transform;
        arming.flyCurves = new[] { Curve() };
        arming.fragFlyCurves = new[] { Curve() };
        arming.droneCount = 2;
        arming.maxDroneCount = 3;
        arming.timerReinforce = 5;
        arming.shortTimerReinforce = 2;
        arming.droneReinforcePeriod = 4;
        BossFightSounds speech = go.AddComponent<BossFightSounds>();
        go.AddComponent<AudioSource>();
        speech.bossSpeech = new List<AudioClip>();
        for (int i = 0; i < 8; i++)
            speech.bossSpeech.Add(Clip());
        speech.titlesSound = Clip();
        go.SetActive(true);
        return go;
    }
}
