using UnityEngine;

public static class Statictic
{
    public enum EventNames
    {
        ScoreDetail,
        Score
    }

    /// <summary>
    /// Writes the event and its "name:value" parameters to the log.
    /// </summary>
    public static void LogEvent(EventNames eventName, string[] parameters)
    {
        Debug.Log(eventName + ": " + string.Join(", ", parameters));
    }
}
