using UnityEngine;

/// <summary>
/// A turn handle of an asset: dragging it round m_target turns m_target about its own position
/// (its z axis). With usesMultiTouch the pointer leaves it alone and a two-finger twist on the
/// selected asset turns it instead. Limbs are held still while turning.
/// </summary>
public class DragToRotate : MonoBehaviour
{
    public Transform m_target;
    public bool usesMultiTouch;

    Vector2 m_lastPosition;
    Motion_Handler m_limbs;
    bool m_locked;
    bool m_twisting;
    float m_lastTwist;

    void Awake()
    {
        if (m_target == null)
        {
            SpawnableAsset asset = GetComponentInParent<SpawnableAsset>();
            m_target = asset ? asset.transform : transform;
        }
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
        if (usesMultiTouch)
        {
            Twist();
        }
        // Limbs are released once neither a drag nor a twist is turning this asset.
        Pointer pointer = Singleton<Pointer>.Instance;
        bool dragged = pointer && pointer.m_rotateable == this;
        if (m_locked && !dragged && !m_twisting)
        {
            m_locked = false;
            if (m_limbs) m_limbs.clearLock();
        }
    }

    void Twist()
    {
        SceneObjectHandler handler = Singleton<SceneObjectHandler>.Instance;
        bool selected = handler && handler.m_currentSelection == m_target.gameObject;
        if (!selected || Input.touchCount < 2)
        {
            m_twisting = false;
            return;
        }
        Touch[] touches = Input.touches;
        float twist = Angle(touches[1].position - touches[0].position);
        if (m_twisting)
        {
            Turn(twist - m_lastTwist);
        }
        m_twisting = true;
        m_lastTwist = twist;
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
