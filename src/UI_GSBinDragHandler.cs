using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Bin target; as soon as the pointer enters it, the current scene asset is deleted, with no
/// release needed.
/// </summary>
public class UI_GSBinDragHandler : MonoBehaviour, IPointerEnterHandler {
	/// <summary>
	/// The colour from the start to look back to
	/// </summary>
	private Color m_standard;

	/// <summary>
	/// The colour to set to
	/// </summary>
	public Color m_delete;

	/// <summary>
	/// The parent background
	/// </summary>
	public Image m_bg;

	/// <summary>
	/// Animator of this object
	/// </summary>
	public Animator m_anim;

	/// <summary>
	/// The colour is captured on each enable, so m_bg should hold its normal colour at that moment
	/// or the captured "standard" colour will be wrong.
	/// </summary>
	void OnEnable () 
	{
		m_anim = GetComponent<Animator>();
		m_standard = m_bg.color;
	}

	/// <summary>
	/// On cursor hover
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Deletion happens before the bin shrinks back, so each pointer entry removes one asset.
		SceneObjectHandler.Instance.DeleteAsset();

		SetBin(false);
	}

	/// <summary>
	/// Enlarge and shrink object
	/// </summary>
	public void SetBin (bool big)
	{
		m_anim.SetBool("isBig", big);
	}
}
