// The host's part: Unity would load the briefing and the boss-fight level and run their frames.
// Here both scenes are built in code from the game's own classes and run through the engine
// stand-in; the player's part is a hit on the boss every two seconds.
using System;
using System.Reflection;
using SWS;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// One frame's length; at 30 frames a second the boss loop reads frame / 30 as whole seconds
    /// and frame % 60 as every two seconds.
    /// </summary>
    const float FrameTime = 1f / 30;

    static void Main()
    {
        // The level the menu picked.
        GlobalPointManager.currentLevelName = "BossFight";
        // Marks the briefing as the loaded level before its objects are built; the loop below then
        // waits for the name to change to currentLevelName, the picked level.
        Application.LoadLevel("BossFight_Briefing");
        // The returned source is watched so the first frame it plays can be reported;
        // BuildBriefing also builds the sounds and the fade menu.
        AudioSource brief = BuildBriefing();
        Console.WriteLine("Briefing: " + Application.loadedLevelName);
        float time = 0;
        // There is no frame cap, so the loop ends only when a load switches loadedLevelName to the
        // picked level; time adds FrameTime for each frame run, so it moves in 1/30 s steps.
        while (Application.loadedLevelName != GlobalPointManager.currentLevelName)
        {
            Host.RunFrame(FrameTime);
            time += FrameTime;
            // Reports the speech once: isPlaying turns true after a clip is started on the source,
            // and clearing brief stops any later report.
            if (brief != null && brief.isPlaying)
            {
                Console.WriteLine("Briefing speech at " + time.ToString("F1") + " s: " + brief.clip.name + ", " + brief.clip.length + " s");
                brief = null;
            }
        }
        Console.WriteLine("Level loaded after " + time.ToString("F1") + " s: " + Application.loadedLevelName);

        // The boss and the game controller are looked up below rather than taken from BuildLevel,
        // which returns only the score screen.
        ScoreResults results = BuildLevel();
        // Only the boss gets a CatchUpScript in BuildLevel, so this finds the boss and takes its
        // EnemyScript, which starts at hp 30.
        EnemyScript boss = UnityEngine.Object.FindObjectOfType<CatchUpScript>().GetComponent<EnemyScript>();
        GameController game = UnityEngine.Object.FindObjectOfType<GameController>();
        int frame = 0;
        // Stays -1 until the score screen opens, then holds the Time.time at which it opened.
        float shownAt = -1;
        // Runs at most 400 * 30 = 12000 frames, which is 400 s of game time, or stops 12 s after
        // the score screen opens, so the screen runs that long before its state is printed.
        while (frame < 400 * 30 && (shownAt < 0 || Time.time < shownAt + 12))
        {
            frame++;
            // A hit lands every 60 frames, which is every 2 s, while movement runs; once a win or
            // loss sets StopAllMovement, no more hits land. With hp 30 and no immunity, the
            // thirtieth hit at t=60 s brings hp to 0, and EnemyScript then kills the boss.
            if (frame % 60 == 0 && boss != null && !MoveShip.StopAllMovement)
            {
                boss.GetDamage(1);
            }
            // The hit lands before the frame runs, so that frame's scripts already see the lower
            // hp.
            Host.RunFrame(FrameTime);
            // Prints a status line once a second until the score screen opens.
            if (frame % 30 == 0 && shownAt < 0)
            {
                Console.WriteLine("t=" + frame / 30 + "s boss hp " + (boss != null ? boss.hp : 0) + ", ship hp " + game.hp + ", drones " + GameController.DroneCounter + ", snipers " + GameController.SniperCounter + ", reinforcements in " + game.reinforceTimerText.text);
            }
            // scoreUI_root is built inactive, so its turning active is the sign that the score
            // screen was opened.
            if (shownAt < 0 && results.scoreUI_root.activeSelf)
            {
                shownAt = Time.time;
                Console.WriteLine("Score screen opens at t=" + frame / 30 + "s");
            }
        }
        // Prints each of the five bars BuildLevel made, with the slider value to two places.
        for (int i = 0; i < results.scoreAndLimits.Length; i++)
        {
            Console.WriteLine("Bar " + (i + 1) + ": " + results.scoreAndLimits[i].text + " (" + results.sliders[i].value.ToString("F2") + ")");
        }
        Console.WriteLine("Hi score: " + results.HiScore.text);
        // Counts skill points by the clip each one plays: points counts those playing the appear
        // clip, and fresh counts those playing the new clip.
        int points = 0, fresh = 0;
        foreach (GameObject point in results.skillPoints)
        {
            points += point.GetComponent<Animation>().IsPlaying("skill_point_appear") ? 1 : 0;
            fresh += point.GetComponent<Animation>().IsPlaying("skill_point_new") ? 1 : 0;
        }
        Console.WriteLine("Skill points: " + points + ", new: " + fresh);
    }

    /// <summary>
    /// Creates a named object under parent at a local position; with a null parent it sits at the
    /// root, where local and world position agree.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        return go;
    }

    // Fills a serialized private field, as Unity's scene loading does.
    static void Set(object target, string field, object value)
    {
        // Finds instance fields of any access declared on the target's runtime type; public
        // inherited fields are found too, but private inherited ones are not. A wrong name makes
        // GetField return null, and SetValue then throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Makes a mono clip at 8000 samples a second: 0.5 s gives 4000 samples, and the int cast
        // drops any fraction of a sample.
        return AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
    }

    static void BuildSounds()
    {
        // The object stays inactive while its fields are filled, so its components wake only at
        // SetActive(true), after their references are set; the same pattern is used below.
        GameObject go = new GameObject("Sound");
        go.SetActive(false);
        SoundController sound = go.AddComponent<SoundController>();
        // There is one slot for each SoundTypes name; the values run 0 to 12 in order, so slot i
        // holds the clip for value i.
        string[] names = Enum.GetNames(typeof(SoundTypes));
        sound.sounds = new AudioClip[names.Length];
        // Starts at 1 because slot 0 is none and stays null.
        for (int i = 1; i < names.Length; i++)
        {
            sound.sounds[i] = Clip(names[i], 0.5f);
        }
        // A single voice at index 0, the value of VoiceType.BombDetected.
        sound.voices = new[] { Clip("BombDetected", 2) };
        sound.effectsSource = go.AddComponent<AudioSource>();
        sound.ambientSource = go.AddComponent<AudioSource>();
        go.SetActive(true);
    }

    static AudioSource BuildBriefing()
    {
        // Each call makes a new SoundController, and its Awake makes it the one GetInstance
        // returns.
        BuildSounds();
        AudioSource brief = Make("BriefSource", null, Vector3.zero).AddComponent<AudioSource>();
        GameObject fadePrefab = Host.Prefab("Fade");
        fadePrefab.AddComponent<Renderer>().sharedMaterial = new Material();
        GameObject go = new GameObject("Fade In Menu");
        go.SetActive(false);
        FadeInMenuScript fade = go.AddComponent<FadeInMenuScript>();
        fade.fadePrefab = fadePrefab;
        fade.allUI = go.AddComponent<CanvasGroup>();
        go.SetActive(true);
        return brief;
    }

    static GameObject BuildRocket(string name, bool frag, AnimationCurve acceleration)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        BossRocket rocket = go.AddComponent<BossRocket>();
        // accelerationCurve is not public, so it is set by reflection; every rocket shares the one
        // curve passed in.
        Set(rocket, "accelerationCurve", acceleration);
        rocket.childContainer = Make("Container", go.transform, Vector3.zero).transform;
        rocket.Rocket = Make("Body", rocket.childContainer, Vector3.zero);
        rocket.Rocket.AddComponent<EnemyScript>();
        rocket.Rocket.AddComponent<ObstacleObject>();
        // Frag rockets get three frag children beside the body, and plain rockets get an empty
        // array.
        rocket.frags = new GameObject[frag ? 3 : 0];
        for (int i = 0; i < rocket.frags.Length; i++)
        {
            rocket.frags[i] = Make("Frag", rocket.childContainer, Vector3.zero);
        }
        return go;
    }

    static GameObject BuildEnemyPrefab<T>(string name, int damage) where T : AbstractEnemyClass
    {
        GameObject prefab = Host.Prefab(name);
        // Enemy1 is the layer the ship's enemyMask selects, the same layer the boss is put on.
        prefab.layer = LayerMask.NameToLayer("Enemy1");
        prefab.AddComponent<EnemyScript>();
        prefab.AddComponent<ObstacleObject>();
        prefab.AddComponent<SphereCollider>();
        T enemy = prefab.AddComponent<T>();
        // Each prefab gets its own barrel object, parented to the prefab so that every instance
        // copies it.
        enemy.barrelPoint = Host.Prefab("Barrel").transform;
        enemy.barrelPoint.SetParent(prefab.transform);
        enemy.shootPeriod = 5;
        enemy.projectileDamage = damage;
        return prefab;
    }

    static ScoreResults BuildLevel()
    {
        Make("Scene Settings", null, Vector3.zero).AddComponent<SceneSettings>();
        Make("Walker", null, Vector3.zero).AddComponent<WalkerCreator>();
        BuildSounds();

        GameObject particlePrefab = Host.Prefab("Particles");
        particlePrefab.AddComponent<ParticleSystem>();
        GameObject particlesGo = new GameObject("Particles");
        particlesGo.SetActive(false);
        ParticleController particles = particlesGo.AddComponent<ParticleController>();
        // Sets each non-public GameObject field declared on ParticleController itself to the one
        // particle prefab; public and inherited fields are left as they are.
        foreach (FieldInfo field in typeof(ParticleController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(particles, particlePrefab);
            }
        }
        particlesGo.SetActive(true);

        // The ship.
        GameObject ship = new GameObject("Ship");
        // The ship stays inactive until every ship component is wired; the game controller is
        // built and activated in between, so CollisionDetector can be given a reference to it.
        ship.SetActive(false);
        GameObject model = Make("Ship Model", ship.transform, Vector3.zero);
        model.AddComponent<SphereCollider>().radius = 2;
        MoveShip move = ship.AddComponent<MoveShip>();
        move.shipModel = model.transform;
        move.shipMoveContainer = ship.transform;
        // Moves 10 units a second forward; enemies read this speed to keep pace, and the boss's
        // splineMove also runs at 10.
        move.speed = 10;
        move.maxSpeed = 20;
        // Constant steering input: half yaw and no pitch.
        move.project = new Vector2(0.5f, 0);

        GameObject controllerGo = new GameObject("Game Controller");
        controllerGo.SetActive(false);
        GameController game = controllerGo.AddComponent<GameController>();
        game.shootTip = Make("Shoot Tip", null, Vector3.zero);
        game.shootTip.SetActive(false);
        game.reinforceTimerText = Make("Reinforce Timer", null, Vector3.zero).AddComponent<Text>();
        game.dronePrefab = BuildEnemyPrefab<DroneScript>("Drone", 1);
        game.sniperPrefab = BuildEnemyPrefab<SniperScript>("Sniper", 1);
        // A child of the ship, 40 ahead and 5 up, so new enemies keep that offset as the ship
        // moves.
        game.enemySpawnPoint = Make("Enemy Spawn", ship.transform, new Vector3(0, 5, 40)).transform;
        controllerGo.SetActive(true);

        CollisionDetector collisions = ship.AddComponent<CollisionDetector>();
        collisions.moveController = move;
        collisions.gameController = game;
        ShootController shoot = ship.AddComponent<ShootController>();
        shoot.aim = Make("Aim", ship.transform, new Vector3(0, 0, 3));
        shoot.aim.AddComponent<Renderer>().sharedMaterial = new Material();
        shoot.gatlingParticle = new[] { Make("Gatling", ship.transform, Vector3.zero).AddComponent<ParticleSystem>() };
        // A mask with only the Enemy1 layer's bit set.
        shoot.enemyMask = 1 << LayerMask.NameToLayer("Enemy1");
        GameObject pilotGo = Make("Pilot", ship.transform, Vector3.zero);
        pilotGo.AddComponent<Animator>();
        PilotController pilot = pilotGo.AddComponent<PilotController>();
        pilot.mainMove = move;
        pilot.addIK = true;
        pilot.weightLeftHand = 1;
        pilot.weightRightHand = 1;
        pilot.helm = Make("Helm", pilotGo.transform, new Vector3(0.3f, 0, 0.5f)).transform;
        pilot.handle = Make("Handle", pilotGo.transform, new Vector3(-0.3f, 0, 0.5f)).transform;
        pilot.shootJoystick = Make("Joystick", pilotGo.transform, new Vector3(0.3f, -0.2f, 0.4f)).transform;
        // Each control gets a Grip child 0.1 above it.
        foreach (Transform control in new[] { pilot.helm, pilot.handle, pilot.shootJoystick })
        {
            Make("Grip", control, new Vector3(0, 0.1f, 0));
        }
        Transform[] targets = new Transform[3];
        for (int i = 0; i < targets.Length; i++)
        {
            // Three targets in a row at x = -4, 0 and 4, each 2 ahead of the ship; BossArming gets
            // them as its main targets.
            targets[i] = Make("Rocket Target", ship.transform, new Vector3(i * 4 - 4, 0, 2)).transform;
        }
        ship.SetActive(true);

        // The pools of boss rockets.
        AnimationCurve acceleration = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        GameObject poolGo = new GameObject("Projectiles");
        poolGo.SetActive(false);
        ProjectileController pool = poolGo.AddComponent<ProjectileController>();
        // Pools of 8 plain and 4 frag rockets; BuildRocket leaves each one inactive.
        pool.bossProjectile = new GameObject[8];
        pool.bossFragProjectile = new GameObject[4];
        for (int i = 0; i < pool.bossProjectile.Length; i++)
        {
            pool.bossProjectile[i] = BuildRocket("Boss Rocket", false, acceleration);
        }
        for (int i = 0; i < pool.bossFragProjectile.Length; i++)
        {
            pool.bossFragProjectile[i] = BuildRocket("Frag Rocket", true, acceleration);
        }
        poolGo.SetActive(true);

        // Scores and the score screen.
        GameObject scoreGo = new GameObject("Score");
        scoreGo.SetActive(false);
        ScoreManager score = scoreGo.AddComponent<ScoreManager>();
        score.scoreLimits = new System.Collections.Generic.List<ScoreLimit>();
        // One limit of 1000 for each of the six ScoreType values.
        foreach (ScoreType type in Enum.GetValues(typeof(ScoreType)))
        {
            score.scoreLimits.Add(new ScoreLimit { scoreType = type, limit = 1000 });
        }
        score.TwoPointLimit = 800;
        score.ThreePointLimit = 3000;
        ScoreResults results = scoreGo.AddComponent<ScoreResults>();
        results.scoreUI_root = Make("Score UI", null, Vector3.zero);
        results.scoreUI_root.AddComponent<Animation>();
        // Starts hidden, and Main watches for it to turn active.
        results.scoreUI_root.SetActive(false);
        results.titles_root = Make("Titles", null, Vector3.zero);
        // Five bars, each a slider with a text, then three skill points with an animation each.
        results.sliders = new Slider[5];
        results.scoreAndLimits = new Text[5];
        for (int i = 0; i < 5; i++)
        {
            results.sliders[i] = Make("Bar", null, Vector3.zero).AddComponent<Slider>();
            results.scoreAndLimits[i] = Make("Bar Text", null, Vector3.zero).AddComponent<Text>();
        }
        results.skillPoints = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            results.skillPoints[i] = Make("Skill Point", null, Vector3.zero);
            results.skillPoints[i].AddComponent<Animation>();
        }
        results.HiScore = Make("Hi Score", null, Vector3.zero).AddComponent<Text>();
        scoreGo.SetActive(true);

        // The boss.
        GameObject bossGo = new GameObject("Boss");
        bossGo.SetActive(false);
        bossGo.layer = LayerMask.NameToLayer("Enemy1");
        // The boss starts 60 ahead of the ship, between distanceNear 40 and distanceFar 80.
        bossGo.transform.position = new Vector3(0, 0, 60);
        bossGo.AddComponent<SphereCollider>().radius = 5;
        bossGo.AddComponent<EnemyScript>().hp = 30;
        // Speed 10 matches the ship's, so the gap stays 60 while neither one is paused or changed.
        bossGo.AddComponent<splineMove>().speed = 10;
        CatchUpScript catchUp = bossGo.AddComponent<CatchUpScript>();
        catchUp.Boss = true;
        catchUp.moveControll = move;
        catchUp.distanceFar = 80;
        catchUp.distanceNear = 40;
        GameObject bossModel = Make("Boss Model", bossGo.transform, Vector3.zero);
        bossModel.AddComponent<MeshFilter>();
        // These three fields are not public and are set by reflection; the meshes are named 3 down
        // to 1, and every damage point is the boss itself.
        Set(catchUp, "bossModelObject", bossModel);
        Set(catchUp, "bossMeshes", new[] { new Mesh { name = "Boss Mesh 3" }, new Mesh { name = "Boss Mesh 2" }, new Mesh { name = "Boss Mesh 1" } });
        Set(catchUp, "DamagePoints", new[] { bossGo.transform, bossGo.transform, bossGo.transform });
        BossArming arming = bossGo.AddComponent<BossArming>();
        arming.gameControll = game;
        arming.mainTargets = targets;
        arming.rocketSpawnPoints = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Four spawn points: i=0 gives (-3, 2), 1 gives (-3, -2), 2 gives (3, 2) and 3 gives
            // (3, -2).
            arming.rocketSpawnPoints[i] = Make("Rocket Spawn", bossGo.transform, new Vector3(i < 2 ? -3 : 3, i % 2 == 0 ? 2 : -2, 0)).transform;
        }
        // One curve serves both plain and frag rockets: it rises from 0 to 1 at half time and
        // falls back to 0, with amplitude 1 to 3 and flight time 2 to 3 s.
        RocketLaunch.RocketCurveParam curve = new RocketLaunch.RocketCurveParam { flyCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)), amplitudeRange = new Vector2(1, 3), flyTimeRange = new Vector2(2, 3) };
        arming.flyCurves = new[] { curve };
        arming.fragFlyCurves = new[] { curve };
        arming.droneCount = 3;
        arming.maxDroneCount = 5;
        arming.timerReinforce = 15;
        arming.shortTimerReinforce = 8;
        BossFightSounds speech = bossGo.AddComponent<BossFightSounds>();
        bossGo.AddComponent<AudioSource>();
        speech.bossSpeech = new System.Collections.Generic.List<AudioClip>();
        // Eight speech clips of 2 s each.
        for (int i = 0; i < 8; i++)
        {
            speech.bossSpeech.Add(Clip("Boss Speech " + i, 2));
        }
        speech.titlesSound = Clip("Titles", 1);
        speech.minVolumePersent = 0.25f;
        bossGo.SetActive(true);
        return results;
    }
}
