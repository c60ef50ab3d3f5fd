/*
 * Asset holding a list of audio clips, with a property that picks one at random.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName="AudioLib")]
public class AudioLib : ScriptableObject {
    public List<AudioClip> m_clips;

    /// <summary>
    /// The int Range excludes its upper bound, so any index from 0 to Count-1 can be chosen; an
    /// empty list throws.
    /// </summary>
    public AudioClip m_randomClip {
        get {
            return m_clips [Random.Range (0, m_clips.Count)];
        }
        private set {
            m_randomClip = null;
        }
    }
}
