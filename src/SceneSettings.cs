/*
 * A component that holds a reference to a scene's portal object.
 */
using UnityEngine;

public class SceneSettings : MonoBehaviour
{
    public GameObject portal;
}
