using UnityEngine;

/// <summary>
/// Scene singleton: Instance is looked up in the scene on first use, and again once the found
/// object has been destroyed (a destroyed object compares equal to null).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }
            return s_instance;
        }
    }
}
