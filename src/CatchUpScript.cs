/*
 * Keeps a spline-driven enemy near the player's ship and, for the boss, handles phase changes.
 * Each frame it compares the z gap to the ship with two distances and eases the spline speed
 * toward a multiple of the ship's speed. When the boss's health crosses a third of its maximum, it
 * picks a damage point and starts NextPhase. That coroutine pauses the boss, swaps its mesh, plays
 * explosions and calls BossArming's prepare and start methods in that order. When all movement
 * stops, the spline is paused and boss projectiles are halted.
 */
using UnityEngine;
using System.Collections;
using SWS;

public class CatchUpScript : MonoBehaviour {

    public float distanceFar;
    public float distanceNear;
    public float nearSpeedFactor = 0.8f;
    public float normalSpeedFactor = 1.1f;
    public float farSpeedFactor = 1.5f;

    public float returnTime = 5;

    public MoveShip moveControll;

    Transform _transform;
    splineMove curveControll;
    bool wasFar;

    public bool Boss;
    EnemyScript hpScript;
    int maxHp;
    int curPhase;

    [SerializeField]
    GameObject bossModelObject;

    [SerializeField]
    Mesh[] bossMeshes;

    [SerializeField]
    Transform[] DamagePoints;
    Transform lastDamagePoint;

    void Awake()
    {
        _transform = transform;
        curveControll = GetComponent<splineMove>();
        hpScript = GetComponent<EnemyScript>();
        // maxHp is read once here, so the phase thresholds use the health the enemy had at Awake.
        maxHp = hpScript.hp;
        curPhase = 2;
    }
	
	// Update is called once per frame
	void Update () {
        if (!MoveShip.StopAllMovement)
        {
            // With maxHp 300, the first change fires at hp ≤ 200 and the second at hp ≤ 100. The
            // integer division rounds the thresholds down.
            if (Boss && hpScript.hp <= curPhase * maxHp / 3 && hpScript.hp > 0)
            {
                // Called before the decrement, so the first change uses DamagePoints[2] and the
                // second DamagePoints[1].
                getDamageTarget();
                curPhase -= 1;
                StartCoroutine(NextPhase());
            }

            if (moveControll != null)
            {
                // Far ahead eases toward 1.5× ship speed and too close toward 0.8×. Between the
                // two, 1.1× applies only if the enemy was last far. The easing rate is
                // Time.deltaTime × 2.
                if (_transform.position.z - moveControll.shipMoveContainer.position.z > distanceFar)
                {
                    wasFar = true;
                    curveControll.ChangeSpeed(Mathf.Lerp(curveControll.speed, moveControll.speed * farSpeedFactor, Time.deltaTime * 2));
                }
                else if (_transform.position.z - moveControll.shipMoveContainer.position.z < distanceNear)
                {
                    wasFar = false;
                    curveControll.ChangeSpeed(Mathf.Lerp(curveControll.speed, moveControll.speed * nearSpeedFactor, Time.deltaTime * 2));
                }
                else if (wasFar)
                {
                    curveControll.ChangeSpeed(Mathf.Lerp(curveControll.speed, moveControll.speed * normalSpeedFactor, Time.deltaTime * 2));
                }
            }
        }
        else
        {
            curveControll.Pause(0);//Pause enemy
            ProjectileController.GetInstance().StopAllBossProjectile();//Stop all boss efects
        }
	}

    IEnumerator NextPhase()
    {
        curveControll.Pause(returnTime);
        // The boss sits on the Invisible layer for the whole pause and returns to Enemy1
        // afterwards.
        gameObject.layer = LayerMask.NameToLayer("Invisible");
        GetComponent<BossArming>().StopGenerateRockets();
        // The mesh index is the new phase, so it needs entries 1 and 0.
        bossModelObject.GetComponent<MeshFilter>().mesh = bossMeshes[curPhase];
        ParticleController.GetInstance().AddExplosionEffect(lastDamagePoint.position, ParticleController.GetInstance().debrisBombParticle, 50);
        ParticleController.GetInstance().AddExplosionEffect(lastDamagePoint.position, ParticleController.GetInstance().glowParticle, 1);
        ParticleController.GetInstance().AddExplosionEffect(lastDamagePoint.position, ParticleController.GetInstance().sparcleParticle, 70);
        if(curPhase == 1)
        {
            GetComponent<BossArming>().PreparePhase2();
        }
        if(curPhase == 0)
        {
            GetComponent<BossArming>().PreparePhase3();
        }
        yield return new WaitForSeconds(returnTime);
        gameObject.layer = LayerMask.NameToLayer("Enemy1");
        // The next phase waits until the boss has caught back up out of the far zone.
        while (wasFar)
            yield return new WaitForEndOfFrame();
        if (curPhase == 1)
        {
            GetComponent<BossArming>().StartPhase2();
        }
        if (curPhase == 0)
        {
            GetComponent<BossArming>().StartPhase3();
        }
    }

    public Transform getDamageTarget()
    {
        Transform damageTarget = transform;
        // Returns the boss's own transform when no damage points are set.
        if (DamagePoints.Length > 0)
        {
            damageTarget = DamagePoints[curPhase];
        }
        lastDamagePoint = damageTarget;
        return damageTarget;
    }
}
