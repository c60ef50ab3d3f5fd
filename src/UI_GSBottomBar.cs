using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RandomchaosLtd.SAUIM;

/// <summary>
/// Bottom bar of the scene editor, holding the filter, the bin, the complete button and the
/// scrolling list of assets that can be added.
/// </summary>
public class UI_GSBottomBar : UI_GSBar 
{
	/// <summary>
	/// Bin buttos
	/// </summary>
	public Button m_binButton;
	/// <summary>
	/// The filter button
	/// </summary>
	public Button m_filterButton;
	/// <summary>
	/// Button to trigger next screen
	/// </summary>
	public Button m_completeButton;
	/// <summary>
	/// Bar to fade in / fade out
	/// </summary>
	public CanvasGroup m_bar;

	/// <summary>
	/// Recording icon
	/// </summary>
	public GameObject m_recordingIcon;

	/// <summary>
	/// The filter panel animator
	/// </summary>
	public Animator m_filterPopup;

	/// <summary>
	/// The script scroll rect
	/// </summary>
	public ScrollRect m_bottomScroll;
	/// <summary>
	/// List of spawned buttons
	/// </summary>
	public List<GameObject> m_spawnedItems;
	/// <summary>
	/// Button prefab
	/// </summary>
	public GameObject m_buttonPrefab;
	/// <summary>
	/// Asset holder transform
	/// </summary>
	public Transform m_holder;
	/// <summary>
	/// Load type
	/// </summary>
	public UI_GameScreenHandler.LoadType m_loadType;

	/// <summary>
	/// UI components
	/// </summary>
	public Image m_effects, m_props, m_characters, m_backgrounds;
	/// <summary>
	/// Colours
	/// </summary>
	public Color m_highlight, m_nonHighlight, m_unselectedColor;
	/// <summary>
	/// Filter images
	/// </summary>
	public Sprite m_effectsSprite, m_propsSprite, m_charactersSprite, m_backgroundsSprite, m_effectsSpriteActive, m_propsSpriteActive, m_charactersSpriteActive, m_backgroundsSpriteActive;

	/// <summary>
	/// The viewport mask
	/// </summary>
	public SoftMaskScript m_viewport;

	/// <summary>
	/// The UI screen handler
	/// </summary>
	private UI_GameScreenHandler m_handler;
	/// <summary>
	/// Populating coroutine
	/// </summary>
	private Coroutine populateAnim;

	/// <summary>
	/// Filter visible or not
	/// </summary>
	private bool m_filterShown;

	/// <summary>
	/// Whether to init buttons or not
	/// </summary>
	private bool hasInitialisedButtons = false;

	//=================================================================================================================================

	void Start ()
	{
		ToggleRecording(false);

		// Start runs once per component, and the flag also guards against the listeners being
		// added more than once.
		if (!hasInitialisedButtons)
		{
			m_binButton.onClick.AddListener
			(
				delegate 
				{
					DeleteAsset();
				}
			);

			m_filterButton.onClick.AddListener
			(
				delegate 
				{
					ShowFilterMenu();
				}
			);

			m_completeButton.onClick.AddListener
			(
				delegate 
				{
					UpdateCompleteButton();
				}
			);

			hasInitialisedButtons = true;
		}
	}

	[ContextMenu("TELL ME")]
	public void DOTHING ()
	{
		Debug.Log(m_bottomScroll.GetComponent<RectTransform>().rect.yMax);
	}

	//=================================================================================================================================

	/// <summary>
	/// Initialise the HUD panel
	/// </summary>
	public void Initialise (UI_GameScreenHandler handler, UI_GameScreenHandler.LoadType type)
	{
		m_loadType = type;

		// Both load types currently set up identical controls: complete button and asset list
		// shown, filter and bin hidden, and the filter popup closed.
		if (type == UI_GameScreenHandler.LoadType.newGame)
		{
			SetNewGame();
		}
		if (type == UI_GameScreenHandler.LoadType.loadGame)
		{
			SetLoadGame();
		}
		
		// The bar is marked shown without playing "In", so a later ShowBar will not retrigger the
		// animation.
		m_isShown = true;

		m_handler = handler;

		// 22 matches no filter type, so every filter icon is drawn unselected.
		HighlightAsset(22);
	}

