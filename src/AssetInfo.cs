/*
 * Base data for a placeable asset: a numeric id and its icon.
 */
using UnityEngine;

public class AssetInfo : ScriptableObject {
    public int m_id;
    public Sprite m_icon;
}
