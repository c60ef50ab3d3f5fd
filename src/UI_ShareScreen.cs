/*
 * Share screen reached after naming a story. Its buttons are wired once, on first enable, and what
 * they do depends on the load type in UI_GameScreenHandler. Sharing switches to the confirm popup
 * and copies the story's video to the camera roll through Sharing, using the metadata UI_NameStory
 * assigns when opening this screen. Cancelling returns to My Stories or the home panel. The
 * instructions button shows its popup only after the age gate is passed, and opens the age gate
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_ShareScreen : UI_SwitchableScreen 
{
	public StoryMetadata m_currentStoryMetadata;
    public Button m_doShare;
	public Button m_cancelShare;
	public Button m_instructions;

	UI_SwitchableScreen m_screen;

	public UI_SwitchableScreen m_confirmPopup;
	public UI_SwitchableScreen m_instructionsPopup;

	public UI_SwitchableScreen m_ageGate;

	Coroutine c_anim;


	/// <summary>
	/// OnEnable runs on every activation, so this flag stops the listeners stacking up.
	/// </summary>
	bool buttonsAssigned = false;

	void OnEnable()
	{
		m_screen = GetComponent<UI_SwitchableScreen> ();
		CheckDestination ();
	}

    /// <summary>
    /// The popup opens before the copy, and the copy's result is only logged.
    /// </summary>
    public void DoShare()
    {
		m_confirmPopup.Open ();

		Debug.Log("DOSHARE metadata name = " + m_currentStoryMetadata.name);
        Debug.Log("DOSHARE metadata bgid = " + m_currentStoryMetadata.previewBackgroundId);
        Debug.Log("DOSHARE filepath = " + m_currentStoryMetadata.videoFilepath);

        Sharing share = new Sharing();
        if (share.CopyVideoToCameraRoll(m_currentStoryMetadata.videoFilepath))
        {
            Debug.Log("copy success");
        }
        else
        {
            Debug.Log("copy fail");
        }
    }

	void CheckDestination()
	{
		if (!buttonsAssigned) {
			m_doShare.onClick.AddListener(() => { 
				ShareButton ();
			});

			m_cancelShare.onClick.AddListener(() => { 
				CancelButton ();
			});

			m_instructions.onClick.AddListener (() => {
				
				CheckInstructions ();
			}
		);


			buttonsAssigned = true;
		}
	}

	void ShareButton()
	{
		// Only loadGame, newGame and viewMovie are handled; any other load type makes the button
		// do nothing.
		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.loadGame) {
			OpenMystories (true);
		}

		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.newGame) {
			OpenHomeScreen (true);
		}

		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.viewMovie) {
			OpenHomeScreen (true);
		}
	}

	void CancelButton()
	{
		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.loadGame) {
            m_screen.GoToScreen(Singleton<UI_GameScreenHandler>.Instance.m_myStoriesPanel);
		}

		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.newGame) {
            m_screen.GoToScreen(Singleton<UI_GameScreenHandler>.Instance.m_homePanel);
		}

		if (Singleton<UI_GameScreenHandler>.Instance.m_type == UI_GameScreenHandler.LoadType.viewMovie) {
            m_screen.GoToScreen(Singleton<UI_GameScreenHandler>.Instance.m_homePanel);
		}
	}

	/// <summary>
	/// With shares true it switches to the confirm popup, runs DoShare, then waits a second before
	/// ending; with false it does nothing.
	/// </summary>
	IEnumerator openScreen(GameObject screen, bool shares)
	{
		Debug.Log ("<color=green> aaargh!1a </color>");

		if (shares) {
			Debug.Log ("<color=green> aaargh!1n </color>");
			GoToScreen(m_confirmPopup.gameObject);
			DoShare ();
			yield return new WaitForSeconds (1f);
		}

	}

	void OpenHomeScreen(bool shares)
	{
		// Stops a coroutine still in its one-second wait so only one runs at a time.
		if (c_anim != null) {
			StopCoroutine (c_anim);
		}
		Debug.Log ("<color=green> aaargh!1 </color>");
		c_anim = StartCoroutine (openScreen (Singleton<UI_GameScreenHandler>.Instance.m_homePanel, shares));
	}

	void OpenMystories(bool shares)
	{
		if (c_anim != null) {
			StopCoroutine (c_anim);
		}
		Debug.Log ("<color=green> aaargh!2 </color>");
		c_anim = StartCoroutine (openScreen (Singleton<UI_GameScreenHandler>.Instance.m_myStoriesPanel, shares));
	}

	void CheckInstructions()
	{
		// This static flag decides whether the instructions show directly or the age gate opens
		// first.
		if (Startup.s_ageGatePassed) {
			m_instructionsPopup.gameObject.SetActive (true);
		} else {
			m_ageGate.Open ();
		}
	}
}
