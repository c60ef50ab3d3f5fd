/*
 * A serializable AssetInfo entry that adds a prefab, an assetType category, intro and interaction
 * audio clips, and lists of emote sprites and emote outlines.
 */
using UnityEngine;

[System.Serializable]
public class SceneAssetObject : AssetInfo {
    public GameObject m_prefab;
    public assetType m_type;
    public AudioClip m_introAudio;
    public System.Collections.Generic.List<AudioClip> m_interactAudio;    
    public System.Collections.Generic.List<Sprite> m_emotes;
    public System.Collections.Generic.List<Sprite> m_emoteOutlines;    

    // Declare which type the asset belongs to
    public enum assetType {
        prop,
        character,
        effect,
        fullscreenEffect,
        other
    }
}
