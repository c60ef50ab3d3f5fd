using UnityEngine;

public class StartupQuality  
{
    public static bool m_lowQuality { get; private set; }

    /// <summary>
    /// Devices under 1000 MB of memory are marked low quality, which also halves voice recording
    /// length; others use quality level 1.
    /// </summary>
    public static void DoQuality()
    {
        if (SystemInfo.systemMemorySize < 1000)
        {
            Debug.LogSpam("Low Quality Graphics");
            m_lowQuality = true;
        }
        else
        {
            Debug.LogSpam("High Quality Graphics");
            QualitySettings.SetQualityLevel(1, false); 
            // set it to have normal shadows (normal seems to be default...)
            m_lowQuality = false;
        }
    }
}
