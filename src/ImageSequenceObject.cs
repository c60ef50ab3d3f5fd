/*
 * Asset pairing an ordered list of sprite frames with one audio clip.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="Info/ImageSequenceObject")]
public class ImageSequenceObject : ScriptableObject {
    public List<Sprite> m_sprites;
    public AudioClip m_clip;
}
