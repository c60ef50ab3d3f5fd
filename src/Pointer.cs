/*
 * Turns mouse or touch input into selecting, dragging, rotating and scaling scene objects, and
 * into a press-and-hold emote menu. Each LateUpdate casts a ray from the main camera through the
 * pointer and stops if it hits nothing or the pointer is over UI. Otherwise the hit object and
 * point go to the mouse or touch handler. That handler picks the DragToMove, DragToRotate or
 * DragToScale component to drive, and CancelInput clears them when input ends. Holding still on a
 * moveable object for m_timeout seconds opens the emote UI, and the e_endholding event closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Pointer : Singleton<Pointer>
{
	public DragToMove m_moveable;
	public DragToRotate m_rotateable;
	public DragToScale m_scaleable;

	public Vector3 m_offset;

	public GameObject m_background;

	public Vector3 m_mousePosition;
	public Vector3 m_mouseDeltaPosition;
	public SceneObjectHandler m_handler;
	public Text m_logtext;

	public GameObject m_currentSelectionImage;
	public ParticleSystem m_assetDelete;

	bool m_isTouch;
	float m_timer;
	/// <summary>
	/// Seconds of holding still before the emote UI opens; at 60 fps the timer passes 0.1 after
	/// about six frames.
	/// </summary>
	float m_timeout = 0.1f;
	public bool m_hasEmoteUI { get; private set; }
	UI_Emotion m_currentEmote;
	Vector2 initialTouchZeroPosition = default(Vector2);
	Vector2 initialTouchOnePosition = default(Vector2);

	public delegate void d_holder();
	public static event d_holder e_holding;
	public static event d_holder e_deselected;
	public static event d_holder e_endholding;

	void Update()
	{
		// Update runs before LateUpdate updates m_mousePosition, so this keeps the previous
		// frame's hit point and CheckForHold gets the movement for one frame.
		m_mouseDeltaPosition = m_mousePosition;
	}

	void LateUpdate()
	{
		// Once a touch is seen, the component stays in touch mode for good.
		if (!m_isTouch)
		{
			if(Input.touchCount > 0)
			{
				Debug.Log("WOAH it's touch!");
				m_isTouch = true;
			}
		}

		if (Singleton<RecordSequence>.Instance.playing) return;

		RaycastHit hit = new RaycastHit();
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		if(Physics.Raycast(ray, out hit))
		{
			m_mousePosition = hit.point;

			if(CheckForUI(hit))
			{
				return;
			}
		}else
		{
			return;
		}

		if (m_isTouch)
		{
			DoTouchInput(hit.transform.gameObject, hit.point);
		}else
		{
			DoMouseInput(hit.transform.gameObject, hit.point);
		}

		//check for hold function
		if (m_isTouch)
		{
			if(Input.touchCount > 0)
			{
				// Lifting a finger over the background clears the selection.
				if(hit.transform.gameObject == m_background && Input.touches[0].phase == TouchPhase.Ended)
				{
					Singleton<SceneObjectHandler>.Instance.DeselectObject();
				}

				if(Input.touchCount == 1)
				{
					CheckForHold();
					CheckForDeslection();
				}else
				{
					// With a second finger down, the emote UI is closed.
					CancelEmoteUI();
				}
			}
		}else
		{
			if(Input.GetMouseButton(0))
			{
                if(hit.transform.gameObject == m_background && Input.GetMouseButtonUp(0))
                {
                	Singleton<SceneObjectHandler>.Instance.DeselectObject();
                }

				if(Input.GetMouseButton(0))
				{
					CheckForHold();
					CheckForDeslection();
				}else
				{
					CancelEmoteUI();
				}
			}
		}
	}

	public void PlayDeleteAsset()
	{
		m_assetDelete.Play();
	}

	void CancelInput()
	{
		ClearSelectionImage();
		m_offset = Vector3.zero;
		m_moveable = null;
		m_scaleable = null;
		m_rotateable = null;
		if(Singleton<SceneObjectHandler>.Instance.m_currentSelection != null)
		{
			Singleton<SceneObjectHandler>.Instance.DeselectObject();
		}
	}

	public void CancelEmoteUI()
	{
		// m_hasEmoteUI is only cleared when something is subscribed to e_endholding.
		if(e_endholding != null)
		{
			e_endholding();
			m_hasEmoteUI = false;
		}
	}

	public void SpawnEmoteUI()
	{
		if (m_moveable != null)
		{
			m_currentEmote = m_moveable.m_parent.GetComponent<UI_Emotion>();
			if(m_currentEmote)
			{
				m_currentEmote.SpawnUI();
			}
			// Set even when the parent has no UI_Emotion, which stops DoHoldCheck from running
			// until the UI is cancelled.
			m_hasEmoteUI = true;
		}
	}

	bool CheckForUI(RaycastHit hit)
	{
		// In Unity's EventSystem, pointer id 0 is the first touch and -1 is the left mouse button.
		// A selected UI object also blocks scene input.
		if (EventSystem.current.IsPointerOverGameObject(0))
        	return true;
        if (EventSystem.current.IsPointerOverGameObject(-1))
        	return true;

        if(EventSystem.current.currentSelectedGameObject != null)
        	return true;

        return false;
	}

	void CheckForHold()
	{
		if(m_isTouch)
		{
			if(Input.touches[0].phase == TouchPhase.Stationary)
			{
				DoHoldCheck();
			}
		}else
		{
			if(Input.GetMouseButton(0))
			{
				// The distance the pointer moved since last frame; under a quarter unit counts as
				// holding.
				float deltaPos = (m_mousePosition - m_mouseDeltaPosition).magnitude;
				if(deltaPos < 0.25f)
				{
					DoHoldCheck();
				}
			}
		}
	}

	private void DoHoldCheck()
	{
		if(m_moveable && !m_hasEmoteUI)
		{
			if(m_timer < m_timeout)
			{
				m_timer += Time.deltaTime;
			}else
			{
				m_timer = 0.0f;
				SpawnEmoteUI();
			}
		}
	}

	void CheckForDeslection()
	{
		if(Singleton<SceneObjectHandler>.Instance.m_previousSelection == null)
		{
			if(m_hasEmoteUI)
				CancelEmoteUI();
		}else
		{
			if(m_hasEmoteUI)
				if(Singleton<SceneObjectHandler>.Instance.m_currentSelection != Singleton<SceneObjectHandler>.Instance.m_previousSelection)
				{
					CancelEmoteUI();
					SpawnEmoteUI();
					
					if(Singleton<SceneObjectHandler>.Instance.m_currentSelection != null)
					{
						Singleton<SceneObjectHandler>.Instance.m_previousSelection = Singleton<SceneObjectHandler>.Instance.m_currentSelection;
					}
				}
		}
	}

	public void ClearSelectionImage()
	{
		if(Singleton<SceneObjectHandler>.Instance.m_currentSelection != null)
		{
			// Assumes every selectable object has a SpawnableAsset.
			Singleton<SceneObjectHandler>.Instance.m_currentSelection.GetComponent<SpawnableAsset>().Deselect();
		}
	}

	public void SpawnSelectImage()
	{
		if(Singleton<SceneObjectHandler>.Instance.m_currentSelection != null)
		{

			Singleton<SceneObjectHandler>.Instance.m_currentSelection.GetComponent<SpawnableAsset>().Select();
		}
	}

	void InitMove(GameObject obj, Vector3 point)
	{
		m_moveable = obj.GetComponent<DragToMove>();
		if (m_moveable)
		{
			// The grab point is kept so OnDrag can move the object relative to where it was picked
			// up.
			m_offset = point;
			Singleton<SceneObjectHandler>.Instance.SelectObject(m_moveable.m_parent);
			SpawnSelectImage();
		}
	}

	void InitRotate(GameObject obj)
	{
		m_rotateable = obj.GetComponent<DragToRotate>();
		if (m_rotateable)
		{
			m_rotateable.SetMousePosition(obj.transform.position);
		}
	}

	void InitScale(GameObject obj)
	{
		m_scaleable = obj.GetComponent<DragToScale>();
	}

	public void DoMove(Vector3 pos)
	{
		// Depth is forced to 10 whatever the raycast depth was.
		pos.z = 10.0f;
		//move object if selected
		if (m_moveable != null)
		{
			m_moveable.OnDrag(pos, m_offset);
		}
	}

	public void DoRotate(Vector3 pos)
	{
		pos.z = 10.0f;
		if (m_rotateable != null)
		{
			m_rotateable.OnDrag((Vector2)pos);
			CancelEmoteUI();
		}
	}

	public void DoScale(Vector3 pos)
	{
		pos.z = 10.0f;
		if (m_scaleable != null)
		{
			// The drag position is multiplied by four before scaling.
			m_scaleable.OnDrag(pos * 4f);
			CancelEmoteUI();
		}
	}

	void DoMouseInput(GameObject obj, Vector3 point)
	{
		if (Input.GetMouseButtonDown(0))
		{
			InitMove(obj, point);
		}

		if (Input.GetMouseButton(0))
		{
			DoMove(point);
		}

		if (Input.GetMouseButtonUp(0))
		{
			CancelInput();
		}
	}

	void DoTouchInput(GameObject obj, Vector3 point)
	{
		// Relies on Unity reporting the first touch as mouse button 0. An object can start move,
		// rotate and scale all at once.
		if (Input.GetMouseButtonDown(0))
		{
			if (obj.GetComponent<DragToMove>())
			{
				InitMove(obj, point);
			}
			if (obj.GetComponent<DragToRotate>())
			{
				InitRotate(obj);
			}
			if (obj.GetComponent<DragToScale>())
			{
				InitScale(obj);
			}
		}

		if (Input.touches.Length > 0)
		{

			if (m_moveable != null)
			{
				DoMove(point);
			}
			// Rotation here is skipped for objects that use multi-touch.
			if (m_rotateable != null && !m_rotateable.usesMultiTouch)
			{
				DoRotate(point);
			}
			// Called every touch frame; it does nothing until InitScale has found a DragToScale.
			DoScale(point);
		}else
		{
			// With no touches left, all targets are dropped and the selection is cleared.
			CancelInput();
		}
	}
}
