/*
 * Handles screen fades and scene changes for the menu and briefing scenes. On load, a briefing
 * scene fades out of black, plays the level's briefing speech and then fades into the level by
 * itself. FadeIn and FadeOut share one lazily created fade quad and its material. In GearVR mode
 * the fade-in is handed to OVRScreenFade. The screen collider is moved to the Invisible layer
 * during fades and restored to GearVRcollider after fading out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class FadeInMenuScript : MonoBehaviour {

    public GameObject fadePrefab;
    Material mat;
    Transform _transform;
    public CanvasGroup allUI;

    OVRScreenFade ovrScreenFade;

    public AudioSource briefAudioSource;

    public GameObject screenCollider;

    public float timeFadeIn = 1;
    public float timeFadeOut = 1;
    GameObject fadeObj;
    TextMesh textObject;

    float startDelay = 3.5f;

    public int waitingRestartTime = 3;
    void Awake()
    {
        if(allUI == null)
        {
            allUI = FindObjectOfType<SceneMenuRef>().allUI;
        }
        // ovrScreenFade is only fetched in GearVR mode, and FadeIn only uses it then.
        if (GlobalPointManager.GearVR_Mode)
            ovrScreenFade = GetComponent<OVRScreenFade>();
        _transform = transform;
        if (screenCollider != null)
        {
            screenCollider.layer = LayerMask.NameToLayer("Invisible");
        }
        if (SceneManager.GetActiveScene().name.Contains("Briefing"))
        {
            StartCoroutine(FadeOut());
            StartCoroutine(AutoStart());
        }
    }

    /// <summary>
    /// Waits 3 s, loads the clip "Speech" + soundFileName from Resources and plays it on
    /// BriefSource if that object exists. It then waits speachTime − 3, the rest of the speech,
    /// before fading into the current level.
    /// </summary>
    IEnumerator AutoStart()
    {
        yield return new WaitForSeconds(3);
        StoryData curStoryData = StoryDataContainer.GetStoryData(GlobalPointManager.currentLevelName);
        AudioClip briefingClip = Resources.Load("Speech" + curStoryData.soundFileName) as AudioClip;

        GameObject sourceGO = GameObject.Find("BriefSource");

        if(sourceGO != null)
        {
            briefAudioSource = sourceGO.GetComponent<AudioSource>();

            if (briefAudioSource != null)
            {
                briefAudioSource.clip = briefingClip;
                briefAudioSource.Play();
            }
        }

        


        yield return new WaitForSeconds(curStoryData.speachTime - 3);
        StartCoroutine(FadeIn(GlobalPointManager.currentLevelName));
    }

    public IEnumerator FadeIn(string levelName)
    {
        // Any selected artifact (index 0 or higher) adds a 2 s delay before the fade.
        if(ArtifactsController.selectedArtifact >= 0)
        {
            yield return new WaitForSeconds(2);
        }

        if (fadeObj == null)
        {
            fadeObj = Instantiate(fadePrefab, _transform.position, _transform.rotation) as GameObject;
            fadeObj.transform.SetParent(_transform);
            mat = fadeObj.GetComponent<Renderer>().material;
        }
        else
        {
            fadeObj.transform.position = _transform.position;
        }

        SoundController.GetInstance().FadeInAmbient();

        if (SceneManager.GetActiveScene().name.Contains("Briefing"))
        {
            SoundController.GetInstance().Play(SoundTypes.Teleport_in);
        }
        else
        {
            SoundController.GetInstance().Play(SoundTypes.Teleport_in_hangar);
        }

        if (screenCollider != null)
        {
            screenCollider.layer = LayerMask.NameToLayer("Invisible");
        }
        if (GlobalPointManager.GearVR_Mode)
        {
            fadeObj.SetActive(false);
            StartCoroutine(ovrScreenFade.FadeIn(levelName));
        }
        else
        {
            // Briefing first fades white in while the UI fades out. Both paths then blend from the
            // current material color to black and load the level.
            if(SceneManager.GetActiveScene().name.Contains("Briefing"))
            {
                fadeObj.SetActive(true);
                float timer = 0;
                Color curColor = Color.white;
                curColor.a = 0;
                mat.color = curColor;
                while (timer <= timeFadeIn)
                {
                    yield return new WaitForEndOfFrame();
                    timer += Time.deltaTime;
                    curColor.a = (timer / timeFadeIn);
                    mat.color = curColor;
                    allUI.alpha = (1 - timer / timeFadeIn);
                }
            }

            fadeObj.SetActive(true);
            float timer1 = 0;
            Color start = mat.color;
            Color end = Color.black;
            while (timer1 <= timeFadeIn)
            {
                
                
                yield return new WaitForEndOfFrame();
                timer1 += Time.deltaTime;

                // The start color is whatever the last fade left: white after the briefing step,
                // otherwise the near-transparent black FadeOut ended with.
                Color lerpedColor = Color32.Lerp(start, end, timer1 / timeFadeIn);
                mat.color = lerpedColor;

            }

            Application.LoadLevel(levelName);
        }
        
        
    }

    public IEnumerator FadeOut()
    {
        if (fadeObj == null)
        {
            fadeObj = Instantiate(fadePrefab, _transform.position, _transform.rotation) as GameObject;
            fadeObj.transform.SetParent(_transform);
            mat = fadeObj.GetComponent<Renderer>().material;
        }
        else
        {
            fadeObj.transform.position = _transform.position;
        }

        if(SceneManager.GetActiveScene().name.Contains("Briefing"))
        {
            // Ambient fades out over 3 s in the briefing and immediately elsewhere.
            SoundController.GetInstance().FadeOutAmbient(3);
        }
        else
        {
            SoundController.GetInstance().FadeOutAmbient(0);
        }
        // The extra 3.5 s wait only happens when levelPoint[0] is 0 or less.
        if (GlobalPointManager.levelPoint[0] <= 0)
        {
            yield return new WaitForSeconds(startDelay);
        }

        if (SceneManager.GetActiveScene().name.Contains("Briefing"))
        {
            SoundController.GetInstance().Play(SoundTypes.Teleport_out);
        }
        else
        {
            SoundController.GetInstance().Play(SoundTypes.Teleport_out_menu);
            FindObjectOfType<WalkerMenuAnimationScript>().StartAnimation();
        }

        fadeObj.SetActive(true);

        float timer = 0;
        Color curColor = Color.black;
        mat.color = curColor;
        // Black fades from opaque to clear while the UI fades in, then the quad is hidden.
        while (timer <= timeFadeOut)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
            curColor.a = 1 - (timer / timeFadeOut);
            mat.color = curColor;
            allUI.alpha = (timer / timeFadeOut);

        }
        fadeObj.SetActive(false);

        if (screenCollider != null)
        {
            screenCollider.layer = LayerMask.NameToLayer("GearVRcollider");
        }
    }
}
