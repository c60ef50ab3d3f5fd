/*
 * Background asset data: full image, image list, animation prefab and audio clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundObject : AssetInfo {
	public Sprite m_fullImage;
    public List<Sprite> m_images; 
	public GameObject m_animation;
    public AudioClip m_audio;
}
