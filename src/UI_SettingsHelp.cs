/*
 * Runs a help screen that can be reached from the home or the game settings screen. OnEnable
 * records which screen came before so the back button returns there, and it wires the three topic
 * buttons. Each topic forces its tutorial through TutorialUIHandler and sets s_showingTuts, which
 * UI_HelpScreenTutorialSwitcher reads when a tutorial ends in order to call ComeBackToHelp.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SettingsHelp : MonoBehaviour
{
	public enum destination
	{
		home,
		game
	}

	public Button m_backgrounds;
	public Button m_assets;
	public Button m_recording;
	public Button m_backButton;
	public destination m_dest;
	private UI_SwitchableScreen m_screen;
	public UI_GameScreenHandler m_gameScreen;
	public GameObject m_homeSettings;
	public GameObject m_gameSettings;
	private bool buttonsSet;
	public static bool s_showingTuts
	{
		get;
		private set;
	}

	private void Start()
	{
		if (m_backButton != null)
		{
			m_backButton.onClick.AddListener(delegate
			{
				GoBack();
			});
		}
	}

	public void OnEnable()
	{
		m_screen = GetComponent<UI_SwitchableScreen>();
		// buttonsSet prevents duplicate listeners from being added each time the screen is enabled
		// again.
		if (!buttonsSet)
		{
			m_backgrounds.onClick.AddListener(delegate
			{
				GoToBackgrounds();
			});
			m_assets.onClick.AddListener(delegate
			{
				GoToAssets();
			});
			m_recording.onClick.AddListener(delegate
			{
				GoToRecording();
			});
			buttonsSet = true;
		}
		// If the previous screen is neither settings screen, m_dest keeps its last value, which is
		// the inspector value on the first open.
		if (Singleton<UI_ScreenHandler>.Instance.m_previousScreen == m_gameSettings)
		{
			Debug.Log("<color=red>GOING TO THE GAME!!</color>");
			m_dest = destination.game;
		}
		if (Singleton<UI_ScreenHandler>.Instance.m_previousScreen == m_homeSettings)
		{
			Debug.Log("GOING HOME!!");
			m_dest = destination.home;
		}
	}

	private void GoBack()
	{
		if (m_dest == destination.game)
		{
			m_screen.GoToScreen(m_gameSettings);
		}
		if (m_dest == destination.home)
		{
			m_screen.GoToScreen(m_homeSettings);
		}
	}

	private void GoToBackgrounds()
	{
		Singleton<UI_ScreenHandler>.Instance.m_tutorials.ForceShowTutorial(TutorialUIHandler.tutType.backgrounds);
		s_showingTuts = true;
	}

	private void GoToAssets()
	{
		Singleton<UI_ScreenHandler>.Instance.m_tutorials.ForceShowTutorial(TutorialUIHandler.tutType.addCharacters);
		s_showingTuts = true;
	}

	private void GoToRecording()
	{
		Singleton<UI_ScreenHandler>.Instance.m_tutorials.ForceShowTutorial(TutorialUIHandler.tutType.record);
		s_showingTuts = true;
	}

	public void ComeBackToHelp()
	{
		s_showingTuts = false;
	}

	private void GoToGameScreen()
	{
		Singleton<UI_GameScreenHandler>.Instance.HideAllUI();
	}
}
