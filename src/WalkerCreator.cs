using UnityEngine;

public class WalkerCreator : MonoBehaviour
{
    // True in the menu scene.
    public bool menu;
}
