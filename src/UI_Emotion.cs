/*
 * Swaps a character's head and outline sprites between the emotes in its SpawnableAsset data, and
 * spawns a picker with one button per emote, each given its list position as id. SpawnUI builds
 * the picker under the left holder. Update moves it to the left holder when the character is right
 * of x = 0 and to the right holder otherwise, only when that holder is empty, and keeps the emote
 * holder unrotated. The picker is destroyed when the pointer's end-holding event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Emotion : MonoBehaviour
{
	//spawns emote UI element
	public GameObject m_emoteUI;
	public GameObject m_emoteUIButton;
	public Transform m_leftHolder;
	public Transform m_rightHolder;
	public Transform m_emoteHolder;
	GameObject m_spawnedUI;
	public SpawnableAsset m_asset;
	public SpriteRenderer m_headObject;
	public SpriteRenderer m_headOutline;
	public int m_currentEmote = 0;
	public int TESTME = 0;

	/// <summary>
	/// Removing before adding keeps one ClearUI handler across disable and enable cycles; it is
	/// removed on destroy.
	/// </summary>
	void OnEnable(){
		m_asset = GetComponent<SpawnableAsset>();
		Pointer.e_endholding -= ClearUI;
		Pointer.e_endholding += ClearUI;
	}

	void OnDestroy(){
		Pointer.e_endholding -= ClearUI;
	}

	//move UI if character crosses screenmid
	void Update(){
		if (m_spawnedUI != null){
			if (transform.position.x > 0){
				if (m_leftHolder.childCount == 0){
					m_spawnedUI.transform.SetParent(m_leftHolder);
					m_spawnedUI.transform.localPosition = Vector3.zero;
				}
			} else {
				if (m_rightHolder.childCount == 0){
					m_spawnedUI.transform.SetParent(m_rightHolder);
					m_spawnedUI.transform.localPosition = Vector3.zero;
				}
			}
		}

		//forces emotes to face the screen rather than the head
		m_emoteHolder.rotation = Quaternion.identity;
	}

	public void SetDefault(){
		SetEmote(TESTME);
	}

	public void SetEmote(int id){
		if (m_asset.m_data.m_emotes.Count == 0){
			Debug.Log(m_asset.name + " has no emotes!!!");
			return;
		}

		// Ids past the end of the list are ignored. Emote and outline lists are indexed together,
		// so the outline list must be at least as long as the emote list.
		if (m_asset.m_data.m_emotes.Count > id){
			m_headObject.sprite = m_asset.m_data.m_emotes[id];
			m_headOutline.sprite = m_asset.m_data.m_emoteOutlines[id];
		}
	}

	public void ClearUI(){
		Destroy(m_spawnedUI);
		m_spawnedUI = null;
	}

	[ContextMenu("Go")]
	public void SpawnUI(){
		// A picker is built only when there are two or more emotes.
		if (m_asset.m_data.m_emotes.Count <= 1){
			Debug.Log(m_asset.name + " has either new or too few emotes!");
			return;
		} else {
			m_spawnedUI = ObjectUtils.SpawnAndParent(m_emoteUI, m_leftHolder.gameObject);
			int j = 0;
			foreach (Sprite emote in m_asset.m_data.m_emotes){
				GameObject buttonObject = ObjectUtils.SpawnAndParentUI(m_emoteUIButton, m_spawnedUI);
				UI_EmoteButton btn = buttonObject.GetComponent<UI_EmoteButton>();
				btn.m_UI = this;
				btn.m_icon.sprite = emote;
				btn.m_id = j;
				j++;
			}
		}
	}
}
