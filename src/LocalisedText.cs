using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the current language's text and font on the Text beside it. Without an asset the Text
/// keeps its own words and only the font and reading order change.
/// </summary>
public class LocalisedText : MonoBehaviour {
    public LocalisedAsset m_asset;

    Text m_text;
    Font m_originalFont;
    // The words before right-to-left reordering, and what was shown, so a second pass does not
    // reverse them back.
    string m_source;
    string m_shown;

    /// <summary>
    /// Texts on hidden screens are not found by CollectFields, so they catch up when shown.
    /// </summary>
    void OnEnable()
    {
        Localise();
    }

    public void Localise()
    {
        if (m_text == null)
        {
            m_text = GetComponent<Text>();
            m_originalFont = m_text.font;
        }
        LocalisationManager manager = Singleton<LocalisationManager>.Instance;
        SystemLanguage lang = manager.m_currentLanguage;

        if (m_asset != null)
        {
            m_source = m_asset.m_data.getString();
        }
        else if (m_text.text != m_shown)
        {
            m_source = m_text.text;
        }

        Font font = m_originalFont;
        if (lang == SystemLanguage.Russian || lang == SystemLanguage.Bulgarian)
        {
            font = manager.m_russianFont;
        }
        else if (lang == SystemLanguage.Polish || lang == SystemLanguage.Turkish)
        {
            font = manager.m_turkishPolishFont;
        }
        else if (lang == SystemLanguage.Arabic)
        {
            font = manager.m_arabicFont;
        }
        m_text.font = font != null ? font : m_originalFont;

        m_shown = lang == SystemLanguage.Arabic ? RTLService.RTL.Convert(m_source, RTLService.RTL.NumberFormat.KEEP, false) : m_source;
        m_text.text = m_shown;
    }
}
