using UnityEngine;

public class SoundController : MonoBehaviour
{
    // Indexed by SoundTypes and VoiceType; none has no clip.
    public AudioClip[] sounds;
    public AudioClip[] voices;
    public AudioSource effectsSource;
    public AudioSource ambientSource;

    // Master level in dB, -80..0. Set needUpdate after changing it.
    public float masterVolume;
    public bool needUpdate;
    public float ambientFadeTime = 1;

    float ambientLevel = 1;
    float fadeFrom;
    float fadeTo = 1;
    float fadeTimer;
    float fadeTime;

    static SoundController _instance;

    void Awake()
    {
        _instance = this;
    }

    public static SoundController GetInstance()
    {
        return _instance;
    }

    public AudioClip GetClip(SoundTypes type)
    {
        return sounds[(int)type];
    }

    public void Play(SoundTypes type)
    {
        effectsSource.PlayOneShot(GetClip(type));
    }

    public void Play(VoiceType type)
    {
        effectsSource.PlayOneShot(voices[(int)type]);
    }

    /// <summary>
    /// Fades the ambient sound down to silence.
    /// </summary>
    public void FadeInAmbient()
    {
        FadeAmbient(0, ambientFadeTime);
    }

    /// <summary>
    /// Brings the ambient sound back up over time seconds, at once for 0.
    /// </summary>
    public void FadeOutAmbient(float time)
    {
        FadeAmbient(1, time);
    }

    void FadeAmbient(float level, float time)
    {
        fadeFrom = ambientLevel;
        fadeTo = level;
        fadeTimer = 0;
        fadeTime = time;
        if (time <= 0)
        {
            ambientLevel = level;
            needUpdate = true;
        }
    }

    void Update()
    {
        if (fadeTimer < fadeTime)
        {
            fadeTimer += Time.deltaTime;
            ambientLevel = Mathf.Lerp(fadeFrom, fadeTo, fadeTimer / fadeTime);
            needUpdate = true;
        }
        if (needUpdate)
        {
            float volume = Mathf.Pow(10, masterVolume / 20);
            effectsSource.volume = volume;
            ambientSource.volume = volume * ambientLevel;
            needUpdate = false;
        }
    }
}
