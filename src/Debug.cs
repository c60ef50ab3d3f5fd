/// <summary>
/// The project's log calls; shadows UnityEngine.Debug for the game code and forwards to it.
/// LogSpam is verbose output, printed only while s_showSpam is on.
/// </summary>
public static class Debug
{
    public static bool s_showSpam = false;

    public static void Log(object message)
    {
        UnityEngine.Debug.Log(message);
    }

    /// <summary>
    /// A titled message, e.g. Log("red", "oh boy!", "text") prints the title in that colour.
    /// </summary>
    public static void Log(string colour, string title, string message)
    {
        UnityEngine.Debug.Log("<color=" + colour + ">" + title + "</color> " + message);
    }

    public static void LogWarning(object message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        UnityEngine.Debug.LogError(message);
    }

    public static void LogSpam(object message)
    {
        if (s_showSpam)
        {
            UnityEngine.Debug.Log(message);
        }
    }

    /// <summary>
    /// A checkpoint in a flow (playback start, scene deletion); always printed.
    /// </summary>
    public static void LogCheck(object message)
    {
        UnityEngine.Debug.Log("CHECK: " + message);
    }
}
