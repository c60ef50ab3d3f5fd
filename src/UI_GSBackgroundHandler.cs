using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Screen for choosing a scene background; one button is spawned per entry in the background
/// library, and accepting moves the game screen on to the objects phase.
/// </summary>
public class UI_GSBackgroundHandler : MonoBehaviour 
{
	/// <summary>
	/// The UI screen handler
	/// </summary>
	private UI_GameScreenHandler m_handler;

	[Header("UI Components")]

	/// <summary>
	/// Main UI object
	/// </summary>
	public GameObject m_view;

	/// <summary>
	/// Button to spawn into holder
	/// </summary>
	public GameObject m_button;

	/// <summary>
	/// Accept and close button
	/// </summary>
	public Button m_acceptAndClose;

	/// <summary>
	/// Holder for bg buttons
	/// </summary>
	public Transform m_holder;

	/// <summary>
	/// Background library
	/// </summary>
	public BackgroundLibrary m_library;

	/// <summary>
	/// List of spawned assets
	/// </summary>
	public List<GameObject> m_buttons;

	/// <summary>
	/// Spawn animation coroutine
	/// </summary>
	Coroutine c_anim;

	/// <summary>
	/// Whether to init buttons or not
	/// </summary>
	private bool hasInitialisedButtons = false;

	/// <summary>
	/// Initialise the menu
	/// </summary>
	public void Initialise(UI_GameScreenHandler handler)
	{
		// The handler reference is replaced on every call, but the accept listener is added only
		// once so repeated calls never stack duplicate HideAndShowEdit invocations.
		m_handler = handler;

		if (!hasInitialisedButtons)
		{
			m_acceptAndClose.onClick.AddListener
			(
				delegate
				{
					HideAndShowEdit();
				}
			);
			hasInitialisedButtons = true;
		}

		// Accept starts disabled on each initialise; nothing in this class enables it again.
		m_acceptAndClose.interactable = false;
	}

	/// <summary>
	/// Populate the menu
	/// </summary>
	public void Populate()
	{
		// The bottom bar is hidden while choosing a background, and ClearList runs before spawning
		// so stale buttons from an earlier visit are destroyed rather than duplicated.
		m_handler.m_bottomBarHandler.HideBar();
		m_view.SetActive(true);
		ClearList();

		List<AssetInfo> entireList = new List<AssetInfo>();

		// The wait time argument is not read by SpawnListAssets, so the buttons appear in one pass
		// with no stagger.
		SpawnListAssets(m_button, m_holder.gameObject, 10f);
	}

	/// <summary>
	/// Hide the menu
	/// </summary>
	public void Hide()
	{
		m_view.SetActive(false);
	}

	/// <summary>
	/// Show edit screen
	/// </summary>
	public void HideAndShowEdit()
	{
		Hide();
		// The phase is set before ShowEditScreen so the handler opens the edit screen in the
		// objects phase.
		m_handler.m_phase = UI_GameScreenHandler.currentPhase.objects;
		m_handler.ShowEditScreen();
	}

	/// <summary>
	/// Clear the list
	/// </summary>
	public void ClearList()
	{
		// A null list means nothing has been spawned yet; after clearing, the list is nulled, so
		// SpawnListAssets must create a new one before any Add.
		if (m_buttons != null)
		{
			if (m_buttons.Count > 0)
			{
				for (int i = 0; i < m_buttons.Count; i++)
				{
					GameObject button = m_buttons[i];
					Destroy(button);
				}
			}
			m_buttons.Clear();
			m_buttons = null;
		}
	}

	/// <summary>
	/// Spawn button
	/// </summary>
	public void SpawnButton (BackgroundObject background)
	{
		// Create button
		GameObject button = ObjectUtils.SpawnAndParentUI(m_button, m_holder.gameObject);

		// Get component
		UI_BackgroundUpdateButton updateButton = button.GetComponent<UI_BackgroundUpdateButton>();

		// Update data
		updateButton.m_background = background;

		// Initialise
		updateButton.Initialise();

		// Add to list of spawned assets
		m_buttons.Add(button);
	}

	/// <summary>
	/// Spawn the asset list into the holder
	/// </summary>
	public void SpawnListAssets (GameObject prefab, GameObject parent, float waittime)
	{
		// Spawn the buttons into the holder
		m_buttons = new List<GameObject>();
		// This wait object is never yielded, because this method runs synchronously.
		WaitForSeconds wait = new WaitForSeconds(0.01f);

		// Run the list through
		for (int i = 0; i < m_library.m_lib.Count; i++)
		{
			// Get saved asset
			BackgroundObject asset = m_library.m_lib[i];

			// Create button
			GameObject button = ObjectUtils.SpawnAndParentUI(prefab, parent);

			// Add to list of spawned assets
			m_buttons.Add(button);

			// Get component
			UI_BackgroundUpdateButton updateButton = button.GetComponent<UI_BackgroundUpdateButton>();

			// Update data
			updateButton.m_background = asset;

			// Initialise
			updateButton.Initialise();
		}
	}
}
