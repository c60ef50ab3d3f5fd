using UnityEngine;

/// <summary>
/// Base bar that tracks its own shown state and raises e_shown and e_hidden on every Show or Hide
/// call, even when the state did not change.
/// </summary>
public class UI_GSBar : MonoBehaviour 
{
	/// <summary>
	/// Whether the panel is shown or not
	/// </summary>
	[HideInInspector]
	public bool m_isShown;

	/// <summary>
	/// Panel prefab
	/// </summary>
	public Animator m_panel;

	/// <summary>
	/// Show the bar
	/// </summary>
	public virtual void ShowBar ()
	{
		// The panel is activated before the trigger so the animator is active when "In" is set.
		m_panel.gameObject.SetActive(true);
		if (!m_isShown)
		{
			m_isShown = true;
				m_panel.SetTrigger("In");
		}
		if (e_shown != null) { e_shown(); }
	}

	/// <summary>
	/// Hide the bar
	/// </summary>
	/// 
	public virtual void HideBar ()
	{
		// The panel is deactivated before "Out" is set, so the out animation is not seen; the
		// state flag still updates.
		m_panel.gameObject.SetActive(false);
		if (m_isShown)
		{
			m_isShown = false;
				m_panel.SetTrigger("Out");
		}
		if (e_hidden != null) { e_hidden(); }
	}
		
	/// <summary>
	/// Toggle the bar between shown and hiddem
	/// </summary>
	public void ToggleBar ()
	{
		if (m_isShown) { HideBar(); }
		else { ShowBar(); }
	}

	/// <summary>
	/// Events
	/// </summary>
	public delegate void d_uibar();
	public event d_uibar e_hidden;
	public event d_uibar e_shown;
}
