/*
 * Drives a mine that waits for the player's ship and then reacts to it. Each frame it checks
 * whether the ship is within a detection radius, shrunk by the stealth ability, and still behind
 * the mine along z. It then activates once, with a highlight, a sound and a first-detection voice
 * tip. A homing mine turns toward the ship and flies at it. A static mine starts a countdown, then
 * damages the ship if it is close enough and kills itself.
 */
using UnityEngine;
using System.Collections;

public class BombScript : MonoBehaviour {

    public Transform mainTrans;
    public Transform target;
    public float detectionRadius = 10;
    public float flySpeed = 10;

    private float distance;

    public bool changeIllumIntensive;
    public bool isCanDetonate = true;

    private bool lockTarget;

    public bool staticMine = false;
    public float staticDamageRadius = 20;
    public float staticActivateTimer = 1.5f;

    public MultibombScript head;

    public SoundTypes activateSound;

    // Use this for initialization
	void Start () 
    {
        lockTarget = false;
        if(mainTrans == null)
        {
            mainTrans = transform;
        }
        // Requires a MoveShip in the scene; the mine targets its ship model.
        target = FindObjectOfType<MoveShip>().shipModel;

        // Artifact 2 freezes every mine in place and swaps in the static activation sound, unless
        // the mine has no sound.
        if (ArtifactsController.selectedArtifact == 2)
        {
            flySpeed = 0;
            if (activateSound != SoundTypes.none)
            {
                activateSound = SoundTypes.StaticBombActivate;
            }
        }    
	}

	// Update is called once per frame
	void Update () {
	    if(target != null && mainTrans != null)
        {
            distance = Vector3.Distance(mainTrans.position, target.position);
            // Stealth shrinks detection by 5% per level, so radius 10 at stealth level 4 gives 10
            // × 0.8 = 8.
            if(distance <= detectionRadius * (1 - 0.05f * GlobalPointManager.GetAbilityLevel(AbilityType.Stealth)))
            {
                // The mine only reacts while it is level with or ahead of the ship along z, so one
                // that has been passed goes idle.
                if(mainTrans.position.z >= target.position.z)
                {
                    // lockTarget makes the highlight, sound and detonation run once per mine, even
                    // though movement continues every frame.
                    if (changeIllumIntensive && !lockTarget)
                    {
                        lockTarget = true;
                        if (head == null)
                        {
                            GetComponentInChildren<Renderer>().material.SetFloat("_Intensity", 3);
                        }
                        else
                        {
                            head.ChangeColor();
                        }
                        if(!GameController.FirstMineDetected)
                        {
                            SoundController.GetInstance().Play(VoiceType.BombDetected);
                            GameController.FirstMineDetected = true;
                            FindObjectOfType<GameController>().PlayShootTip();
                        }
                        GetComponent<AudioSource>().PlayOneShot(SoundController.GetInstance().GetClip(activateSound));
                        if(staticMine)
                        {
                            Detonate();
                        }
                    }
                    if (!staticMine)
                    {
                        mainTrans.LookAt(target);
                    }
                    // With artifact 2 the speed is 0, so the mine stays put even while it tracks
                    // the ship.
                    mainTrans.position += mainTrans.forward * flySpeed * Time.deltaTime;
                }
            }
        }
	}

    void Detonate()
    {
        StartCoroutine(Detonate_C());
    }

    /// <summary>
    /// Counts staticActivateTimer down frame by frame. It then uses the distance from the latest
    /// Update, and a raycast toward the ship gives the damage point and normal. The timer is not
    /// reset, so any later call skips the wait.
    /// </summary>
    IEnumerator Detonate_C()
    {
        if (GetComponent<ObstacleObject>() != null)
        {
            while (staticActivateTimer > 0)
            {
                yield return new WaitForEndOfFrame();
                staticActivateTimer -= Time.deltaTime;
            }
            if (isCanDetonate)
            {
                if (distance <= staticDamageRadius)
                {
                    RaycastHit hit;
                    if (Physics.Raycast(mainTrans.position, target.position - mainTrans.position, out hit))
                    {
                        FindObjectOfType<GameController>().GetDamage(GetComponent<ObstacleObject>().damage, hit.point, hit.normal);
                    }
                }
                GetComponent<EnemyScript>().Kill();
            }
        }
    }

    public void CheckDistanceToHide()
    {
        StartCoroutine(CheckToHide_Cor());
    }


    /// <summary>
    /// Polls once a second and deactivates the mine once it falls more than 100 units behind the
    /// ship along z, or stops if it is already inactive.
    /// </summary>
    IEnumerator CheckToHide_Cor()
    {
        if (mainTrans.gameObject.activeSelf && target != null)
        {
            while (mainTrans.gameObject.activeSelf && mainTrans.position.z >= target.position.z - 100)
            {
                yield return new WaitForSeconds(1);
            }
            mainTrans.gameObject.SetActive(false);
        }
    }
}
