using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A character, prop or effect spawned into the scene: keeps the scene's asset counts, shows
/// its selection, and records, saves and replays its parts and expression changes.
/// </summary>
public class SpawnableAsset : MonoBehaviour
{
    public delegate void d_asset();
    public static event d_asset e_spawn;
    public static event d_asset e_despawn;

    public SceneAssetObject m_data;
    public SequenceHolder data;
    public List<RecordedPart> m_objects;

    int m_prefabID;
    bool m_counted;
    UI_Emotion m_emotion;
    List<IncidentalKeyframe> m_incidentals;
    int m_lastEmote;

    void Awake()
    {
        m_emotion = GetComponent<UI_Emotion>();
        // Parts are numbered in hierarchy order, which is the same for every copy of a prefab,
        // so saved tracks find their part again when the asset is re-created.
        m_objects = new List<RecordedPart>(GetComponentsInChildren<RecordedPart>(true));
        for (int i = 0; i < m_objects.Count; i++)
        {
            m_objects[i].m_id = i;
        }
    }

    /// <summary>
    /// Counts the asset into the scene by type and announces it. An asset re-created from saved
    /// data (data set before this call) takes back its expression and expression changes;
    /// animates plays its intro sound.
    /// </summary>
    public void Initialise(int id, SceneAssetObject asset, bool animates)
    {
        m_prefabID = id;
        m_data = asset;
        Count(1);
        Deselect();

        if (data != null && data.incidentals != null)
        {
            m_incidentals = new List<IncidentalKeyframe>(data.incidentals);
            if (m_emotion)
            {
                m_emotion.m_currentEmote = data.emoteID;
            }
        }

        if (animates && m_data != null)
        {
            PlayClip(m_data.m_introAudio);
        }

        if (e_spawn != null)
        {
            e_spawn();
        }
    }

    /// <summary>
    /// Removed by the player (the bin): the pointer's delete effect is moved here before it plays.
    /// </summary>
    public void DeSpawnAsset()
    {
        Pointer pointer = Singleton<Pointer>.Instance;
        if (pointer && pointer.m_assetDelete)
        {
            pointer.m_assetDelete.transform.position = transform.position;
        }
        DeSpawnAssetQuick();
    }

    /// <summary>
    /// Removed with the scene: uncounted, announced and destroyed, with no effect.
    /// </summary>
    public void DeSpawnAssetQuick()
    {
        Count(-1);
        if (m_emotion)
        {
            m_emotion.ClearUI();
        }
        if (e_despawn != null)
        {
            e_despawn();
        }
        Destroy(gameObject);
    }

    public void Select()
    {
        SetOutlines(true);
    }

    public void Deselect()
    {
        SetOutlines(false);
    }

    /// <summary>
    /// Plays one of the asset's interact sounds at random, through the UI audio mixer.
    /// </summary>
    public void PlayInteractSound()
    {
        if (m_data != null && m_data.m_interactAudio != null && m_data.m_interactAudio.Count > 0)
        {
            PlayClip(m_data.m_interactAudio[Random.Range(0, m_data.m_interactAudio.Count)]);
        }
    }

    /// <summary>
    /// Starts a new take; the expression at the start is its first expression keyframe.
    /// </summary>
    public void PrepareToRecord()
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            m_objects[i].PrepareToRecord();
        }
        m_lastEmote = CurrentEmote();
        m_incidentals = new List<IncidentalKeyframe>();
        AddIncidental(0f, m_lastEmote);
    }

    public void RecordFrame(float time)
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            m_objects[i].RecordFrame(time);
        }
        int emote = CurrentEmote();
        if (emote != m_lastEmote)
        {
            m_lastEmote = emote;
            AddIncidental(time, emote);
        }
    }

    /// <summary>
    /// Fills data with what RecordSequence stores for this asset.
    /// </summary>
    public void Save()
    {
        data = new SequenceHolder();
        data.prefabID = m_prefabID;
        data.name = m_data != null ? m_data.name : name;
        data.emoteID = CurrentEmote();
        data.objects = new List<SequenceObject>();
        for (int i = 0; i < m_objects.Count; i++)
        {
            data.objects.Add(m_objects[i].GetSaveData());
        }
        if (m_incidentals == null)
        {
            m_incidentals = new List<IncidentalKeyframe>();
            AddIncidental(0f, data.emoteID);
        }
        data.incidentals = new List<IncidentalKeyframe>(m_incidentals);
    }

    /// <summary>
    /// Puts the asset back to the start of its recording.
    /// </summary>
    public void PrepareToPlay()
    {
        Deselect();
        PlayFrame(0f);
    }

    public void PlayFrame(float time)
    {
        for (int i = 0; i < m_objects.Count; i++)
        {
            m_objects[i].PlayFrame(time);
        }
        if (m_incidentals == null || !m_emotion)
        {
            return;
        }
        // The last expression change at or before time is the one showing.
        IncidentalKeyframe showing = null;
        for (int i = 0; i < m_incidentals.Count; i++)
        {
            if (m_incidentals[i].time <= time) showing = m_incidentals[i];
        }
        if (showing != null && showing.emoteId != m_emotion.m_currentEmote)
        {
            m_emotion.SetEmote(showing.emoteId);
            m_emotion.m_currentEmote = showing.emoteId;
        }
    }

    /// <summary>
    /// The time of the asset's last keyframe, 0 before anything was recorded.
    /// </summary>
    public float GetEndTime()
    {
        float end = 0f;
        for (int i = 0; i < m_objects.Count; i++)
        {
            end = Mathf.Max(end, m_objects[i].GetEndTime());
        }
        return end;
    }

    /// <summary>
    /// Leaves the asset in its final recorded state.
    /// </summary>
    public void FinishPlaying()
    {
        PlayFrame(GetEndTime());
    }

    void Count(int amount)
    {
        // Counted once on spawn and uncounted once on removal, whichever removal comes first.
        if (m_data == null || m_counted == (amount > 0))
        {
            return;
        }
        m_counted = amount > 0;
        SceneObjectHandler handler = Singleton<SceneObjectHandler>.Instance;
        if (!handler)
        {
            return;
        }
        switch (m_data.m_type)
        {
            case SceneAssetObject.assetType.character: handler.m_characterCount += amount; break;
            case SceneAssetObject.assetType.prop: handler.m_propCount += amount; break;
            case SceneAssetObject.assetType.effect: handler.m_effectCount += amount; break;
            case SceneAssetObject.assetType.fullscreenEffect: handler.m_fulleffectCount += amount; break;
        }
    }

    int CurrentEmote()
    {
        return m_emotion ? m_emotion.m_currentEmote : 0;
    }

    void AddIncidental(float time, int emote)
    {
        IncidentalKeyframe key = new IncidentalKeyframe();
        key.time = time;
        key.emoteId = emote;
        m_incidentals.Add(key);
    }

    void SetOutlines(bool on)
    {
        foreach (SpriteOutline outline in GetComponentsInChildren<SpriteOutline>(true))
        {
            outline.enabled = on;
        }
    }

    static void PlayClip(AudioClip clip)
    {
        UI_Audio audio = Singleton<UI_Audio>.Instance;
        if (clip && audio)
        {
            audio.AddAudioSource(clip).Play();
        }
    }
}
