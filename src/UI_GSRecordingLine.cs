using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recording progress line; fill runs from 0 to 1 and the object hides itself when not in use.
/// </summary>
public class UI_GSRecordingLine : MonoBehaviour 
{
	/// <summary>
	/// Object to fill
	/// </summary>
	public Image m_image;
	/// <summary>
	/// Border for recording
	/// </summary>
	public GameObject m_recordingBorder;
	/// <summary>
	/// On and off mics
	/// </summary>
	public GameObject microphoneOff, microphoneOn;

	/// <summary>
	/// The UI screen handler
	/// </summary>
	private UI_GameScreenHandler m_handler;

	/// <summary>
	/// Initialise the recording line
	/// </summary>
	public void Initialise (UI_GameScreenHandler handler)
	{
		m_handler = handler;
		SetPercentage(0.0f);
		m_recordingBorder.SetActive(false);

		// Deactivated on initialise, so it becomes visible only through Begin or ShowLine.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Begin recording, put down marker
	/// </summary>
	public void Begin ()
	{
		gameObject.SetActive(true);
		m_handler.m_bottomBarHandler.ToggleRecording(true);

		SetPercentage(0.0f);

		m_recordingBorder.SetActive(true);

		microphoneOff.SetActive(false);
		microphoneOn.SetActive(true);
	}

	/// <summary>
	/// Show the line, do not record
	/// </summary>
	public void ShowLine ()
	{
		// Unlike Begin, this leaves the microphone icons and the bottom-bar recording icon
		// unchanged.
		gameObject.SetActive(true);

		SetPercentage(0.0f);
		
		m_recordingBorder.SetActive(true);
	}

	/// <summary>
	/// Stop the recording, reset the line
	/// </summary>
	public void Stop ()
	{
		SetPercentage(0.0f);

		gameObject.SetActive(false);

		m_recordingBorder.SetActive(false);

		m_handler.m_bottomBarHandler.ToggleRecording(false);

		microphoneOff.SetActive(true);
		microphoneOn.SetActive(false);
	}

	/// <summary>
	/// Set the fill amount of the line
	/// </summary>
	public void SetPercentage (float percentage)
	{
		// Lerp clamps the input, so values outside 0 to 1 pin the fill; for example, 1.5 gives a
		// full line and -0.2 gives an empty one.
		m_image.fillAmount = Mathf.Lerp(0.0f, 1.0f, percentage / 1.0f);
	}
}
