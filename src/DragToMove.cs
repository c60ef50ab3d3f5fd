using UnityEngine;

/// <summary>
/// A grab part of an asset: while the pointer drags it, m_parent follows the pointer and keeps
/// the distance it had from the grab point.
/// </summary>
public class DragToMove : MonoBehaviour
{
    public GameObject m_parent;

    bool m_dragging;
    Vector3 m_grabPoint;
    Vector3 m_grabOffset;

    void Awake()
    {
        m_parent = GetComponentInParent<SpawnableAsset>().gameObject;
    }

    void Update()
    {
        // The drag ends when the pointer lets go of this part.
        Pointer pointer = Singleton<Pointer>.Instance;
        if (m_dragging && (!pointer || pointer.m_moveable != this))
        {
            m_dragging = false;
        }
    }

    /// <summary>
    /// pos is the pointer on the stage (depth already fixed by the pointer) and grabPoint where
    /// this drag started; the parent takes pos's depth.
    /// </summary>
    public void OnDrag(Vector3 pos, Vector3 grabPoint)
    {
        // A new grab point also starts a new drag, in case the last release was not seen.
        if (!m_dragging || grabPoint != m_grabPoint)
        {
            m_dragging = true;
            m_grabPoint = grabPoint;
            m_grabOffset = m_parent.transform.position - grabPoint;
        }
        m_parent.transform.position = new Vector3(pos.x + m_grabOffset.x, pos.y + m_grabOffset.y, pos.z);
    }
}
