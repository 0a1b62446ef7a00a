using UnityEngine;

public class MultibombScript : MonoBehaviour
{
    /// <summary>
    /// Lights every mine of the group, as BombScript lights a single mine.
    /// </summary>
    public void ChangeColor()
    {
        foreach (Renderer rend in gameObject.GetComponentsInChildren<Renderer>())
        {
            rend.material.SetFloat("_Intensity", 3);
        }
    }
}
