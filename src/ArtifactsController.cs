using UnityEngine;

public class ArtifactsController : MonoBehaviour
{
    // -1 while no artifact is selected.
    public static int selectedArtifact = -1;
}
