/*
 * When anything collides with this object, the linked bonus object, if one is assigned, is
 * deactivated.
 */
using UnityEngine;

public class BarrierWithBonus : MonoBehaviour
{

    public GameObject BonusObj;

    void Start()
    {

    }

    void Update()
    {

    }
    void OnCollisionEnter(Collision collider)
    {
        if (this.BonusObj != null)
        {
            this.BonusObj.SetActive(false);
        }
    }


}
