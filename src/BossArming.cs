/*
 * Extends the rocket launcher with the boss's three-phase arsenal. The damage phases call
 * PreparePhase2 and PreparePhase3 while the boss pauses, then StartPhase2 and StartPhase3 when it
 * resumes. Phase 2 restarts rockets at once and spawns drone waves on a fixed period. Phase 3
 * swaps in frag rockets with their own volley size and period. A separate reinforcement timer,
 * started early by StartTimerBossTimer or forced by phase 2, announces itself, shows a countdown,
 * then keeps sending snipers. It can be shortened in phase 3.
 */
using UnityEngine;
using System.Collections;

public class BossArming : RocketLaunch
{

    public RocketCurveParam[] fragFlyCurves;
    public int fragVoleySize = 2;
    public float fragShootingPeriod = 10;
    public int droneCount = 5;
    public int maxDroneCount = 7;
    public float droneReinforcePeriod = 16;
    public float delayElitReinforce = 60;
    public float timerReinforce = 60;
    public float shortTimerReinforce = 30;

    bool reinforceCalled;
    float reinforceCalledTime;

    /// <summary>
    /// Zeroing the start delay makes the restarted rocket loop fire without the initial wait.
    /// </summary>
    public void StartPhase2()
    {
        startRocketsDeley = 0;
        StartCoroutine("GenerateRockets_C");
    }

    public void StartPhase3()
    {
        FragRocket = true;
        volleySize = fragVoleySize;
        shootingPeriod = fragShootingPeriod;
        StartCoroutine("GenerateRockets_C");

        BossFightSounds bossFightSounds = FindObjectOfType<BossFightSounds>();
        bossFightSounds.PlayBossSpeach(bossFightSounds.bossSpeech[6]);
    }

    /// <summary>
    /// If the delayed elite timer has not fired yet, it is cancelled and the reinforcement
    /// countdown starts now. Stopping BossTimerReinforcement first keeps a second copy from
    /// running.
    /// </summary>
    public void PreparePhase2()
    {
        if (!reinforceCalled)
        {
            StopCoroutine("StartTimerBossTimer_c");
            StopCoroutine("BossTimerReinforcement");
            StartCoroutine("BossTimerReinforcement");
        }
        StartCoroutine("GenerateDrones_C");

        BossFightSounds bossFightSounds = FindObjectOfType<BossFightSounds>();
        bossFightSounds.PlayBossSpeach(bossFightSounds.bossSpeech[5]);
    }

    public void PreparePhase3()
    {
        // Remaining time is timerReinforce minus the time since the countdown began. For example,
        // 60 − 20 = 40 is over 30, so the countdown restarts at 30 seconds.
        if (timerReinforce - (Time.time - reinforceCalledTime) > shortTimerReinforce)
        {
            StopCoroutine("BossTimerReinforcement");
            timerReinforce = shortTimerReinforce;
            StartCoroutine("BossTimerReinforcement");
            BossFightSounds bossFightSounds = FindObjectOfType<BossFightSounds>();
            bossFightSounds.PlayBossSpeach(bossFightSounds.bossSpeech[7]);
        }
    }

    protected override void GenerateRockets(RocketCurveParam param, int spawnIndex)
    {
        if (FragRocket)
        {
            // Frag rockets ignore the curve they were given and take a random one from
            // fragFlyCurves.
            param = fragFlyCurves[Random.Range(0, fragFlyCurves.Length)];
        }
        base.GenerateRockets(param, spawnIndex);
    }

    IEnumerator GenerateDrones_C()
    {
        while (gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            // The drone request is passed as a "count_max" string, "5_7" by default.
            gameControll.AddEnemyBot(droneCount + "_" + maxDroneCount);
            yield return new WaitForSeconds(droneReinforcePeriod);
        }
    }

    public void StopGenerateDrones()
    {
        StopCoroutine("GenerateDrones_C");
    }

    public void StartTimerBossTimer()
    {
        StartCoroutine("StartTimerBossTimer_c");
    }

    IEnumerator StartTimerBossTimer_c()
    {
        yield return new WaitForSeconds(delayElitReinforce);
        reinforceCalled = true;
        StartCoroutine("BossTimerReinforcement");
    }

    /// <summary>
    /// Announces the countdown only at the long length, records the start time that PreparePhase3
    /// reads, and waits. It then adds snipers every half drone period (8 s by default) until the
    /// boss deactivates or all movement stops.
    /// </summary>
    public IEnumerator BossTimerReinforcement()
    {
        BossFightSounds bossFightSounds = FindObjectOfType<BossFightSounds>();

        if (timerReinforce != shortTimerReinforce)
        {
            //play voice - to use reinforcement in x seconds
            bossFightSounds.PlayBossSpeach(bossFightSounds.bossSpeech[4]);
        }

        FindObjectOfType<GameController>().StartEnemyReinforceTimer((int)timerReinforce);

        reinforceCalledTime = Time.time;
        yield return new WaitForSeconds(timerReinforce);
        while (gameObject.activeSelf && !MoveShip.StopAllMovement)
        {
            gameControll.AddEnemySniper(droneCount + "_" + maxDroneCount);
            yield return new WaitForSeconds(droneReinforcePeriod / 2);
        }
    }

    /// <summary>
    /// Destroying the boss counts as winning the fight, if a ship is still in the scene.
    /// </summary>
    void OnDestroy()
    {
        if(FindObjectOfType<MoveShip>() != null)
            FindObjectOfType<MoveShip>().WinBossFight();
    }
}
