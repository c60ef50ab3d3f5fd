/*
 * A click on this picker button applies its index to the owning UI_Emotion, stores it as current
 * and reports the icon sprite name to analytics.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_EmoteButton : MonoBehaviour
{
	public Image m_icon;
	public UI_Emotion m_UI;
	public int m_id;

	//called by button
	public void SetEmote(){
		m_UI.SetEmote(m_id);
		m_UI.m_currentEmote = m_id;
		Dictionary<string,object> eventData = new Dictionary<string, object>(){
			{"expression_texture",m_icon.sprite.name}
		};
		Analytics.TrackAction("expression_selected", eventData );
	}
}
