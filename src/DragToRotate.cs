using UnityEngine;

/// <summary>
/// A turn handle of an asset: dragging it round m_target turns m_target about its own position
/// (its z axis). Limbs are held still while turning.
/// </summary>
public class DragToRotate : MonoBehaviour
{
    public bool usesMultiTouch;

    Transform m_target;
    Vector2 m_lastPosition;
    Motion_Handler m_limbs;
    bool m_locked;

    void Awake()
    {
        m_target = GetComponentInParent<SpawnableAsset>().transform;
        m_limbs = m_target.GetComponentInChildren<Motion_Handler>();
    }

    /// <summary>
    /// The point the next drag is measured from.
    /// </summary>
    public void SetMousePosition(Vector3 position)
    {
        m_lastPosition = position;
    }

    public void OnDrag(Vector2 position)
    {
        Vector2 pivot = m_target.position;
        // Too close to the pivot the angle is meaningless, so the point is skipped.
        if ((position - pivot).sqrMagnitude > 0.0001f && (m_lastPosition - pivot).sqrMagnitude > 0.0001f)
        {
            Turn(Angle(position - pivot) - Angle(m_lastPosition - pivot));
        }
        m_lastPosition = position;
    }

    void Update()
    {
        // Limbs are released once no drag is turning this asset.
        Pointer pointer = Singleton<Pointer>.Instance;
        if (m_locked && !(pointer && pointer.m_rotateable == this))
        {
            m_locked = false;
            if (m_limbs) m_limbs.clearLock();
        }
    }

    void Turn(float degrees)
    {
        if (m_limbs)
        {
            m_limbs.SetLimbRotations();
            m_locked = true;
        }
        Vector3 euler = m_target.localEulerAngles;
        euler.z = Mathf.Repeat(euler.z + degrees, 360f);
        m_target.localEulerAngles = euler;
    }

    static float Angle(Vector2 v)
    {
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }
}
