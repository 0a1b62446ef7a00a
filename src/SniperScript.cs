/*
 * Enemy that, once shooting starts, fires sniper projectiles at its target at jittered intervals,
 * and either dies or takes damage when an obstacle hits it.
 */
using UnityEngine;
using System.Collections;

public class SniperScript : AbstractEnemyClass
{
   
    protected override void StartShoot()
    {
        base.StartShoot();

        StartCoroutine(StartShoot_C());
    }

    IEnumerator StartShoot_C()
    {

     
        // Checked once per cycle; when isCanShoot is false the cycle still waits and only skips
        // the shot.
        while (main.gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            if (isCanShoot)
            {
                Shoot();
            }


            // Waits shootPeriod plus up to a quarter either way, so shootPeriod 2 gives 1.5 to 2.5
            // seconds.
            yield return new WaitForSeconds(shootPeriod + Random.Range(-shootPeriod / 4, shootPeriod / 4));
        }


    }

    void Shoot()
    {
        barrelPoint.LookAt(target);
        ProjectileController.GetInstance().GetSnipeProjectile(barrelPoint, ParticleController.GetInstance().powerfulRocketParticle, target.position, projectileFlyTime, projectileDamage);
    }  

    void OnCollisionEnter(Collision collision)
    {
        if (!hpScript.immune)
        {
            if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
            {
                if (collision.gameObject.GetComponent<ObstacleObject>() != null)
                {

                    ObstacleObject obstacle = collision.gameObject.GetComponent<ObstacleObject>();

                    // Obstacles with damage above 2 destroy the sniper outright. Weaker ones deal
                    // 1 damage and are destroyed themselves, and the counter drops only when
                    // GetDamage returns true.
                    if (obstacle.damage > 2)
                    {
                        GetComponent<ObstacleObject>().MyDestroy();
                        GameController.SniperCounter--;
                    }
                    else
                    {
                        if (GetComponent<EnemyScript>().GetDamage(1))
                            GameController.SniperCounter--;
                        obstacle.MyDestroy();
                    }
                }
            }
        }
    }
}
