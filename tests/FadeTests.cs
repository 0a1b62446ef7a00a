/*
 * Tests FadeInMenuScript on three paths: a briefing scene that plays the level's speech and then
 * loads that level, a plain scene that fades out with the walker and then fades to black before
 * loading, and a run with GearVR_Mode set. Fade loads the scene before any script exists, then
 * builds the sound controller, a fade prefab with a material, and an inactive holder carrying
 * OVRScreenFade and a CanvasGroup.
 */
using UnityEngine;
using Xunit;

public class FadeTests : GameTest
{
    /// <summary>
    /// The holder stays inactive until Make has set fadePrefab and allUI, so the script is
    /// activated with both fields already filled.
    /// </summary>
    FadeInMenuScript Fade(string scene)
    {
        Application.LoadLevel(scene);
        Sound();
        GameObject fadePrefab = Host.Prefab("Fade");
        fadePrefab.AddComponent<Renderer>().sharedMaterial = new Material();
        GameObject go = Obj("Fade In Menu");
        go.SetActive(false);
        go.AddComponent<OVRScreenFade>();
        return Make<FadeInMenuScript>(f => { f.fadePrefab = fadePrefab; f.allUI = go.AddComponent<CanvasGroup>(); }, go);
    }

    [Fact]
    public void BriefingFadesInPlaysTheLevelsSpeechThenLoadsTheLevel()
    {
        // The test expects both the played clip and the level loaded at the end to carry this
        // name.
        GlobalPointManager.currentLevelName = "BossFight";
        FadeInMenuScript fade = Fade("BossFight_Briefing");
        AudioSource brief = Obj("BriefSource").AddComponent<AudioSource>();
        Renderer screen = fade.GetComponentInChildren<Renderer>();
        // Timeline checked: speech playing at 3.05 s, screen object hidden and UI opaque at 4.55
        // s, UI about half faded at 6.55 s, level swapped by 8.15 s.
        Run(3.05f);
        Assert.True(brief.isPlaying);
        Assert.Equal("BossFight", brief.clip.name);
        Assert.Equal(3, brief.clip.length);
        Run(1.5f);
        Assert.False(screen.gameObject.activeSelf);
        Assert.Equal(1, fade.allUI.alpha, 1);
        Run(2);
        Assert.Equal(1, screen.material.color.r);
        Assert.InRange(fade.allUI.alpha, 0.3f, 0.7f);
        Assert.Equal("BossFight_Briefing", Application.loadedLevelName);
        Run(1.6f);
        Assert.Equal("BossFight", Application.loadedLevelName);
    }

    [Fact]
    public void OtherScenesFadeOutWithTheWalkerAndFadeInToBlackBeforeLoading()
    {
        GlobalPointManager.levelPoint[0] = 1;
        FadeInMenuScript fade = Fade("Menu");
        Animator walker = Obj("Walker").AddComponent<Animator>();
        walker.gameObject.AddComponent<WalkerMenuAnimationScript>();
        // FadeOut is expected to set the walker's walk flag at once, before any frame runs.
        fade.StartCoroutine(fade.FadeOut());
        Assert.True(walker.GetBool("walk"));
        Run(1.1f);
        fade.StartCoroutine(fade.FadeIn("Level2"));
        Run(0.5f);
        // Halfway through FadeIn the overlay's alpha is expected near 0.5, and the load follows
        // within 1.1 s.
        Assert.InRange(fade.GetComponentInChildren<Renderer>().material.color.a, 0.4f, 0.6f);
        Run(0.6f);
        Assert.Equal("Level2", Application.loadedLevelName);
    }

    [Fact]
    public void GearVrModeHandsTheFadeAndTheLoadToOvrScreenFade()
    {
        GlobalPointManager.GearVR_Mode = true;
        GlobalPointManager.levelPoint[0] = 1;
        FadeInMenuScript fade = Fade("Menu");
        fade.StartCoroutine(fade.FadeIn("Level3"));
        // No renderer from the fade prefab is expected under the script in this mode, yet the load
        // still lands between 1.5 and 2.1 s after FadeIn starts.
        Assert.Null(fade.GetComponentInChildren<Renderer>());
        Run(1.5f);
        Assert.Equal("Menu", Application.loadedLevelName);
        Run(0.6f);
        Assert.Equal("Level3", Application.loadedLevelName);
    }
}