	/// <summary>
	/// Set load game buttons
	/// </summary>
	private void SetLoadGame ()
	{
		ToggleCompleteButton(true);
		ToggleAssetList(true);
		ToggleFilter(false);
		ToggleBin(false);
		AnimFilterOut();
	}
	/// <summary>
	/// Set new game buttons
	/// </summary>
	private void SetNewGame ()
	{
		ToggleCompleteButton(true);
		ToggleAssetList(true);
		ToggleFilter(false);
		ToggleBin(false);
		AnimFilterOut();
	}

	//=================================================================================================================================

	/// <summary>
	/// Actions for the complete button
	/// </summary>
	public void UpdateCompleteButton ()
	{
		// The screen handler moves on first, and the validity check runs after that step.
		m_handler.MoveToNext();
		CheckNewSceneButtonValidity();
	}

	/// <summary>
	/// Return to editing as a new scene
	/// </summary>
	public void EditButton ()
	{
		Debug.Log("Calling Edit button");
		m_handler.Initialise(UI_GameScreenHandler.LoadType.newGame);
	}

	/// <summary>
	/// Show modals to delete/back out of current scene
	/// </summary>
	public void DeleteScene ()
	{
		m_handler.CloseAndSwitch(m_handler.m_homePanel);
	}

	/// <summary>
	/// Show save modals
	/// </summary>
	public void ShareButton ()
	{
		m_handler.CloseAndSwitch(m_handler.m_namePanel);
	}

	//=================================================================================================================================

	/// <summary>
	/// Show filter menu
	/// </summary>
	public void ShowFilterMenu ()
	{
		if (m_filterShown)
		{
			AnimFilterOut();
		}
		else
		{
			AnimFilterIn();
		}
	}

	/// <summary>
	/// Animate the filter out of the scene
	/// </summary>
	public void AnimFilterOut ()
	{
		// Both AnimFilterOut and AnimFilterIn only act on a real state change, so calling either
		// twice does not re-trigger the animator. Note that "isOut" true means the popup is
		// visible.
		if (m_filterShown)
		{
			m_filterPopup.SetBool("isOut", false);
			m_filterShown = false;
		}
	}
	/// <summary>
	/// Animate the filter into scene
	/// </summary>
	public void AnimFilterIn ()
	{
		if (!m_filterShown)
		{
			m_filterPopup.SetBool("isOut", true);
			m_filterShown = true;
		}
	}

	/// <summary>
	/// Filter the list to the wanted type
	/// </summary>
	public void Filter (int type)
	{
		// Type codes: 0 prop, 1 character, 2 effects (normal plus fullscreen), 4 background
		// screen. Any other value leaves the list untouched, highlights nothing and logs an empty
		// filter.
		string filterType = string.Empty;

		if (type == 1)
		{
			// Add current assets to back of list
			List<SceneAssetObject> assets = GetAssetsOfType (SceneAssetObject.assetType.character);
			Populate(assets);
			filterType = SceneAssetObject.assetType.character.ToString();
		}
		if (type == 0)
		{
			// Add current assets to back of list
			List<SceneAssetObject> assets = GetAssetsOfType (SceneAssetObject.assetType.prop);
			Populate(assets);
			filterType = SceneAssetObject.assetType.prop.ToString();
		}
		if (type == 2)
		{
			List<SceneAssetObject> assets = GetAssetsOfType (SceneAssetObject.assetType.effect);
			List<SceneAssetObject> fullscreenAssets = GetAssetsOfType (SceneAssetObject.assetType.fullscreenEffect);
			// Fullscreen effects are appended after normal effects, so they appear at the end of
			// the effects list.
			foreach (SceneAssetObject asset in fullscreenAssets) { assets.Add(asset); }
			Populate(assets);
			filterType = SceneAssetObject.assetType.effect.ToString();
		}
		if (type == 4)
		{
			// The background filter opens the background screen instead of populating the list,
			// then resets the bar to its new-game controls.
			m_handler.ShowBackgroundScreen();
			SetNewGame();
			filterType = SceneAssetObject.assetType.other.ToString();
		}

		AnimFilterOut();

		HighlightAsset(type);

		Dictionary<string, object> dict = new Dictionary<string, object>();
		dict.Add("filter_selected", filterType);
		// Every call is tracked under "filter_objects", even for unrecognised types.
		Analytics.TrackAction("filter_objects", dict);
	}

