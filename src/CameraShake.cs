using UnityEngine;

/// <summary>
/// Effects on the main camera: the grey screen behind popups and paused states.
/// </summary>
public class CameraShake : Singleton<CameraShake>
{
    public bool m_greyScale;

    public void SetGreyScale(bool on)
    {
        if (m_greyScale != on)
        {
            Debug.LogSpam("Grey screen " + (on ? "on" : "off"));
        }
        m_greyScale = on;
    }
}
