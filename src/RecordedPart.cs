using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One recorded track of a spawned asset: a single property (position, rotation or scale) of
/// this object, stored as one TransformKeyframe per recorded frame and replayed by time.
/// m_id is set by the owning SpawnableAsset and matches SequenceObject.objectId in saved data.
/// </summary>
public class RecordedPart : MonoBehaviour
{
    public enum propertyType
    {
        position,
        rotation,
        scale
    }

    public propertyType m_property;
    public int m_id;
    public SequenceObject m_sequenceObject;

    public void PrepareToRecord()
    {
        m_sequenceObject = new SequenceObject();
        m_sequenceObject.frames = new List<TransformKeyframe>();
        Label();
    }

    public void RecordFrame(float time)
    {
        TransformKeyframe frame = new TransformKeyframe();
        frame.time = time;
        frame.vector = Read();
        m_sequenceObject.frames.Add(frame);
    }

    /// <summary>
    /// The track as saved data; a part that never recorded keeps its current value as one
    /// keyframe at time 0, so it reloads where it stands.
    /// </summary>
    public SequenceObject GetSaveData()
    {
        if (!HasFrames())
        {
            PrepareToRecord();
            RecordFrame(0f);
        }
        // Tracks rebuilt by RecordSequence.LoadSequence carry frames only.
        Label();
        return m_sequenceObject;
    }

    public float GetEndTime()
    {
        if (!HasFrames())
        {
            return 0f;
        }
        return m_sequenceObject.frames[m_sequenceObject.frames.Count - 1].time;
    }

    /// <summary>
    /// Sets the property to its value at time, blending the two keyframes around it; before the
    /// first or after the last keyframe that keyframe holds.
    /// </summary>
    public void PlayFrame(float time)
    {
        if (!HasFrames())
        {
            return;
        }

        List<TransformKeyframe> frames = m_sequenceObject.frames;
        int lo = 0;
        int hi = frames.Count - 1;
        if (time <= frames[lo].time)
        {
            Write(frames[lo].vector);
            return;
        }
        if (time >= frames[hi].time)
        {
            Write(frames[hi].vector);
            return;
        }

        // Binary search for the last keyframe at or before time.
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (frames[mid].time <= time) lo = mid;
            else hi = mid;
        }

        float t = Mathf.InverseLerp(frames[lo].time, frames[hi].time, time);
        Vector3 a = frames[lo].vector;
        Vector3 b = frames[hi].vector;
        if (m_property == propertyType.rotation)
        {
            // Angles blend the short way round, e.g. 350 to 10 passes through 0.
            Write(new Vector3(LerpAngle(a.x, b.x, t), LerpAngle(a.y, b.y, t), LerpAngle(a.z, b.z, t)));
        }
        else
        {
            Write(Vector3.Lerp(a, b, t));
        }
    }

    bool HasFrames()
    {
        return m_sequenceObject != null && m_sequenceObject.frames != null && m_sequenceObject.frames.Count > 0;
    }

    void Label()
    {
        m_sequenceObject.objectId = m_id;
        m_sequenceObject.name = name + " " + m_property;
    }

    static float LerpAngle(float a, float b, float t)
    {
        float delta = Mathf.Repeat(b - a, 360f);
        if (delta > 180f)
        {
            delta -= 360f;
        }
        return a + delta * t;
    }

    Vector3 Read()
    {
        switch (m_property)
        {
            case propertyType.rotation: return transform.localEulerAngles;
            case propertyType.scale: return transform.localScale;
            default: return transform.localPosition;
        }
    }

    void Write(Vector3 value)
    {
        switch (m_property)
        {
            case propertyType.rotation: transform.localEulerAngles = value; break;
            case propertyType.scale: transform.localScale = value; break;
            default: transform.localPosition = value; break;
        }
    }
}
