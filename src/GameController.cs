/*
 * Holds the ship's hp, ammo and engines, spawns drones and snipers at the spawn point up to
 * per-type caps, and counts a reinforcement timer down into a text. The static counters are reset
 * in Awake, so each level starts from zero. Losing all hp stops all movement through MoveShip and
 * opens the score screen as a loss, only once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public int hp = 100;
    public int ammo = 100;
    public int engines = 100;

    public GameObject shootTip;
    public Text reinforceTimerText;
    public GameObject dronePrefab;
    public GameObject sniperPrefab;
    public Transform enemySpawnPoint;

    public static bool FirstMineDetected;
    public static int DroneCounter;
    public static int EnemyCounter;
    public static int DefenderCounter;
    public static int SniperCounter;

    bool levelLost;
    int reinforceTime;

    void Awake()
    {
        DroneCounter = 0;
        EnemyCounter = 0;
        DefenderCounter = 0;
        SniperCounter = 0;
    }

    /// <summary>
    /// The level is lost once, when hp reaches 0.
    /// </summary>
    public void GetDamage(int damage, Vector3 point, Vector3 normal)
    {
        hp -= damage;
        ParticleController.GetInstance().AddExplosionEffect(point, ParticleController.GetInstance().sparcleParticle, 10);
        if (hp <= 0 && !levelLost)
        {
            levelLost = true;
            MoveShip.StopAllMovement = true;
            FindObjectOfType<ScoreResults>().ShowScore(false);
        }
    }

    public void Heal(int amount)
    {
        hp += amount;
    }

    public void OffAmmo(int amount)
    {
        ammo -= amount;
        if (ammo < 0)
        {
            ammo = 0;
        }
    }

    public void OffEngines(int amount)
    {
        engines -= amount;
        if (engines < 0)
        {
            engines = 0;
        }
    }

    public void PlayShootTip()
    {
        shootTip.SetActive(true);
    }

    public void StartEnemyReinforceTimer(int seconds)
    {
        reinforceTime = seconds;
        // Stopping by name before starting means a second call restarts the countdown instead of
        // running two at once.
        StopCoroutine("EnemyReinforceTimer_C");
        StartCoroutine("EnemyReinforceTimer_C");
    }

    IEnumerator EnemyReinforceTimer_C()
    {
        // For 15, the text shows 15 down to 1, one step a second, then "0".
        while (reinforceTime > 0)
        {
            reinforceTimerText.text = reinforceTime.ToString();
            yield return new WaitForSeconds(1);
            reinforceTime--;
        }
        reinforceTimerText.text = "0";
    }

    public void AddEnemyBot(string countMax)
    {
        AddEnemies(dronePrefab, countMax, ref DroneCounter);
    }

    public void AddEnemySniper(string countMax)
    {
        AddEnemies(sniperPrefab, countMax, ref SniperCounter);
    }

    void AddEnemies(GameObject prefab, string countMax, ref int counter)
    {
        // countMax is "count_max": "3_5" spawns up to 3 while the counter is below 5, so a counter
        // of 4 allows one. Without a "_" the index throws, and a non-number makes int.Parse throw.
        string[] parts = countMax.Split('_');
        int count = int.Parse(parts[0]);
        int max = int.Parse(parts[1]);
        for (int i = 0; i < count && counter < max; i++)
        {
            Instantiate(prefab, enemySpawnPoint.position, enemySpawnPoint.rotation);
            counter++;
            EnemyCounter++;
        }
    }
}
