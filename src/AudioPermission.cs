using UnityEngine.Android;

/// <summary>
/// Asks the phone for microphone access.
/// </summary>
public static class AudioPermission {

    public static bool HasMicrophonePermission()
    {
        return Permission.HasUserAuthorizedPermission(Permission.Microphone);
    }

    /// <summary>
    /// Shows the permission dialog only when access is not already granted.
    /// </summary>
    public static void RequestMicrophonePermission()
    {
        if (!HasMicrophonePermission())
        {
            Permission.RequestUserPermission(Permission.Microphone);
        }
    }
}
