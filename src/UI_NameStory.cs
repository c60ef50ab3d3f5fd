/*
 * Lets the player name the current recorded story, checks the typed text against a per-language
 * word blacklist, a length limit from Config and rules on spaces, and switches the confirm button
 * between tick and cross. Initialise loads the saved name from RecordSequence and wires the
 * confirm button. A click first saves the name and marks the story completed, then moves on. On
 * iOS the player goes back to the home panel; on other platforms the share panel opens and
 * receives the current metadata.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class UI_NameStory : MonoBehaviour 
{
	public Button m_confirmButton;
	public InputField m_inputField;
	public UnityEngine.UI.Text m_badLanguageText;
	public int m_count;
	public List<BlacklistObject> m_lists;
	public Image m_buttonImage;
	public Sprite m_tick;
	public Sprite m_cross;

	private bool isInitialised = false;
	public UI_ShareScreen m_sharePanel;
    
    public void Initialise()
    {
		m_inputField.text = Singleton<RecordSequence>.Instance.currentStoryMetadata.name;

		// Only an empty name disables the button and shows the cross here; a non-empty stored name
		// leaves the button as it was.
		if(m_inputField.text == string.Empty) {
			SetTick(true, string.Empty);
        }
                      

		// Initialise can run again, but the listeners are added only once, so one click never
		// saves or navigates twice.
		if (!isInitialised)
		{
			UI_SwitchableScreen myScreen = GetComponent<UI_SwitchableScreen>();

			m_confirmButton.onClick.AddListener(() => 
				{
					SetStoryName();
				});

			m_confirmButton.onClick.AddListener(() => 
				{
					GoToShareScreen();
				});

			isInitialised = true;
		}
    }

	void GoToShareScreen()
	{
        UI_SwitchableScreen myScreen = GetComponent<UI_SwitchableScreen>();


		string operatingSystem = SystemInfo.operatingSystem;
		var platform = AndroidPlatformCheck.GetPlatform(operatingSystem);

		if (platform == AndroidPlatformCheck.Platform.IOS) {
			myScreen.GoToScreen(Singleton<UI_GameScreenHandler>.Instance.m_homePanel);
		} else {
			myScreen.GoToScreen(m_sharePanel.gameObject);
			// UI_ShareScreen.DoShare later reads this field for the video path.
			m_sharePanel.m_currentStoryMetadata = Singleton<RecordSequence>.Instance.currentStoryMetadata;
		}

	}
		
	/// <summary>
	/// Uses the blacklist for the device language first, then falls back to English, and returns
	/// null if neither is in m_lists.
	/// </summary>
	BlacklistObject GetCurrent()
	{
		for (int i = 0; i < m_lists.Count; i++)
		{
			BlacklistObject list = m_lists[i];

			if (list.m_lang == Application.systemLanguage) {
				return list;
			}

		}

		for (int i = 0; i < m_lists.Count; i++)
		{
			BlacklistObject list = m_lists[i];

			if (list.m_lang == SystemLanguage.English) {
				return list;
			}

		}

		Debug.Log("Woah! no languages set!");
		return null;
	}

	public void CheckInput(string input)
	{	
		BlacklistObject cur = GetCurrent();
		bool bad = CheckAgainstList(input, cur);

		if (input.Length > Singleton<Config>.Instance.m_maxNameLength) {
			bad = true;
		}
	

		// Rejects an empty name, a single space, or any run of two spaces: "a  b" fails while "a
		// b" passes.
		if (input == string.Empty || input.Contains("  ") || input == " ") {
			bad = true;
		}

		SetTick (bad, input);
	}

	public void ClearPlaceholder()
	{
		m_inputField.placeholder.GetComponent<Text>().text = string.Empty;
		m_inputField.text = string.Empty;
		CheckInput(m_inputField.text);
	}

	bool CheckAgainstList(string input, BlacklistObject blacklist)
	{
		for (int i = 0; i < blacklist.m_list.Count; i++)
		{
			string word = blacklist.m_list[i];

			// The match ignores case and looks for substrings, so a listed word hidden inside a
			// longer name also rejects it.
			if (input.ToLower().Contains(word.ToLower())) {
				return true;
			}
		}

		return false;

	}


	void SetTick(bool bad, string input)
	{
		if (!bad)
		{
			m_confirmButton.interactable = true;
			m_confirmButton.GetComponent<Image>().enabled = true;
			m_buttonImage.sprite = m_tick;

			m_badLanguageText.enabled = false;
		} 
		else 
		{
			m_confirmButton.interactable = false;
			m_confirmButton.GetComponent<Image>().enabled = false;
			m_buttonImage.sprite = m_cross;

			// An empty field still shows the cross, but the warning text stays hidden because
			// nothing offensive was typed.
			if (input == string.Empty) {
				m_badLanguageText.enabled = false;
			} else {
				m_badLanguageText.enabled = true;
			}
		}
	}
		
	/// <summary>
	/// Runs from the first confirm listener, before GoToShareScreen. It clears currentStory once
	/// the name is saved.
	/// </summary>
	public void SetStoryName()
	{
		Singleton<RecordSequence>.Instance.currentStoryMetadata.completed = true;
		Singleton<RecordSequence>.Instance.SaveStoryName(m_inputField.text);
		Singleton<RecordSequence>.Instance.currentStory = null;
	}

    public void CheckInputAgainstFullList(string input)
    {
    }
}
