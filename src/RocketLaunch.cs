/*
 * Fires boss rockets in volleys from a coroutine started in Start. After startRocketsDeley it
 * picks one random flight curve per volley, launches volleySize rockets rocketDelay apart, then
 * waits shootingPeriod before the next volley. Each rocket comes from ProjectileController's boss
 * pool, frag or plain according to FragRocket, and is set up here with its spawn point, target,
 * curve values and health. While MoveShip.StopAllMovement is set, launches are skipped but the
 * volley timing keeps running.
 */
using System;
using System.Collections;
using UnityEngine;

public class RocketLaunch : MonoBehaviour
{
    public RocketCurveParam[] flyCurves;
    public Transform[] mainTargets;
    public Transform[] rocketSpawnPoints;
    public float shootingPeriod = 5f;
    public float rocketDelay = 0.2f;
    public int volleySize = 4;
    public float startRocketsDeley = 0.5f;
    private Transform _transform;
    public GameController gameControll;
    public bool FragRocket;

    private void Awake()
    {
        this._transform = base.transform;
    }

    private void Start()
    {
        // Started by name so that StopGenerateRockets can stop it with the same string.
        base.StartCoroutine("GenerateRockets_C");
    }

    private IEnumerator GenerateRockets_C()
    {
        yield return new WaitForSeconds(this.startRocketsDeley);
        while (true)
        {
            RocketCurveParam param = this.flyCurves[UnityEngine.Random.Range(0, this.flyCurves.Length)];
            int rocketsCount = 0;
            while (rocketsCount < this.volleySize)
            {
                if (!MoveShip.StopAllMovement)
                {
                    this.GenerateRockets(param, rocketsCount);
                }
                yield return new WaitForSeconds(this.rocketDelay);
                rocketsCount++;
            }
            yield return new WaitForSeconds(this.shootingPeriod);
        }
    }

    protected virtual void GenerateRockets(RocketCurveParam param, int spawnIndex)
    {
        SoundController.GetInstance().Play(SoundTypes.BossRocketAppearance);
        // Example: volleySize 4 with 2 spawn points fires from points 0, 1, 0 and 1.
        Transform spawnPoint = this.rocketSpawnPoints[spawnIndex % this.rocketSpawnPoints.Length];
        GameObject rocketObject = this.FragRocket ? ProjectileController.GetInstance().GetBossFragProjectile() : ProjectileController.GetInstance().GetBossProjectile();
        rocketObject.transform.position = spawnPoint.position;
        rocketObject.transform.rotation = this._transform.rotation;
        BossRocket rocket = rocketObject.GetComponent<BossRocket>();
        // Even volley indices pass true and odd ones pass false.
        rocket.MyAwake(spawnIndex % 2 == 0);
        // Uses the wrapped index, as the spawn point does. With 4 points, points 0 and 1 get +45 and
        // points 2 and 3 get -45, so index 5, which fires from point 1, turns as point 1's rockets do.
        rocket.rotateSpeed = ((spawnIndex % this.rocketSpawnPoints.Length >= this.rocketSpawnPoints.Length / 2) ? -45 : 45);
        rocket.flyCurve = param.flyCurve;
        // Each rocket picks its own target, amplitude and flight time; the float Random.Range
        // includes both ends of each range.
        rocket.target = this.mainTargets[UnityEngine.Random.Range(0, this.mainTargets.Length)];
        rocket.amplitude = UnityEngine.Random.Range(param.amplitudeRange.x, param.amplitudeRange.y);
        rocket.flyTime = UnityEngine.Random.Range(param.flyTimeRange.x, param.flyTimeRange.y);
        rocket.parent = spawnPoint;
        rocket.gameControll = this.gameControll;
        rocket.Rocket.GetComponent<EnemyScript>().hp = param.hp;
        rocket.Rocket.layer = 8;
        rocket.Rocket.GetComponent<ObstacleObject>().CollisionSound = SoundTypes.CollideBomb;
    }

    public void StopGenerateRockets()
    {
        base.StopCoroutine("GenerateRockets_C");
    }

    [Serializable]
    public class RocketCurveParam
    {
        /// <summary>
        /// The Vector2 ranges are read as x for the minimum and y for the maximum; hp is copied to
        /// each rocket's EnemyScript.
        /// </summary>
        public AnimationCurve flyCurve;
        public Vector2 amplitudeRange;
        public Vector2 flyTimeRange;
        public int hp = 2;
    }
}
