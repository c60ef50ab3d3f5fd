using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of text in several languages. A language asset holds the name of its language
/// (m_defaultLanguage) in every language, its English name first.
/// </summary>
public class LocalisedAsset : ScriptableObject {
    public LocalisedData m_data = new LocalisedData();

    public SystemLanguage m_defaultLanguage
    {
        get { return m_data.m_defaultLanguage; }
        set { m_data.m_defaultLanguage = value; }
    }

    /// <summary>
    /// The text in the asset's own language, for example "FRANÇAIS" for French.
    /// </summary>
    public string getNativelanguageTitle()
    {
        return m_data.GetText(m_defaultLanguage) ?? m_data.GetFirst();
    }
}

[Serializable]
public class LocalisedData {
    public SystemLanguage m_defaultLanguage = SystemLanguage.English;
    public List<LocalisedInfo> m_info = new List<LocalisedInfo>();

    /// <summary>
    /// The text in the current language, else in the default language, else the first entry.
    /// </summary>
    public string getString()
    {
        LocalisationManager manager = Singleton<LocalisationManager>.Instance;
        SystemLanguage lang = manager != null ? manager.m_currentLanguage : m_defaultLanguage;
        return GetText(lang) ?? GetText(m_defaultLanguage) ?? GetFirst();
    }

    public string GetText(SystemLanguage lang)
    {
        LocalisedInfo info = m_info.Find(i => i.m_language == lang);
        return info != null ? info.m_text : null;
    }

    public string GetFirst()
    {
        return m_info.Count > 0 ? m_info[0].m_text : "";
    }
}

[Serializable]
public class LocalisedInfo {
    public SystemLanguage m_language;
    public string m_text;
}
