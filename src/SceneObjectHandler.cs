/*
 * Tracks the assets spawned into a scene and the player's current selection. AddAsset registers
 * each spawned SpawnableAsset in a list that it creates on demand. DeleteAsset removes an asset
 * from that list before despawning it, and ClearGame despawns every listed asset and drops the
 * list. SelectObject and DeselectObject keep a current and a previous selection and switch the
 * game screen's bin animation on and off. The ID lookups search the current asset library.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectHandler : Singleton<SceneObjectHandler>
{
    public SceneAssetLibrary m_currentList;
    public GameObject m_currentSelection;
    public GameObject m_previousSelection;
    public List<SpawnableAsset> m_spawnedAssets;
    public Transform m_spawnArea;
    public int m_characterCount;
    public int m_propCount;
    public int m_effectCount;
    public int m_fulleffectCount;

    public void ClearGame()
    {
        Debug.LogSpam("Clearing Game!");
        if (m_spawnedAssets != null)
        {
            if (m_spawnedAssets.Count > 0)
            {
                // Gathers all assets and deletes them.
                for (int i = 0; i < m_spawnedAssets.Count; i++)
                {
                    m_spawnedAssets[i].DeSpawnAssetQuick();
                }
                m_spawnedAssets.Clear();
                // Setting the list to null rather than only emptying it means AddAsset builds a
                // fresh list on the next spawn.
                m_spawnedAssets = null;
            }
        }
    }

    public GameObject SpawnAssetByID(int id)
    {
        // Linear search that spawns the first library entry with a matching m_id; with no match it
        // logs an error and returns null.
        foreach (SceneAssetObject item in m_currentList.m_objects)
        {
            if (item.m_id == id)
            {
                return ObjectUtils.SpawnAssetDefaultOffset(item.m_prefab);
            }
        }

        Debug.LogError("No object found!");
        return null;
    }

    public SceneAssetObject GetAssetByID(int id)
    {
        foreach (SceneAssetObject item in m_currentList.m_objects)
        {
            if (item.m_id == id)
            {
                return item;
            }
        }
        Debug.LogError("No object found!");
        return null;
    }
    public void SelectObject(GameObject obj)
    {
        // Store last object
        if(m_currentSelection != null)
        {
            m_previousSelection = m_currentSelection;
        }
        m_currentSelection = obj;
        SpawnableAsset comp = m_currentSelection.GetComponent<SpawnableAsset>();
        if (comp != null)
        {
            comp.PlayInteractSound();
        }
        Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.SetBinAnim(true);


    }
    public void DeselectObject()
    {
        // Nothing changes while no game screen handler exists, so the selection survives in that
        // case.
        if (Singleton<UI_GameScreenHandler>.Instance)
        {
            m_previousSelection = m_currentSelection;
            m_currentSelection = null;
            Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.SetBinAnim(false);
        }

    }
    public void DeleteAsset()
    {
        if (m_currentSelection)
        {
            // Removed from the list before despawning, so a later ClearGame does not reach it
            // again.
            m_spawnedAssets.Remove(m_currentSelection.GetComponent<SpawnableAsset>());
            m_currentSelection.GetComponent<SpawnableAsset>().DeSpawnAsset();
            DeselectObject();
            Singleton<Pointer>.Instance.PlayDeleteAsset();
        }
    }
    public void DeleteAsset(GameObject obj)
    {
        m_spawnedAssets.Remove(obj.GetComponent<SpawnableAsset>());
        obj.GetComponent<SpawnableAsset>().DeSpawnAsset();
    }
    public void AddAsset(SpawnableAsset asset)
    {
        if (m_spawnedAssets == null)
        {
            m_spawnedAssets = new List<SpawnableAsset>();
        }
        m_spawnedAssets.Add(asset);
    }
}
