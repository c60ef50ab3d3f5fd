/*
 * Holds one tutorial entry: a background object, an animation name and a tutorial type.
 */
using UnityEngine;

[System.Serializable]
public class TutorialData
{
	public GameObject m_background = null;
	public string m_animation = null;
	public TutorialUIHandler.tutType m_type;
}
