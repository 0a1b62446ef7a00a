/*
 * Hands out projectiles from four preset object pools, each cycled in turn by its own index, so a
 * pool's oldest object is reused even if it is still in flight. Turret and player shots are
 * placed, activated and started here, while boss rockets are only activated and returned for the
 * caller to set up. Drone, snipe and vault attacks use no pooled object: they fire one particle
 * through ParticleController and, after the flight time, apply damage at the target through
 * GameController. Awake publishes the instance statically, and Start finds the GameController that
 * the delayed attacks need.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProjectileController : MonoBehaviour
{
    public GameObject[] projectiles;
    public GameObject[] playerProjectile;
    public GameObject[] bossProjectile;
    public GameObject[] bossFragProjectile;
    private int curProjectile;
    private int curPlayerProjectile;
    private int curBossProjectile;
    private int curBossFragProjectile;
    private GameController gameController;
    private static ProjectileController _inst;

    private void Awake()
    {
        _inst = this;
    }

    public static ProjectileController GetInstance()
    {
        return _inst;
    }

    private void Start()
    {
        this.curProjectile = 0;
        this.curPlayerProjectile = 0;
        this.gameController = FindObjectOfType<GameController>();
    }

    private void Update()
    {
    }

    /// <summary>
    /// The shot takes startTrans's position and rotation, so it flies along that transform's
    /// facing. Example: with 5 pooled objects, the index goes from 4 back to 0. An empty pool
    /// throws on the first call.
    /// </summary>
    public void GetProjectile(Transform startTrans, float activateRadius, float speed)
    {
        this.projectiles[this.curProjectile].transform.position = startTrans.position;
        this.projectiles[this.curProjectile].transform.rotation = startTrans.rotation;
        this.projectiles[this.curProjectile].SetActive(true);
        this.projectiles[this.curProjectile].GetComponent<TurretProjectile>().myStart(activateRadius, speed);
        this.curProjectile++;
        this.curProjectile %= this.projectiles.Length;
    }

    /// <summary>
    /// Aimed at targetPos with LookAt instead of copying startTrans's rotation.
    /// </summary>
    public void GetPlayerProjectile(Transform startTrans, Vector3 targetPos, float activateRadius, float speed)
    {
        this.playerProjectile[this.curPlayerProjectile].transform.position = startTrans.position;
        this.playerProjectile[this.curPlayerProjectile].transform.LookAt(targetPos);
        this.playerProjectile[this.curPlayerProjectile].SetActive(true);
        this.playerProjectile[this.curPlayerProjectile].GetComponent<TurretProjectile>().myStart(activateRadius, speed);
        this.curPlayerProjectile++;
        this.curPlayerProjectile %= this.playerProjectile.Length;
    }

    /// <summary>
    /// Only activates the object; the caller must place and configure it.
    /// </summary>
    public GameObject GetBossProjectile()
    {
        GameObject result = this.bossProjectile[this.curBossProjectile];
        result.SetActive(true);
        this.curBossProjectile++;
        this.curBossProjectile %= this.bossProjectile.Length;
        return result;
    }

    /// <summary>
    /// Resets a rocket that may have burst before reuse: the body is shown again and every fragment
    /// hidden.
    /// </summary>
    public GameObject GetBossFragProjectile()
    {
        GameObject result = this.bossFragProjectile[this.curBossFragProjectile];
        result.SetActive(true);
        BossRocket rocket = result.GetComponent<BossRocket>();
        rocket.Rocket.SetActive(true);
        for (int i = 0; i < rocket.frags.Length; i++)
        {
            rocket.frags[i].SetActive(false);
        }
        this.curBossFragProjectile++;
        this.curBossFragProjectile %= this.bossFragProjectile.Length;
        return result;
    }

    public void GetDroneProjectile(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        base.StartCoroutine(this.GetDroneProjCor(startTrans, particleSys, targetPos, flyTime, damage));
    }

    /// <summary>
    /// speed = distance / flyTime, so the particle covers the gap in exactly flyTime; for example,
    /// 30 units over 1.5 s gives 20 units per second. Damage lands at targetPos when the wait ends,
    /// whatever happened on the way.
    /// </summary>
    private IEnumerator GetDroneProjCor(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        float speed = Vector3.Distance(startTrans.position, targetPos) / flyTime;
        Vector3 direction = targetPos - startTrans.position;
        ParticleController.GetInstance().AddDynamicParticleEffect(startTrans.position, particleSys, 1, direction.normalized * speed, flyTime);
        yield return new WaitForSeconds(flyTime);
        // Drone and snipe play their sound on impact.
        SoundController.GetInstance().Play(SoundTypes.DroneAttack);
        this.gameController.GetDamage(damage, targetPos, Vector3.up);
    }

    public void GetSnipeProjectile(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        base.StartCoroutine(this.GetSnipeProjCor(startTrans, particleSys, targetPos, flyTime, damage));
    }

    private IEnumerator GetSnipeProjCor(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        float speed = Vector3.Distance(startTrans.position, targetPos) / flyTime;
        Vector3 direction = targetPos - startTrans.position;
        ParticleController.GetInstance().AddDynamicParticleEffect(startTrans.position, particleSys, 1, direction.normalized * speed, flyTime);
        yield return new WaitForSeconds(flyTime);
        SoundController.GetInstance().Play(SoundTypes.SnipeAttack);
        this.gameController.GetDamage(damage, targetPos, Vector3.up);
    }

    public void GetVaultProjectile(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        base.StartCoroutine(this.GetVaultProjCor(startTrans, particleSys, targetPos, flyTime, damage));
    }

    private IEnumerator GetVaultProjCor(Transform startTrans, ParticleSystem particleSys, Vector3 targetPos, float flyTime, int damage)
    {
        float speed = Vector3.Distance(startTrans.position, targetPos) / flyTime;
        Vector3 direction = targetPos - startTrans.position;
        ParticleController.GetInstance().AddDynamicParticleEffect(startTrans.position, particleSys, 1, direction.normalized * speed, flyTime);
        // The vault shot plays its sound on launch, not on impact.
        SoundController.GetInstance().Play(SoundTypes.VaultShot);
        yield return new WaitForSeconds(flyTime);
        this.gameController.GetDamage(damage, targetPos, Vector3.up);
    }

    /// <summary>
    /// Only deactivates the objects; the pool index keeps its place.
    /// </summary>
    public void StopAllTurretProjectile()
    {
        foreach (GameObject projectile in this.projectiles)
        {
            projectile.SetActive(false);
        }
    }

    public void StopAllBossProjectile()
    {
        foreach (GameObject projectile in this.bossProjectile)
        {
            projectile.SetActive(false);
        }
    }
}
