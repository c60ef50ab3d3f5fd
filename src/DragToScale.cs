using UnityEngine;

/// <summary>
/// A scale handle of an asset: dragging it away from m_target's centre grows m_target evenly,
/// towards it shrinks it, within m_minScale and m_maxScale of its starting size. Limbs are held
/// still while scaling.
/// </summary>
public class DragToScale : MonoBehaviour
{
    public float m_speed = 0.1f;
    public float m_minScale = 0.5f;
    public float m_maxScale = 2f;

    Transform m_target;
    Vector3 m_baseScale;
    Vector2 m_lastPosition;
    bool m_dragging;
    int m_lastFrame;
    Motion_Handler m_limbs;

    void Awake()
    {
        m_target = GetComponentInParent<SpawnableAsset>().transform;
        m_baseScale = m_target.localScale;
        m_limbs = m_target.GetComponentInChildren<Motion_Handler>();
    }

    void Update()
    {
        // The drag ends when the pointer lets go of this part; the limbs are released with it.
        Pointer pointer = Singleton<Pointer>.Instance;
        if (m_dragging && (!pointer || pointer.m_scaleable != this))
        {
            m_dragging = false;
            if (m_limbs) m_limbs.clearLock();
        }
    }

    /// <summary>
    /// position is the pointer in the pointer's scaled units (stage point times 4). The first call
    /// of a drag, or the first after frames without one, only takes the starting point.
    /// </summary>
    public void OnDrag(Vector3 position)
    {
        Vector2 centre = (Vector2)m_target.position * 4f;
        if (m_dragging && Time.frameCount <= m_lastFrame + 1)
        {
            float outward = Vector2.Distance(position, centre) - Vector2.Distance(m_lastPosition, centre);
            float size = m_baseScale.magnitude > 0f ? m_target.localScale.magnitude / m_baseScale.magnitude : 1f;
            size = Mathf.Clamp(size + outward * m_speed, m_minScale, m_maxScale);
            m_target.localScale = m_baseScale * size;
            if (m_limbs) m_limbs.SetLimbRotations();
        }
        m_dragging = true;
        m_lastFrame = Time.frameCount;
        m_lastPosition = position;
    }
}
