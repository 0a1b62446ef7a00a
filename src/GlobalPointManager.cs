using System;
using UnityEngine;

public static class GlobalPointManager
{
    // One entry a level of StoryDataContainer.
    public static int[] levelPoint = new int[StoryDataContainer.stories.Length];
    public static int freePoints;
    static int[] abilityLevel = new int[Enum.GetNames(typeof(AbilityType)).Length];

    public static bool GearVR_Mode;
    // The level the menu picked; the briefing loads it.
    public static string currentLevelName;

    public static void InitFromSave()
    {
        for (int i = 0; i < levelPoint.Length; i++)
        {
            levelPoint[i] = PlayerPrefs.GetInt("LevelPoint_" + i, 0);
        }
        for (int i = 0; i < abilityLevel.Length; i++)
        {
            abilityLevel[i] = PlayerPrefs.GetInt("Ability_" + (AbilityType)i, 0);
        }
        freePoints = PlayerPrefs.GetInt("FreePoints", 0);
    }

    public static int GetAbilityLevel(AbilityType type)
    {
        return abilityLevel[(int)type];
    }

    /// <summary>
    /// Stores the level's skill points and adds the gain to the free points.
    /// </summary>
    public static void SetPointToLevel(int level, int points, int dif)
    {
        levelPoint[level] = points;
        freePoints += dif;
        PlayerPrefs.SetInt("LevelPoint_" + level, points);
        PlayerPrefs.SetInt("FreePoints", freePoints);
        PlayerPrefs.Save();
    }
}
