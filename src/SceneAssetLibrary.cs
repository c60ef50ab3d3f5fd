using UnityEngine;

public class SceneAssetLibrary : ScriptableObject {
    public System.Collections.Generic.List<SceneAssetObject> m_objects;

    // Use to automatically assign proper asset ids to all objects in the list, according to their position.
    public void AssignIDs() {
        // IDs follow list order, so reordering, inserting or removing entries shifts the IDs of
        // every later object.
        int i = 0;
        foreach (SceneAssetObject asset in m_objects) {
            asset.m_id = i;
            Debug.Log(asset.name + " id: " + asset.m_id);
            i++;

        }
    }
}
