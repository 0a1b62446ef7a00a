/*
 * Fires drone rockets at the target on a randomized period while the drone is active and movement
 * is allowed. Collisions on layers 0 and 12 destroy it unless it is immune.
 */
using System;
using UnityEngine;
using System.Collections;
using SWS;

public class DroneScript : AbstractEnemyClass {

    protected override void StartShoot()
    {
        base.StartShoot();
        StartCoroutine(StartShoot_C());
    }

    IEnumerator StartShoot_C()
    {
        while (main.gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            if (isCanShoot)
            {
                Shoot();
            }
            // The period varies by ±25%, so shootPeriod 5 waits between 3.75 and 6.25 s.
            yield return new WaitForSeconds(shootPeriod + UnityEngine.Random.Range(- shootPeriod / 4, shootPeriod / 4));
        }
    }

    void Shoot()
    {
        barrelPoint.LookAt(target);
        ProjectileController.GetInstance().GetDroneProjectile(barrelPoint, ParticleController.GetInstance().simplyRocketParticle, target.position, projectileFlyTime, projectileDamage);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Drones held immune by a defender ignore these hits.
        if (!hpScript.immune)
        {
            if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
            {
                GameController.DroneCounter--;
                GetComponent<ObstacleObject>().MyDestroy();
            }
        }
    }
}
