public class StoryData
{
    public string levelName;
    // Loaded from Resources as "Speech" + soundFileName.
    public string soundFileName;
    // Seconds from the briefing's start to the level's fade.
    public float speachTime;
}
