/*
 * Starts the walk animation by setting the walk flag on an Animator on the same object.
 */
using UnityEngine;

public class WalkerMenuAnimationScript : MonoBehaviour
{
    public void StartAnimation()
    {
        GetComponent<Animator>().SetBool("walk", true);
    }
}
