/*
 * Bends child limbs in response to how far the object moved since the previous frame. Update
 * stores the position, then LateUpdate measures the frame's X and Y movement and passes it to each
 * Motion_Limb scaled by rotForce, along with how long the movement has lasted as a fraction of
 * m_moveTimeout. The static flags set by SetLimbRotations make LateUpdate return early until
 * clearLock resets them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Motion_Handler : MonoBehaviour {

	[SerializeField]
	private float rotForce = 4.0f;
	private float m_maxForce = 2.0f;
	private float m_minForce;

	Vector3 m_deltaPos;
	float m_deltaX;
	float m_deltaY;
	float m_moveTime;
	float m_moveTimeout = 1.0f;

	public List<Motion_Limb> m_limbs;

	public static bool m_isRotating;
	public static bool m_isScaling;

	/// <summary>
	/// Rebuilds the list from all Motion_Limb components under this object each time it is enabled;
	/// m_limbs must already be assigned for Clear to work.
	/// </summary>
	void OnEnable()
	{
		m_limbs.Clear();
		Motion_Limb[] limbs = GetComponentsInChildren<Motion_Limb>();
		foreach(Motion_Limb l in limbs)
		{
			m_limbs.Add(l);
		}
	}

	public void SetLimbRotations()
	{
		m_isScaling = true;
		m_isRotating = true;
		Debug.LogSpam("clamp on");
		for(int i = 0; i < m_limbs.Count; i ++)
		{
			Motion_Limb limb = m_limbs[i];
			limb.SetRot();
		}
	}

	void Update()
	{
		// Runs before LateUpdate, so at that point m_deltaPos holds this frame's starting
		// position.
		m_deltaPos = transform.position;
	}

	public void clearLock()
	{
		m_isRotating = false;
		m_isScaling = false;
		Debug.LogSpam("clamp off");

	}

	void UpdateLimbPositions()
	{
		for(int i = 0; i < m_limbs.Count; i++)
		{
			Motion_Limb limb = m_limbs[i];
			limb.m_moving = true;
			float x = Mathf.Abs(m_deltaX);
			float y = Mathf.Abs(m_deltaY);

			// m_minForce is never assigned and so is zero. For example, a move of 0.5 gives
			// DoXRotation(2.0, moveTime / 1.0); a move of 2 or more causes no rotation.
			if(x > m_minForce && x < m_maxForce)
			{
				limb.DoXRotation(m_deltaX * rotForce, m_moveTime / m_moveTimeout);
			}

			if(y > m_minForce && y < m_maxForce)
			{
				limb.DoYRotation(m_deltaY * rotForce, m_moveTime / m_moveTimeout);
			}
		}
	}

	void LateUpdate()
	{
		if(Singleton<RecordFullStory>.Instance.playing)
		{
			return;
		}

		// Returning here skips the reset below, so the flags stay set until clearLock is called.
		if(m_isRotating)
		{
			return;
		}

		if(m_isScaling)
		{
			return;
		}

		if(transform.position != m_deltaPos)
		{
			m_deltaX = transform.position.x - m_deltaPos.x;
			m_deltaY = transform.position.y - m_deltaPos.y;
			UpdateLimbPositions();
			m_moveTime += Time.deltaTime;
			// A jump of more than 1 unit in one frame starts the swing timer again.
			if((transform.position - m_deltaPos).magnitude > 1.0f)
			{
				m_moveTime = 0.0f;
			}
		}else
		{
			// When the object is still, every limb is told it is not moving and the swing timer
			// restarts.
			for(int i = 0; i < m_limbs.Count; i++)
			{
				Motion_Limb limb = m_limbs[i];
				limb.m_moving = false;
			}
			m_moveTime = 0.0f;
		}

		m_isRotating = false;
		m_isScaling = false;
	}
}
