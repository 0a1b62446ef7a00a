/*
 * Drives a pilot character's Animator in one of two modes, chosen by addIK. With addIK on, Update
 * turns the helm and handle from the ship's steering and speed, and OnAnimatorIK pins both hands
 * to child targets of those controls, blended by weightLeftHand and weightRightHand. With addIK
 * off, a looping coroutine plays idle animations at random: menu poses when the scene's
 * WalkerCreator is in menu mode, and relax or joke poses otherwise. Most Start* coroutines share
 * one pattern: set a selector float, ramp "idleStatus" from 0 to 1 over changeStateTime, then set
 * a bool that enters the state. Several of them also start IKState_C, which fades the hand weights
 * and then sets idleStatus back to 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class PilotController : MonoBehaviour
{
    private Animator _animator;
    public MoveShip mainMove;
    public bool addIK;
    public bool inMenu;
    public Transform helm;
    private Transform helmTarget;
    private Vector3 startHelmRot;
    public Transform handle;
    private Transform handleTarget;
    private Vector3 startHandleRot;
    public Transform shootJoystick;
    private Transform shootJoystickTarget;
    private Vector3 startShootJoystickRot;
    public float weightRightHand;
    public float weightLeftHand;
    private Transform leftHandTarget;
    private Transform rightHandTarget;
    private bool isThinking;
    /// <summary>
    /// These counts map animation picks onto the "relaxNum" range: pick n becomes n /
    /// (allRelaxStateAnim - 1), so with 8 each step is 1/7.
    /// </summary>
    private int relaxAnimationsCount = 4;
    private int thinkAnimationCount = 2;
    private int allRelaxStateAnim = 8;
    private int menuAnimationsCount = 3;
    /// <summary>
    /// Seconds over which each transition ramps idleStatus from 0 to 1.
    /// </summary>
    public float changeStateTime = 0.5f;

    private void Awake()
    {
        this._animator = base.GetComponent<Animator>();
    }

    private void Start()
    {
        // A WalkerCreator must be in the scene. Its menu flag is read once, so a later change does
        // not switch the idle loop.
        this.inMenu = FindObjectOfType<WalkerCreator>().menu;
        if (this.addIK)
        {
            // IK mode needs a child under each of helm, handle and shootJoystick to serve as grip
            // targets; the left hand starts on the handle and the right hand on the helm.
            this.helmTarget = this.helm.GetChild(0);
            this.handleTarget = this.handle.GetChild(0);
            this.startHelmRot = this.helm.localEulerAngles;
            this.startHandleRot = this.handle.localEulerAngles;
            this.leftHandTarget = this.handleTarget;
            this.rightHandTarget = this.helmTarget;
            this.shootJoystickTarget = this.shootJoystick.GetChild(0);
        }
        else
        {
            this._animator.SetFloat("partState", 1f);
            if (this.inMenu)
            {
                // Neither idle loop ends by itself; each runs while the component's coroutines
                // keep running.
                base.StartCoroutine(this.RandMenu());
            }
            else
            {
                base.StartCoroutine(this.RandRelax());
            }
        }
    }

    private void Update()
    {
        if (this.addIK)
        {
            // project.y tilts the helm about x and project.x turns it about y, each scaled by 40
            // degrees from the rest pose. Example: project (0.5, 0) gives +20 degrees about y.
            this.helm.localEulerAngles = this.startHelmRot + new Vector3(-this.mainMove.project.y, this.mainMove.project.x, 0f) * 40f;
            // The handle rolls about z in proportion to speed / maxSpeed, reaching -35 degrees
            // from rest at full speed.
            this.handle.localEulerAngles = this.startHandleRot + new Vector3(0f, 0f, -this.mainMove.speed / this.mainMove.maxSpeed) * 35f;
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            // The Space key triggers the action-panel animation only when IK mode is off.
            this.StartActionPanelAnim();
        }
    }

    /// <summary>
    /// Called by Unity in the animator's IK pass. Each hand's weight drives both its position and
    /// its rotation goal, so 0 keeps the animated pose and 1 puts the hand on its target.
    /// </summary>
    public void OnAnimatorIK()
    {
        if (this.addIK)
        {
            this._animator.SetIKPositionWeight(AvatarIKGoal.RightHand, this.weightRightHand);
            this._animator.SetIKRotationWeight(AvatarIKGoal.RightHand, this.weightRightHand);
            this._animator.SetIKPosition(AvatarIKGoal.RightHand, this.rightHandTarget.position);
            this._animator.SetIKRotation(AvatarIKGoal.RightHand, this.rightHandTarget.rotation);
            this._animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, this.weightLeftHand);
            this._animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, this.weightLeftHand);
            this._animator.SetIKPosition(AvatarIKGoal.LeftHand, this.leftHandTarget.position);
            this._animator.SetIKRotation(AvatarIKGoal.LeftHand, this.leftHandTarget.rotation);
        }
    }

    /// <summary>
    /// Fades the right hand off the helm and onto the shooting joystick's grip.
    /// </summary>
    public void PrepareToShoot()
    {
        this.ChangeRightHandTarget(this.shootJoystickTarget);
    }

    private void ChangeLeftHandTarget(Transform target)
    {
        base.StartCoroutine(this.ChangeLeftHandTargetCor(target));
    }

    private void ChangeRightHandTarget(Transform target)
    {
        base.StartCoroutine(this.ChangeRightHandTargetCor(target));
    }

    /// <summary>
    /// Fades the left weight down at 2 per second, swaps the target once the weight is at or below
    /// zero so the jump is hidden, then fades it back up. From 1 each fade takes about half a
    /// second. The second loop runs until the weight passes 1, so the weight ends a little above 1.
    /// </summary>
    private IEnumerator ChangeLeftHandTargetCor(Transform target)
    {
        while (this.weightLeftHand > 0f)
        {
            this.weightLeftHand -= 2f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        this.leftHandTarget = target;
        while (this.weightLeftHand <= 1f)
        {
            this.weightLeftHand += 2f * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Same as the left-hand version at half the rate, so each fade from 1 takes about a second.
    /// </summary>
    private IEnumerator ChangeRightHandTargetCor(Transform target)
    {
        while (this.weightRightHand > 0f)
        {
            this.weightRightHand -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        this.rightHandTarget = target;
        while (this.weightRightHand <= 1f)
        {
            this.weightRightHand += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void StartActionPanelAnim()
    {
        base.StartCoroutine(this.StartActionPanel(0f));
    }

    /// <summary>
    /// actionNum is 0 from StartActionPanelAnim; relaxNum is cleared only after the ramp finishes.
    /// </summary>
    private IEnumerator StartActionPanel(float actionNum)
    {
        this._animator.SetBool("actionPanel", true);
        this._animator.SetFloat("actionNum", actionNum);
        // Fades both hands out over 0.5 s. Its end also sets idleStatus to 0, which competes with
        // the ramp below when changeStateTime is near 0.5.
        base.StartCoroutine(this.IKState_C(0.5f, false, true));
        float timer = 0f;
        while (timer <= this.changeStateTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
        }
        this._animator.SetFloat("relaxNum", 0f);
    }

    public void StartReactionAnim(bool isWayBack)
    {
        base.StartCoroutine(this.StartReaction(isWayBack));
    }

    /// <summary>
    /// Does nothing while "reaction" is already true, so repeated hits don't restart it.
    /// Random.Range with int bounds excludes the top: way back picks 2 or 3, giving 2/3 or 1, and
    /// otherwise 0 or 1, giving 0 or 1/3.
    /// </summary>
    private IEnumerator StartReaction(bool isWayBack)
    {
        if (!this._animator.GetBool("reaction"))
        {
            if (isWayBack)
            {
                this._animator.SetFloat("reactionNum", UnityEngine.Random.Range(2, 4) / 3f);
            }
            else
            {
                this._animator.SetFloat("reactionNum", UnityEngine.Random.Range(0, 2) / 3f);
            }
            float timer = 0f;
            while (timer <= this.changeStateTime)
            {
                yield return new WaitForEndOfFrame();
                timer += Time.deltaTime;
                this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
            }
            this._animator.SetBool("reaction", true);
        }
    }

    public void StartEndStateAnim()
    {
        base.StartCoroutine(this.StartEndState(MoveShip.moveBack));
    }

    /// <summary>
    /// Clears isThinking so RandThinking plays no further pose after its current wait, then ramps
    /// idleStatus and sets "end". The isWayBack argument is not read.
    /// </summary>
    private IEnumerator StartEndState(bool isWayBack)
    {
        this.isThinking = false;
        float timer = 0f;
        while (timer <= this.changeStateTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
        }
        this._animator.SetBool("end", true);
    }

    public void StartRelaxAnim()
    {
        // Range(1, 5) yields 1 to 4, which divided by 7 gives 1/7 to 4/7.
        float relaxNum = UnityEngine.Random.Range(1, this.relaxAnimationsCount + 1) / (float)(this.allRelaxStateAnim - 1);
        base.StartCoroutine(this.StartRelax(relaxNum));
    }

    public void StartThinkAnim()
    {
        // Range(5, 7) yields 5 or 6, giving 5/7 or 6/7. The joke pose uses 1, or 7/7, so relax,
        // think and joke picks sit in separate slots of one range.
        float relaxNum = UnityEngine.Random.Range(this.relaxAnimationsCount + 1, this.relaxAnimationsCount + this.thinkAnimationCount + 1) / (float)(this.allRelaxStateAnim - 1);
        base.StartCoroutine(this.StartRelax(relaxNum));
    }

    public void StartJokeAnim()
    {
        base.StartCoroutine(this.StartRelax(1f));
    }

    private IEnumerator StartRelax(float relaxNum)
    {
        this._animator.SetFloat("relaxNum", relaxNum);
        float timer = 0f;
        base.StartCoroutine(this.IKState_C(0.5f, false, true));
        while (timer <= this.changeStateTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
        }
        this._animator.SetBool("relax", true);
    }

    public void StartMenuAnim()
    {
        // Range(1, 4) yields 1 to 3, giving 1/3, 2/3 or 1; menuNum 0 is never picked.
        float menuNum = UnityEngine.Random.Range(1, this.menuAnimationsCount + 1) / (float)this.menuAnimationsCount;
        base.StartCoroutine(this.StartMenu(menuNum));
    }

    private IEnumerator StartMenu(float menuNum)
    {
        this._animator.SetFloat("menuNum", menuNum);
        float timer = 0f;
        while (timer <= this.changeStateTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
        }
        this._animator.SetBool("menu", true);
    }

    public void StartResultStateAnim(int winIndex)
    {
        base.StartCoroutine(this.StartResultState(winIndex));
    }

    private IEnumerator StartResultState(int winIndex)
    {
        // winIndex / 3 maps indices 0 to 3 onto 0 to 1.
        this._animator.SetFloat("resultNum", winIndex / 3f);
        base.StartCoroutine(this.IKState_C(0.5f, false, true));
        float timer = 0f;
        while (timer <= this.changeStateTime)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this._animator.SetFloat("idleStatus", Mathf.Lerp(0f, 1f, timer / this.changeStateTime));
        }
        this._animator.SetBool("result", true);
        this._animator.SetFloat("partState", 1f);
    }

    public void IKState(float time, bool statusOn, bool rightHand)
    {
        base.StartCoroutine(this.IKState_C(time, statusOn, rightHand));
    }

    /// <summary>
    /// Lerps the left weight from its current value to 0 or 1 over time seconds and copies it to
    /// the right hand when rightHand is set. Mathf.Lerp clamps t, so an overshooting last step
    /// still lands exactly on the target.
    /// </summary>
    private IEnumerator IKState_C(float time, bool statusOn, bool rightHand)
    {
        float targetStatus = statusOn ? 1f : 0f;
        float startWeight = this.weightLeftHand;
        float timer = 0f;
        while (timer <= time)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            this.weightLeftHand = Mathf.Lerp(startWeight, targetStatus, timer / time);
            if (rightHand)
            {
                this.weightRightHand = this.weightLeftHand;
            }
        }
        this._animator.SetFloat("idleStatus", 0f);
    }

    public void StartThink()
    {
        this.isThinking = true;
        base.StartCoroutine(this.RandThinking());
    }

    /// <summary>
    /// The first think pose comes after 8 s, then one every 10 to 20 s. The flag is checked again
    /// after each wait, so clearing it cancels the pending pose. Calling StartThink twice runs two
    /// loops.
    /// </summary>
    private IEnumerator RandThinking()
    {
        float randTime = 8f;
        while (this.isThinking)
        {
            yield return new WaitForSeconds(randTime);
            if (this.isThinking)
            {
                this.StartThinkAnim();
                randTime = UnityEngine.Random.Range(10f, 20f);
            }
        }
    }

    /// <summary>
    /// The first pick comes after 4 s. Range(0, 4) == 0 gives a one-in-four chance of the joke
    /// pose, and a relax pose otherwise; the next wait is 10 to 20 s.
    /// </summary>
    private IEnumerator RandRelax()
    {
        float randTime = 4f;
        while (true)
        {
            yield return new WaitForSeconds(randTime);
            if (UnityEngine.Random.Range(0, 4) == 0)
            {
                this.StartJokeAnim();
            }
            else
            {
                this.StartRelaxAnim();
            }
            randTime = UnityEngine.Random.Range(10f, 20f);
        }
    }

    private IEnumerator RandMenu()
    {
        float randTime = 4f;
        while (true)
        {
            yield return new WaitForSeconds(randTime);
            this.StartMenuAnim();
            randTime = UnityEngine.Random.Range(10f, 20f);
        }
    }

    /// <summary>
    /// Sets partState and fades both hands out over 0.5 s.
    /// </summary>
    public void ShootStatePilot()
    {
        this._animator.SetFloat("partState", 1f);
        this.IKState(0.5f, false, true);
    }
}
