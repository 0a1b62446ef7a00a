// Stand-in for the Oculus OVRScreenFade: waits its fade time, then loads the level. Nothing is drawn.
using System.Collections;
using UnityEngine;

public class OVRScreenFade : MonoBehaviour
{
    public float fadeTime = 2.0f;

    public IEnumerator FadeIn(string levelName)
    {
        yield return new WaitForSeconds(fadeTime);
        Application.LoadLevel(levelName);
    }
}
