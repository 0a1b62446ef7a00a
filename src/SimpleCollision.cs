/*
 * Destroys this obstacle through its ObstacleObject when it hits anything on layer 0 or layer 12.
 */
using UnityEngine;

public class SimpleCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == 0 || collision.gameObject.layer == 12)
        {
            GetComponent<ObstacleObject>().MyDestroy();
        }
    }
}
