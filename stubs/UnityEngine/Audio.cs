// Stand-in for Unity's audio: clips have a name and a length, and a source is playing while a
// clip it started has not run its length. No sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        float playingUntil = -1;

        public bool isPlaying
        {
            get { return Time.time < playingUntil; }
        }

        public void Play()
        {
            if (clip != null)
                playingUntil = Time.time + clip.length;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && Time.time + clip.length > playingUntil)
                playingUntil = Time.time + clip.length;
        }
    }
}
