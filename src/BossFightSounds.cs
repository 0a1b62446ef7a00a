/*
 * Plays boss voice lines one at a time on this object's audio source. While a line plays, it
 * lowers the shared master volume toward a ducked level, and it eases the volume back to 0
 * afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BossFightSounds : MonoBehaviour {

    public List<AudioClip> bossSpeech;
    public AudioClip trapAttackSound;
    public AudioClip TrapDestroy;
    public AudioClip voiceInTrap;
    public AudioClip voicePrepareToShoot;
    public AudioClip titlesSound;

    public float speed = 1.0F;

    AudioSource _mySource;
    float targetAmbientVolume;

    public float minVolumePersent;

	// Use this for initialization
	void Start () {
        _mySource = GetComponent<AudioSource>();

        // Maps the minimum-volume fraction onto a 0 to −80 scale, so 0.25 gives −60.
        targetAmbientVolume = -((1 - minVolumePersent) * 80);
	}
	
	// Update is called once per frame
	void Update () {
        if (_mySource.isPlaying)
        {
            SoundController.GetInstance().needUpdate = true;
            SoundController.GetInstance().masterVolume = Mathf.Lerp(SoundController.GetInstance().masterVolume, targetAmbientVolume, Time.deltaTime * speed);
        }
        else if (SoundController.GetInstance().masterVolume < 0)
        {
            SoundController.GetInstance().needUpdate = true;
            SoundController.GetInstance().masterVolume = Mathf.Lerp(SoundController.GetInstance().masterVolume, 0, Time.deltaTime * speed);
            // Lerp only approaches 0 without reaching it, so the volume snaps to 0 once it rises
            // above −1.
            if(SoundController.GetInstance().masterVolume > -1)
            {
                SoundController.GetInstance().needUpdate = true;
                SoundController.GetInstance().masterVolume = 0;
            }
        }
    }

    public void PlayBossSpeach(AudioClip curClip)
    {
        StartCoroutine(PlaySpeach(curClip));
    }

    /// <summary>
    /// Queues a line by polling once a second until the current clip ends, so lines never overlap.
    /// </summary>
    IEnumerator PlaySpeach(AudioClip curClip)
    {
        while(_mySource.isPlaying)
        {
            yield return new WaitForSeconds(1);
        }
        _mySource.PlayOneShot(curClip);
    }
}
