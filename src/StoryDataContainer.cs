/*
 * Lists the story levels and finds one by name; an unknown name gives null from Array.Find.
 */
using System;

public static class StoryDataContainer
{
    public static StoryData[] stories =
    {
        new StoryData { levelName = "BossFight", soundFileName = "/BossFight", speachTime = 6 }
    };

    public static StoryData GetStoryData(string levelName)
    {
        return Array.Find(stories, story => story.levelName == levelName);
    }
}
