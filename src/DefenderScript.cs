/*
 * Runs a defender enemy that spawns a ring of immune drones around itself and flickers its shield
 * when hit. Each health drop restarts the shield loop, and the shield's visible time shrinks with
 * remaining health. When the defender is disabled, its drones lose immunity and fly free. Heavy
 * hits destroy it outright; light ones go through EnemyScript damage.
 */
using UnityEngine;
using System.Collections;

public class DefenderScript : AbstractEnemyClass {

    public GameObject dronePref;
    public DroneScript[] drones;
    public GameObject shieldObj;
    public int dronesCount = 4;
    public float droneShootPeriod = 5;
    private float shieldMaxVisibleTime = 2;
    private float shieldVisibleTime = 2;
    private float shieldInvisibleTime = 0.05f;

    Material curMat;
    Color startColor;
    Color flickerColor;
    float colorKoef;

    int maxHP;
    int oldHp;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        hpScript = GetComponent<EnemyScript>();

        // maxHP is the health at Start, and oldHp tracks the last value seen so that only drops
        // restart the shield.
        maxHP = hpScript.hp;
        oldHp = maxHP;

        curMat = GetComponent<Renderer>().material;

        startColor = curMat.GetColor("_TintColor");

        flickerColor = startColor;
        flickerColor.a = 0.1f;

        GenerateDrones(dronesCount);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if(hpScript.hp < oldHp)
        {
            oldHp = hpScript.hp;

            StopCoroutine("ShieldState");
            StartCoroutine("ShieldState");
        }
    }

    
    IEnumerator ShieldState()
    {
        while(main.gameObject.activeSelf)
        {
            // Visible time scales with health: 2 s at full, and 1 s at half of maxHP 10. Integer
            // hp times the float keeps the fraction.
            shieldVisibleTime = shieldMaxVisibleTime * hpScript.hp / maxHP;
            colorKoef = 0;
            // Two flickers, each lasting shieldInvisibleTime in total (0.05 s), happen before the
            // visible wait.
            for(int i = 0;i < 2;i ++)
            {
                curMat.SetColor("_TintColor", flickerColor);
                yield return new WaitForSeconds(shieldInvisibleTime / 2);

                curMat.SetColor("_TintColor", startColor);
                yield return new WaitForSeconds(shieldInvisibleTime / 2);
                colorKoef += shieldInvisibleTime;
            }
            yield return new WaitForSeconds(shieldVisibleTime);
            curMat.SetColor("_TintColor", startColor);
        }
    }

    void GenerateDrones(int count)
    {
        // Float division: 4 drones give 90° and 7 give about 51.4°, closing the ring. count must
        // be at least 1.
        float step = 360f / count;
        drones = new DroneScript[count];

        float radius = 4;

        for (int i = 0; i < count;i ++ )
        {
            GameObject go = Instantiate(dronePref);
            go.transform.parent = transform.parent;

            // Sine on x and cosine on y put drone 0 at (0, 4, 0). With four drones, drone 1 sits
            // at (4, 0, 0).
            go.transform.localPosition = new Vector3(radius * Mathf.Sin(step * Mathf.Deg2Rad * i), radius * Mathf.Cos(step * Mathf.Deg2Rad * i), 0);
            drones[i] = go.GetComponentInChildren<DroneScript>();
            drones[i].GetComponent<EnemyScript>().immune = true;
            drones[i].individualObj = true;
            drones[i].isCanShoot = isCanShoot;
            drones[i].isCanFly = false;
            // Jitters each drone's catch time by up to ±25%.
            drones[i].catchTime += Random.Range(-drones[i].catchTime / 4, drones[i].catchTime / 4);
            drones[i].shootPeriod = droneShootPeriod;

            // Spawned drones count toward the global drone and enemy totals.
            GameController.DroneCounter ++;
            GameController.EnemyCounter ++;
        }
    }

    /// <summary>
    /// Releases every drone: immunity off, no catch delay, free to fly.
    /// </summary>
    void OnDisable()
    {
        StopCoroutine("ShieldState");
        foreach (DroneScript ds in drones)
        {
            ds.catchTime = 0;
            ds.hpScript.immune = false;
            ds.individualObj = false;
            ds.isCanFly = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only layers 0 and 12 count. Damage above 2 destroys the defender at once, while smaller
        // hits damage it and destroy the projectile.
        if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
        {
            if (collision.gameObject.GetComponent<ObstacleObject>() != null)
            {
                ObstacleObject obstObj = collision.gameObject.GetComponent<ObstacleObject>();
                if (obstObj.damage > 2)
                {
                    GetComponent<ObstacleObject>().MyDestroy();
                    GameController.DefenderCounter --;
                }
                else
                {
                    if (GetComponent<EnemyScript>().GetDamage(obstObj.damage))
                    {
                        GameController.DefenderCounter --;
                    }
                    obstObj.MyDestroy();
                }
            }
        }
    }
}
