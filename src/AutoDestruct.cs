using UnityEngine;

/// <summary>
/// Destroys its object timeout seconds after it starts (set timeout before the first frame).
/// </summary>
public class AutoDestruct : MonoBehaviour
{
    public float timeout;

    void Start()
    {
        Destroy(gameObject, timeout);
    }
}
