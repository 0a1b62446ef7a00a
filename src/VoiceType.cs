/// <summary>
/// Voice lines whose values index SoundController.voices.
/// </summary>
public enum VoiceType
{
    BombDetected
}
