using UnityEngine;
using UnityEngine.UI;

public class UI_MicPermissions : MonoBehaviour 
{
    public Button m_button;

	/// <summary>
	/// The listener is added on every enable and removed on disable, so one click sends one
	/// permission request.
	/// </summary>
	void OnEnable () 
    {
        m_button.onClick.AddListener(AudioPermission.RequestMicrophonePermission);
	}

	void OnDisable ()
    {
        m_button.onClick.RemoveListener(AudioPermission.RequestMicrophonePermission);
	}
}
