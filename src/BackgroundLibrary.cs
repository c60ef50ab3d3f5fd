using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The list of backgrounds a scene can use.
/// </summary>
public class BackgroundLibrary : ScriptableObject {
    public List<BackgroundObject> m_lib = new List<BackgroundObject>();
}
