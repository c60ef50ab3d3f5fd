using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the current language (the saved choice, else the phone's when it is one of the game's
/// m_languages, else English) and the fonts for scripts the default font lacks, and applies them to
/// every LocalisedText.
/// </summary>
public class LocalisationManager : Singleton<LocalisationManager> {
    public SystemLanguage m_currentLanguage;
    public List<SystemLanguage> m_languages;
    public Font m_russianFont;
    public Font m_turkishPolishFont;
    public Font m_arabicFont;

    public static event Action languageApplied;

    void Awake()
    {
        m_currentLanguage = SavedLanguage();
    }

    public void Initialise()
    {
        Debug.LogSpam("Language: " + m_currentLanguage);
        CollectFields();
    }

    SystemLanguage SavedLanguage()
    {
        SystemLanguage lang;
        if (Enum.TryParse(PlayerPrefs.GetString(Startup.languageSet), out lang))
        {
            return lang;
        }
        return m_languages.Contains(Application.systemLanguage) ? Application.systemLanguage : SystemLanguage.English;
    }

    public void SetLanguage(SystemLanguage lang)
    {
        m_currentLanguage = lang;
        PlayerPrefs.SetString(Startup.languageSet, lang.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Localises the texts of active objects; those on hidden screens localise when enabled.
    /// </summary>
    public void CollectFields()
    {
        LocalisedText[] texts = FindObjectsOfType<LocalisedText>();
        Debug.LogSpam("Localising " + texts.Length + " texts");
        foreach (LocalisedText text in texts)
        {
            text.Localise();
        }
        if (languageApplied != null)
        {
            languageApplied();
        }
    }
}
