/*
 * Shows tutorial prompts: it looks up a TutorialData entry by type, plays that entry's helper-text
 * animation trigger, and when UI_TutorialTrigger raises e_ready it hides the text, shows the
 * blocker, drives the hand animation and records the tutorial as seen. Seen flags live in
 * PlayerPrefs as one int per enum name, with 1 meaning seen, and SetTut, CheckTutorial and
 * InitialiseTutorialFlags share those keys. Start assigns the static Instance and hides the object
 * until a show call turns it back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialUIHandler : Singleton<TutorialUIHandler>
{
	public TutorialHand m_hand;
	public GameObject m_blocker;
	public Animator m_helperTextAnim;
	public List<TutorialData> m_tutorials;
	private TutorialData m_currentTutorial;
	private int m_currentAnimtut;
	/// <summary>
	/// Assigned in Start; UI_HelpScreenTutorialSwitcher reaches m_blocker through it.
	/// </summary>
	public static TutorialUIHandler Instance;

	public enum tutType
	{
		backgrounds,
		addCharacters,
		charMove,
		charRotate,
		charScale,
		charEmote,
		animateCharacters,
		record
	}

	public void Start()
	{
		Instance = this;
		gameObject.SetActive(false);
		m_blocker.SetActive(false);
	}

	public void Initialise()
	{
		m_hand.Initialise(this);
	}

	public void ShowAnimTut()
	{
		m_currentTutorial = GetTutorialData(tutType.charMove);
		gameObject.SetActive(true);
		FireTutorial();
		m_currentAnimtut++;
	}

	public void TestHand()
	{
	}

	/// <summary>
	/// Linear search that returns the first entry whose m_type matches, so later entries with the
	/// same type are never used; with no match it logs an error and returns null.
	/// </summary>
	private TutorialData GetTutorialData(tutType type)
	{
		foreach (TutorialData tutorial in m_tutorials)
		{
			if (tutorial.m_type == type)
			{
				return tutorial;
			}
		}
		Debug.LogError("No tutorial found!");
		return null;
	}

	public void ShowTutorial(tutType type)
	{
		gameObject.SetActive(true);
		m_currentTutorial = GetTutorialData(type);
		ShowHelperText(m_currentTutorial);
		// Subscribes only when the global tutorial-done flag is off and this type's stored flag is
		// not 1, so a tutorial already recorded as seen shows just its helper text.
		if (!Startup.s_tutorialDone && !CheckTutorial(type))
		{
			UI_TutorialTrigger.e_ready += FireTutorial;
		}
	}

	public void ForceShowTutorial(tutType type)
	{
		m_currentTutorial = GetTutorialData(type);
		gameObject.SetActive(true);
		// Turns on only the requested type's background and turns off every other one; unlike
		// ShowTutorial, it subscribes to e_ready whatever the stored flags say.
		foreach (TutorialData tutorial in m_tutorials)
		{
			if (tutorial.m_type == type)
			{
				tutorial.m_background.SetActive(true);
				Debug.Log(tutorial.m_background);
				Debug.Log(tutorial.m_background.activeInHierarchy);
			}
			else
			{
				tutorial.m_background.SetActive(false);
			}
		}
		UI_TutorialTrigger.e_ready += FireTutorial;
		ShowHelperText(m_currentTutorial);
	}

	/// <summary>
	/// Runs from e_ready and unsubscribes itself, so later e_ready events do not fire it again; it
	/// also marks the tutorial as seen.
	/// </summary>
	private void FireTutorial()
	{
		m_blocker.SetActive(true);
		m_helperTextAnim.gameObject.SetActive(false);
		m_hand.SetAnim(m_currentTutorial.m_type);
		UI_TutorialTrigger.e_ready -= FireTutorial;
		SetTut(m_currentTutorial.m_type, true);
		Singleton<CameraShake>.Instance.SetGreyScale(false);
		if (m_currentTutorial.m_type == tutType.addCharacters)
		{
			m_currentAnimtut = 1;
		}
	}

	public void ShowHelperText(TutorialData tutorial)
	{
		gameObject.SetActive(true);
		Debug.LogSpam(tutorial.m_type.ToString());
		m_helperTextAnim.gameObject.SetActive(true);
		m_helperTextAnim.SetTrigger(tutorial.m_animation);
	}

	public void InitialiseTutorialFlags()
	{
		// Casting 0..n-1 to tutType works because the enum has no explicit values, so all eight
		// keys, from "backgrounds" to "record", are reset to 0.
		int length = System.Enum.GetNames(typeof(tutType)).Length;
		for (int i = 0; i < length; i++)
		{
			tutType type = (tutType)i;
			SetTut(type, false);
		}
	}

	private void SetTut(tutType type, bool on)
	{
		// Convert.ToInt32 gives 1 for true and 0 for false, which matches the test for 1 in
		// CheckTutorial.
		int value = System.Convert.ToInt32(on);
		PlayerPrefs.SetInt(type.ToString(), value);
	}

	public bool CheckTutorial(tutType type)
	{
		// GetInt returns 0 for a key that was never set, so such a tutorial reads as not seen.
		int storedFlag = PlayerPrefs.GetInt(type.ToString());
		if (storedFlag == 1)
		{
			return true;
		}
		return false;
	}
}
