/*
 * Works as a background picker button: AddBackground applies its background, stores the background
 * id in the current recording sequence and enables the accept button. The static e_buttonPressed
 * event runs Deselect on every initialised button, including the one pressed, where isSelected
 * switches its animator to Selected while the others switch off.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BackgroundUpdateButton : UI_ListedButton
{
	public delegate void d_selectionButton();

	public BackgroundObject m_background;

	public Image m_image;

	public Image m_border;

	public Sprite m_normal;

	public Sprite m_selected;

	private bool isSelected;

	public static event d_selectionButton e_buttonPressed;

	public override void Initialise()
	{
		m_image.sprite = m_background.m_fullImage;
		m_border.sprite = m_normal;
		e_buttonPressed += Deselect;
	}

	private void OnDestroy()
	{
		e_buttonPressed -= Deselect;
	}

	public void AddBackground()
	{
		Singleton<BackgroundManager>.Instance.SetBackground(m_background.m_id, true);
		Singleton<RecordSequence>.Instance.currentSequence.backgroundId = m_background.m_id;
		isSelected = true;
		// Raised after isSelected is set, so this button's Deselect sees true. Deselect then
		// resets every border to normal, so the selected sprite has to be applied after this call.
		if (UI_BackgroundUpdateButton.e_buttonPressed != null)
		{
			UI_BackgroundUpdateButton.e_buttonPressed();
		}
		if (m_border.sprite != null)
		{
			m_border.sprite = m_selected;
		}
		Singleton<UI_GameScreenHandler>.Instance.m_bgHandler.m_acceptAndClose.interactable = true;
	}

	private void Deselect()
	{
		if (!isSelected)
		{
			if (GetComponent<Animator>().GetBool("Selected"))
			{
				GetComponent<Animator>().SetBool("Selected", false);
			}
		}
		else if (!GetComponent<Animator>().GetBool("Selected"))
		{
			GetComponent<Animator>().SetBool("Selected", true);
		}
		isSelected = false;
		if (m_border.sprite != null)
		{
			m_border.sprite = m_normal;
		}
	}

	private void animate()
	{
	}
}
