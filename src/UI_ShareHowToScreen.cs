/*
 * Shows the Android instructions image each time this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ShareHowToScreen : MonoBehaviour 
{
	public Sprite m_iOS;
	public Sprite m_android;

	public Image m_display;

	void OnEnable() 
	{
		Debug.Log ("ANDROID!!!!!");
		m_display.sprite = m_android;
				
	}
}
