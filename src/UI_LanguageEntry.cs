/*
 * One button in the language list. Initialise stores the popup, the settings screen and the
 * language index, and shows the title in a font suited to its script. It also subscribes the entry
 * to a static event that every entry shares. Pressing any entry applies its language, raises that
 * event to deselect every entry, selects itself and then closes the popup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_LanguageEntry : MonoBehaviour {

    public Text m_title;

    UI_Settings m_settings;
    UI_SwitchableScreen m_popup;
    int m_lang;
    public Button m_button;
    public Sprite m_selected;
    public Sprite m_notSelected;
    UI_LanguagePopup m_languagePopup;

    public static event d_UILangEntry e_btnpressed;
    // Unique event to catch all entries so we can deselect


    public void Initialise (UI_Settings settings,UI_LanguagePopup popup, string title, int lang, LocalisedAsset asset)
    {
        m_languagePopup = popup;
        m_settings = settings;
        m_popup = settings.m_languagePopup;
        // This index is later passed to UI_Settings.SetLanguage, which looks it up in its
        // m_languages list.
        m_lang = lang;
        m_title.text = title.ToUpper();
        m_button.onClick.AddListener(() => SetLanguage());
        e_btnpressed += Deslect;

        SystemLanguage defaultLang = asset.m_defaultLanguage;
        if (defaultLang == SystemLanguage.Russian || defaultLang == SystemLanguage.Bulgarian)
        {
            m_title.font = Singleton<LocalisationManager>.Instance.m_russianFont;
        }
        if (defaultLang == SystemLanguage.Polish || defaultLang == SystemLanguage.Turkish)
        {
            m_title.font = Singleton<LocalisationManager>.Instance.m_turkishPolishFont;
        }
        if (defaultLang == SystemLanguage.Arabic)
        {
            m_title.font = Singleton<LocalisationManager>.Instance.m_arabicFont;
            // Right-to-left conversion uses the original title, so Arabic titles are not
            // upper-cased.
            string newText = RTLService.RTL.Convert(title, RTLService.RTL.NumberFormat.KEEP, false);
            m_title.text = newText;
        }
    }
    void OnDestroy()
    {
        e_btnpressed -= Deslect;
    }

    public void SetLanguage()
    {
        m_settings.SetLanguage(m_lang);
        // Raising the event before Select matters: it deselects every entry including this one,
        // and Select then marks only this one.
        if(e_btnpressed != null)
        {
            e_btnpressed();
        }
        Select();
        // Clear destroys all entry objects, this one included.
        m_languagePopup.Clear();
        m_popup.Close();
        
    }
    public void Select()
    {
        // Get the sprite to update to selected
        m_button.image.sprite = m_selected;
        m_title.color = new Color(0.0f, 0.404f, 0.216f, 1.0f);

    }

    public void Deslect()
    {
        // Get the sprite to update to not selected
        m_button.image.sprite = m_notSelected;
        if(m_title != null)
        {
            m_title.color = new Color(0.0f, 0.318f, 0.537f, 1.0f);
        }
    }

    public delegate void d_UILangEntry();
}
