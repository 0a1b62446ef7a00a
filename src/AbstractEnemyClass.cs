/*
 * Base for enemies. On Start it fills main, its EnemyScript and the ship's model as its target,
 * then waits catchTime seconds and calls StartShoot, which subclasses override. Each frame it
 * moves forward at the ship's speed unless all movement is stopped.
 */
using System.Collections;
using UnityEngine;

public abstract class AbstractEnemyClass : MonoBehaviour
{
    public Transform main;
    public Transform target;
    public Transform barrelPoint;
    public EnemyScript hpScript;
    public bool isCanShoot = true;
    public bool isCanFly = true;
    public bool individualObj;
    // Seconds from Start to the first shot.
    public float catchTime = 1;
    public float shootPeriod = 5;
    public float projectileFlyTime = 1;
    public int projectileDamage = 5;

    MoveShip ship;

    protected virtual void Start()
    {
        if (main == null)
        {
            main = transform;
        }
        hpScript = GetComponent<EnemyScript>();
        // A MoveShip must exist before Start runs, or reading shipModel at the next line throws.
        ship = FindObjectOfType<MoveShip>();
        target = ship.shipModel;
        StartCoroutine(CatchUp_C());
    }

    IEnumerator CatchUp_C()
    {
        yield return new WaitForSeconds(catchTime);
        StartShoot();
    }

    protected virtual void Update()
    {
        // Flies along with the ship, so it keeps its place ahead of it.
        if (isCanFly && !MoveShip.StopAllMovement)
        {
            main.position += Vector3.forward * ship.speed * Time.deltaTime;
        }
    }

    protected virtual void StartShoot()
    {
    }
}