	/// <summary>
	/// Make the MAIN filter button highlighted depending on the type of asset
	/// </summary>
	public void HighlightAsset (int type)
	{
		// Exactly one icon gets white and its active sprite; any unmatched type falls through to
		// the all-unselected state.
		bool selected = false;

		if (type == 1)
		{
			m_backgrounds.color = m_unselectedColor;
			m_effects.color = m_unselectedColor;
			m_props.color = m_unselectedColor;
			m_characters.color = Color.white;

			m_backgrounds.sprite = m_backgroundsSprite;
			m_effects.sprite = m_effectsSprite;
			m_props.sprite = m_propsSprite;
			m_characters.sprite = m_charactersSpriteActive;

			selected = true;
		}
		if (type == 0)
		{
			m_backgrounds.color = m_unselectedColor;
			m_effects.color = m_unselectedColor;
			m_props.color = Color.white;
			m_characters.color = m_unselectedColor;

			m_backgrounds.sprite = m_backgroundsSprite;
			m_effects.sprite = m_effectsSprite;
			m_props.sprite = m_propsSpriteActive;
			m_characters.sprite = m_charactersSprite;

			selected = true;
		}
		if (type == 2)
		{
			m_backgrounds.color = m_unselectedColor;
			m_effects.color = Color.white;
			m_props.color = m_unselectedColor;
			m_characters.color = m_unselectedColor;

			m_backgrounds.sprite = m_backgroundsSprite;
			m_effects.sprite = m_effectsSpriteActive;
			m_props.sprite = m_propsSprite;
			m_characters.sprite = m_charactersSprite;

			selected = true;
		}
		if (type == 4)
		{
			m_backgrounds.color = Color.white;
			m_effects.color = m_unselectedColor;
			m_props.color = m_unselectedColor;
			m_characters.color = m_unselectedColor;

			m_backgrounds.sprite = m_backgroundsSpriteActive;
			m_effects.sprite = m_effectsSprite;
			m_props.sprite = m_propsSprite;
			m_characters.sprite = m_charactersSprite;

			selected = true;
		}

		if (!selected)
		{ 
			m_backgrounds.color = m_unselectedColor;
			m_effects.color = m_unselectedColor;
			m_props.color = m_unselectedColor;
			m_characters.color = m_unselectedColor;

			m_backgrounds.sprite = m_backgroundsSprite;
			m_effects.sprite = m_effectsSprite;
			m_props.sprite = m_propsSprite;
			m_characters.sprite = m_charactersSprite;
		}
	}

	/// <summary>
	/// Get list of assets based on type
	/// </summary>
	public List<SceneAssetObject> GetAssetsOfType (SceneAssetObject.assetType type)
	{
		List<SceneAssetObject> list = new List<SceneAssetObject>();

		// Filters the SceneObjectHandler's current list, keeping the library order.
		foreach (SceneAssetObject asset in SceneObjectHandler.Instance.m_currentList.m_objects)
		{
			if (asset.m_type == type)
			{
				list.Add(asset);
			}
		}

		return list;
	}

	//=================================================================================================================================
	//========================================================FUNCTIONS================================================================

	/// <summary>
	/// Check if current scene is valid to enable / disable buttons
	/// </summary>
	public void CheckNewSceneButtonValidity ()
	{
		// The limit is halved on low quality, for example 10 becomes 5 using integer division. An
		// empty current sequence is never valid. The result is not applied to any button.
		bool valid = false;
		if (m_loadType == UI_GameScreenHandler.LoadType.loadGame)
		{
			int max = Singleton<Config>.Instance.m_maxSequences;

			if (StartupQuality.m_lowQuality)
			{
				max = max / 2;	
			}

			if (RecordSequence.Instance.currentStory.objects.Count >= max)
			{
				valid = false;
			}
			else
			{
				valid = true;
			}
			if (RecordSequence.Instance.currentSequence.objects.Count == 0)
			{
				valid = false;
			}
		}
	}

	//=================================================================================================================================
	//========================================================ASSET UI SPAWNING========================================================

	/// <summary>
	/// Delete the current asset on the left
	/// </summary>
	private void DeleteAsset ()
	{
		SceneObjectHandler.Instance.DeleteAsset();
	}
		
	/// <summary>
	/// Calls coroutine to spawn items in normally
	/// </summary>
	public void Populate (List<SceneAssetObject> list)
	{
		// Old buttons are destroyed and a previous spawn coroutine still scrolling is stopped
		// before a new list is started.
		ClearList();
		m_spawnedItems = new List<GameObject>();

		if (populateAnim != null) { StopCoroutine(populateAnim); }
		populateAnim = StartCoroutine(SpawnList(list));
	}

