/*
 * Flies a boss rocket from its launcher to a target over flyTime seconds. Forward progress follows
 * accelerationCurve, and a sideways arc comes from flyCurve scaled by amplitude. It spins around z
 * the whole way and deactivates when time runs out or the launcher is lost.
 */
using System;
using UnityEngine;

public class BossRocket : MonoBehaviour {

    public AnimationCurve flyCurve;

    public float amplitude = 0;
    public float flyTime = 2;
    public float rotateSpeed = 5;
    public float angle = 0;
    public Transform childContainer;
    [SerializeField]
    private AnimationCurve accelerationCurve;
    public GameObject Rocket;
    public GameObject[] frags;

    public Transform target;
    public Transform parent;
    Transform _transform;

    public float timer;
    Vector3 startPos;

    public GameController gameControll;

    void Awake()
    {
        _transform = transform;
    }

	/// <summary>
	/// Must be called on each launch. It resets the timer and start pose and tilts the rocket by a
	/// random integer angle: 15 to 134 degrees when left, −135 to −16 otherwise.
	/// </summary>
	public void MyAwake(bool left)
    {
        timer = 0;
        startPos = _transform.position;
        angle = left ? UnityEngine.Random.Range(15, 135) : UnityEngine.Random.Range(-135, -15);
        _transform.eulerAngles = new Vector3(_transform.eulerAngles.x, _transform.eulerAngles.y, _transform.eulerAngles.z + angle);
	}
	
	// Update is called once per frame
	void Update () {
        if(target != null)
        {
            timer += Time.deltaTime;
            if (timer <= flyTime)
            {
                if(parent != null)
                {
                    _transform.eulerAngles = new Vector3(_transform.eulerAngles.x, _transform.eulerAngles.y, _transform.eulerAngles.z + Time.deltaTime * rotateSpeed);
                    // Normalised time drives progress, and that progress picks the arc height. The
                    // child offset is along local y, which the spin keeps rotating.
                    float k = accelerationCurve.Evaluate(timer / flyTime);
                    _transform.position = Vector3.Lerp(parent.position, target.position, k);
                    float amp = flyCurve.Evaluate(k) * amplitude;
                    childContainer.localPosition = new Vector3(0, amp, 0);
                }
                else
                    gameObject.SetActive(false);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
	}
}
