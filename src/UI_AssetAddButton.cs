/*
 * Spawns a SceneAssetObject prefab into the scene from an entry in a scrollable list. A tap spawns
 * it directly; a drag creates a UI copy that follows the pointer and spawns the prefab where it is
 * released, if that point is above a height threshold. CheckValidity greys out and disables the
 * button when the scene's count for this asset type reaches its Config limit, and runs again on
 * every SpawnableAsset spawn or despawn event. The drag flow: OnPointerDown marks a drag,
 * OnPointerExit creates the copy, Update moves it, and DestroyDragable handles the drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_AssetAddButton : UI_ListedButton, IPointerDownHandler, IPointerExitHandler
{
	private Button m_button;

	public SceneAssetObject m_object;

	public ScrollRect m_scroll;

	public Image m_iconSlot;

	private GameObject m_draggable;

	private bool isDragging;

	/// <summary>
	/// Set by a tap spawn and cleared on mouse-up, so leaving the button later in the same press
	/// does not also start a drag.
	/// </summary>
	private bool hasSpawned;

	private Coroutine c_anim2;

	private Vector3 m_scale;

	public override void Initialise()
	{
		m_scale = transform.localScale;
		if (m_button == null)
		{
			m_button = GetComponent<Button>();
		}
		// Unsubscribed in OnDestroy, so these static events stop calling this button once it is
		// destroyed.
		SpawnableAsset.e_despawn += CheckValidity;
		SpawnableAsset.e_spawn += CheckValidity;
		m_iconSlot.sprite = m_object.m_icon;
		c_anim = StartCoroutine(ScaleIn());
		m_button.onClick.AddListener(delegate
		{
			SpawnPrefab();
		});
		CheckValidity();
	}

	public void CheckValidity()
	{
		if (m_button == null)
		{
			m_button = GetComponent<Button>();
		}
		// The four type checks are separate ifs; an asset of any other type leaves the button's
		// state as it is.
		if (m_object.m_type == SceneAssetObject.assetType.character)
		{
			// Low quality lowers the limits: characters by 2 (8 becomes 6), and props and effects
			// halved with integer division (5 becomes 2); full-screen effects keep their full
			// limit.
			int maxCharacters = Singleton<Config>.Instance.m_maxCharacters;
			if (StartupQuality.m_lowQuality)
			{
				maxCharacters -= 2;
			}
			if (Singleton<SceneObjectHandler>.Instance.m_characterCount >= maxCharacters)
			{
				m_button.interactable = false;
				m_iconSlot.color = Color.grey;
			}
			else
			{
				m_button.interactable = true;
				m_iconSlot.color = Color.white;
			}
		}
		if (m_object.m_type == SceneAssetObject.assetType.prop)
		{
			int maxProps = Singleton<Config>.Instance.m_maxProps;
			if (StartupQuality.m_lowQuality)
			{
				maxProps /= 2;
			}
			if (Singleton<SceneObjectHandler>.Instance.m_propCount >= maxProps)
			{
				m_button.interactable = false;
				m_iconSlot.color = Color.grey;
			}
			else
			{
				m_button.interactable = true;
				m_iconSlot.color = Color.white;
			}
		}
		if (m_object.m_type == SceneAssetObject.assetType.effect)
		{
			int maxEffects = Singleton<Config>.Instance.m_maxEffects;
			if (StartupQuality.m_lowQuality)
			{
				maxEffects /= 2;
			}
			if (Singleton<SceneObjectHandler>.Instance.m_effectCount >= maxEffects)
			{
				m_button.interactable = false;
				m_iconSlot.color = Color.grey;
			}
			else
			{
				m_button.interactable = true;
				m_iconSlot.color = Color.white;
			}
		}
		if (m_object.m_type == SceneAssetObject.assetType.fullscreenEffect)
		{
			if (Singleton<SceneObjectHandler>.Instance.m_fulleffectCount >= Singleton<Config>.Instance.m_maxFullScreenEffects)
			{
				m_button.interactable = false;
				m_iconSlot.color = Color.grey;
			}
			else
			{
				m_button.interactable = true;
				m_iconSlot.color = Color.white;
			}
		}
	}

	private void OnDestroy()
	{
		SpawnableAsset.e_despawn -= CheckValidity;
		SpawnableAsset.e_spawn -= CheckValidity;
	}

	public void SpawnPrefab(Vector3 startpos)
	{
		startpos.z = 10f;
		startpos.x += Random.Range(-Singleton<Config>.Instance.m_spawnOffset, Singleton<Config>.Instance.m_spawnOffset);
		startpos.z += Random.Range(-Singleton<Config>.Instance.m_spawnOffset, Singleton<Config>.Instance.m_spawnOffset);
		// After the random offsets the depth is fixed at 10, so only x keeps a random shift within
		// ±m_spawnOffset.
		startpos.z = 10f;
		GameObject spawned = ObjectUtils.SpawnAssetDefaultOffset(m_object.m_prefab);
		spawned.transform.position = startpos;
		SpawnableAsset asset = spawned.GetComponent<SpawnableAsset>();
		asset.Initialise(m_object.m_id, m_object, true);
		Singleton<SceneObjectHandler>.Instance.AddAsset(asset);
		int nameSuffix = Random.Range(200, 100);
		spawned.name += nameSuffix.ToString();
		Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.AnimFilterOut();
	}

	public void SpawnPrefab()
	{
		SpawnPrefab(Vector3.zero);
		hasSpawned = true;
	}

	public void Update()
	{
		// Every mouse-up resets the drag and tap state, wherever the pointer is.
		if (Input.GetMouseButtonUp(0))
		{
			isDragging = false;
			hasSpawned = false;
		}
		if (m_draggable != null)
		{
			m_draggable.transform.position = Singleton<Pointer>.Instance.m_mousePosition;
			if (Input.GetMouseButtonUp(0))
			{
				DestroyDragable();
			}
			// Dragging the copy back below the button's y plus m_maxYHeight ends the drag, and
			// DestroyDragable then spawns nothing because its height test fails.
			if (Input.mousePosition.y < transform.position.y + Singleton<Config>.Instance.m_maxYHeight)
			{
				DestroyDragable();
			}
		}
	}

	public void DestroyDragable()
	{
		if (m_draggable != null)
		{
			// Only a copy released above the threshold spawns the prefab, at the copy's position,
			// which Update has been setting from Pointer.m_mousePosition.
			if (Input.mousePosition.y > transform.position.y + Singleton<Config>.Instance.m_maxYHeight)
			{
				SpawnPrefab(m_draggable.transform.position);
			}
			Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.CheckNewSceneButtonValidity();
			Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.SetBinAnim(false);
			UnityEngine.Object.Destroy(m_draggable);
			m_draggable = null;
			GetComponent<ButtonEX>().Play();
		}
	}

	public void OnPointerDown(PointerEventData data)
	{
		if (m_button.interactable)
		{
			isDragging = true;
		}
	}

	public void OnPointerExit(PointerEventData data)
	{
		// Creates the copy only if the press began on an enabled button, the list is moving slower
		// than m_minDragThreshold (so a scroll is not taken for a drag) and no tap spawn happened
		// in this press.
		if (m_button.interactable && isDragging && m_scroll.velocity.magnitude < Singleton<Config>.Instance.m_minDragThreshold && !hasSpawned)
		{
			SpawnDraggable();
		}
	}

	private void SpawnDraggable()
	{
		GetComponent<ButtonEX>().Play();
		m_draggable = ObjectUtils.SpawnAndParentUI(gameObject, Singleton<UI_GameScreenHandler>.Instance.gameObject);
		// The copy cannot be clicked, is removed by AutoDestruct after a 15-second timeout and is
		// twice this button's size.
		m_draggable.GetComponent<Button>().interactable = false;
		AutoDestruct autoDestruct = m_draggable.AddComponent<AutoDestruct>();
		autoDestruct.timeout = 15f;
		m_draggable.name = "draggable";
		m_draggable.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().rect.size * 2f;
	}
}