	/// <summary>
	/// Clear spawned list
	/// </summary>
	public void ClearList ()
	{
		if (m_spawnedItems != null)
		{
			if (m_spawnedItems.Count > 0)
			{
				foreach (GameObject item in m_spawnedItems)
				{
					Destroy(item);
				}
			}
			m_spawnedItems.Clear();
			m_spawnedItems = null;
		}
	}

	IEnumerator SpawnList (List<SceneAssetObject> list)
	{
		int assets = 0;
			// All buttons are spawned within a single frame; only the scroll animation that
			// follows spreads across frames.
			foreach (SceneAssetObject asset in list)
			{
				GameObject clone = ObjectUtils.SpawnAndParentUI(m_buttonPrefab, m_holder.gameObject);

				m_spawnedItems.Add(clone);

				UI_AssetAddButton cloneScript = clone.GetComponent<UI_AssetAddButton>();

				UpdateAssetMask(cloneScript.m_iconSlot.gameObject);

				cloneScript.m_scroll = m_bottomScroll;
				cloneScript.m_object = asset;
				cloneScript.Initialise();

				assets++;
			}

		// With all of those assets, animate the scrilling to match
		float start = 0.3f; float end = 0.0f;
		// Right-to-left Arabic layout scrolls from the opposite end, 0.7 to 1.0 instead of 0.3 to
		// 0.0.
		if (LocalisationManager.Instance.m_currentLanguage == SystemLanguage.Arabic)
		{
			start = 0.7f; end = 1.0f;
		}

		m_bottomScroll.horizontalNormalizedPosition = start;
		float scrollTime = Singleton<Config>.Instance.m_autoScrollTime;
		float t = 0;

		// t counts frames, not seconds, so m_autoScrollTime is a frame count; for example, 30
		// gives 30 frames of Hermite easing. A value of zero or less skips straight to end.
		while (t < scrollTime)
		{
			m_bottomScroll.horizontalNormalizedPosition = Mathfx.Hermite(start, end, t / scrollTime);
			yield return new WaitForEndOfFrame(); 
			t++;
		}

		// The final position is snapped to end because the loop stops one step short of
		// t/scrollTime reaching 1.
		m_bottomScroll.horizontalNormalizedPosition = end;

		StopCoroutine (populateAnim);
	}

	/// <summary>
	/// Update asset masking properties
	/// </summary>
	private void UpdateAssetMask (GameObject asset)
	{
		
	}


	//=================================================================================================================================

	/// <summary>
	/// Activate the asset list
	/// </summary>
	public void ToggleAssetList (bool toggle)
	{
		m_holder.gameObject.SetActive(toggle);
	}
	/// <summary>
	/// Activate the complete button
	/// </summary>
	public void ToggleCompleteButton (bool toggle)
	{
		m_completeButton.gameObject.SetActive(toggle);
	}
	/// <summary>
	/// Activate the bin buttons
	/// </summary>
	public void ToggleBin (bool toggle)
	{
		m_binButton.gameObject.SetActive(toggle);
	}
	/// <summary>
	/// Animate the bin wiggling
	/// </summary>
	public void SetBinAnim (bool toggle)
	{
		m_binButton.GetComponent<UI_GSBinDragHandler>().SetBin(toggle);
	}
	/// <summary>
	/// Activate the filter button
	/// </summary>
	public void ToggleFilter (bool toggle)
	{
		m_filterButton.gameObject.SetActive(toggle);
	}
	/// <summary>
	/// Toggle the bar on or off
	/// </summary>
	public void ToggleBar (bool toggle)
	{
		if (toggle)
		{
			m_bar.alpha = 1;
		}
		else
		{
			m_bar.alpha = 0;
		}
	}

	public void ToggleRecording (bool toggle)
	{
		m_recordingIcon.SetActive(toggle);
	}

	//=================================================================================================================================

	void Update ()
	{
		// The complete button is enabled only while in the objects phase and at least one asset is
		// placed. A null spawned list leaves it unchanged.
		if (UI_GameScreenHandler.Instance.m_phase == UI_GameScreenHandler.currentPhase.objects)
		{
			if (SceneObjectHandler.Instance.m_spawnedAssets != null)
			{
				if (SceneObjectHandler.Instance.m_spawnedAssets.Count == 0)
				{
					m_completeButton.interactable = false;
				}
				else
				{
					m_completeButton.interactable = true;
				}
			}
		}
	}
}
