using UnityEngine;

/// <summary>
/// A swinging limb: the asset's movement pushes it round its rest angle (about z), never past
/// m_maxAngle either side, and it settles back to rest, faster once the asset stops moving.
/// </summary>
public class Motion_Limb : MonoBehaviour
{
    public float m_maxAngle = 30f;
    public float m_strength = 10f;
    public float m_settleSpeed = 6f;
    public bool m_moving;

    Quaternion m_rest;
    float m_angle;

    void Awake()
    {
        m_rest = transform.localRotation;
    }

    /// <summary>
    /// Holds the limb at its rest angle.
    /// </summary>
    public void SetRot()
    {
        m_angle = 0f;
        Apply();
    }

    /// <summary>
    /// Sideways movement: the limb trails behind, e.g. moving right swings it left.
    /// t is how far into the move the asset is (0 to 1); the push weakens to half as t grows.
    /// </summary>
    public void DoXRotation(float amount, float t)
    {
        Swing(-amount, t);
    }

    /// <summary>
    /// Up and down movement: moving up swings the limb one way, moving down the other.
    /// </summary>
    public void DoYRotation(float amount, float t)
    {
        Swing(amount, t);
    }

    void Swing(float amount, float t)
    {
        float push = amount * m_strength * (1f - 0.5f * Mathf.Clamp01(t));
        m_angle = Mathf.Clamp(m_angle + push, -m_maxAngle, m_maxAngle);
        Apply();
    }

    void Update()
    {
        if (m_angle == 0f)
        {
            return;
        }
        float speed = m_moving ? m_settleSpeed * 0.5f : m_settleSpeed;
        m_angle = Mathf.Lerp(m_angle, 0f, speed * Time.deltaTime);
        if (Mathf.Abs(m_angle) < 0.05f)
        {
            m_angle = 0f;
        }
        Apply();
    }

    void Apply()
    {
        transform.localRotation = m_rest * Quaternion.Euler(0f, 0f, m_angle);
    }
}
