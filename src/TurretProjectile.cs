using UnityEngine;

public class TurretProjectile : MonoBehaviour
{
    float activateRadius;
    float speed;
    Vector3 startPos;
    Collider myCollider;

    /// <summary>
    /// Flies along its forward at speed. Its collider stays off until it is activateRadius from
    /// where it started, so it cannot hit its shooter.
    /// </summary>
    public void myStart(float activateRadius, float speed)
    {
        this.activateRadius = activateRadius;
        this.speed = speed;
        startPos = transform.position;
        myCollider = GetComponent<Collider>();
        if (myCollider != null)
        {
            myCollider.enabled = activateRadius <= 0;
        }
    }

    void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
        if (myCollider != null && Vector3.Distance(startPos, transform.position) >= activateRadius)
        {
            myCollider.enabled = true;
        }
    }
}
