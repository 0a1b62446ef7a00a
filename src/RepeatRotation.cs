/*
 * In each LateUpdate, while isRotate is set, eases this object's yaw toward the target's yaw and
 * keeps the world pitch and roll it had at Start. Otherwise it eases the local yaw back to zero
 * and forces local pitch and roll to zero.
 */
using UnityEngine;

public class RepeatRotation : MonoBehaviour
{
    public Transform target;
    public bool isRotate;
    public float speed = 10f;
    private Transform _myTransform;
    private Vector3 startRotation;
    private Quaternion rot;

    private void Start()
    {
        this._myTransform = base.transform;
        this.startRotation = this._myTransform.eulerAngles;
    }

    private void LateUpdate()
    {
        if (this.isRotate)
        {
            this.rot = Quaternion.Lerp(this._myTransform.rotation, this.target.rotation, Time.deltaTime * this.speed);
            this._myTransform.eulerAngles = new Vector3(this.startRotation.x, this.rot.eulerAngles.y, this.startRotation.z);
        }
        else
        {
            this.rot = Quaternion.Lerp(this._myTransform.localRotation, Quaternion.Euler(Vector3.zero), Time.deltaTime * this.speed);
            this._myTransform.localEulerAngles = new Vector3(0f, this.rot.eulerAngles.y, 0f);
        }
    }
}
