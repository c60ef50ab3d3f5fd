using UnityEngine;
using UnityEngine.UI;

public class UI_MicPermissions : MonoBehaviour 
{
    public Button m_button;

	/// <summary>
	/// The listener is added on every enable and never removed, so after re-enabling, one click
	/// sends several permission requests.
	/// </summary>
	void OnEnable () 
    {
        m_button.onClick.AddListener(() => AudioPermission.RequestMicrophonePermission());
	}
}
