/*
 * Builds the language selection list. Initialise opens the popup, remembers the settings screen
 * and spawns one UI_LanguageEntry per LocalisedAsset, marking the entry for the current language
 * as selected. Once initialised, each languageApplied event from the localisation manager rebuilds
 * the list. Each asset's first text is turned into a SystemLanguage. That value is appended to the
 * settings' m_languages list, and GetLanguageTitle uses it to find the current language's own
 * name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UI_LanguagePopup : UI_SwitchableScreen {

    public GameObject m_prefab;
    public Transform m_holder;
    public List<GameObject> m_buttons;
    public LocalisedAsset m_english;
    public List<LocalisedAsset> m_languageObjects;
    UI_Settings m_settings;
    bool initialised;

    // Use this for initialization
    void Start () {
       // Subscribes only if Initialise has not already run before Start.
       if (!initialised)
       {
            LocalisationManager.languageApplied += SpawnAssets;
        }
	}
    void OnDestroy()
    {        
        LocalisationManager.languageApplied -= SpawnAssets;
    }
    public void Initialise(UI_Settings settings)
    {
        // Kept when it exists, so that SpawnAssets' Clear removes the entries of an earlier opening.
        if (m_buttons == null) m_buttons = new List<GameObject>();
        initialised = true;
        Open();
        m_settings = settings;
        SpawnAssets();
    }

    public void Clear()
    {
        if(m_buttons != null)
        {
            for (int i = 0; i < m_buttons.Count; i++)
            {
                Destroy(m_buttons[i]);
            }
            m_buttons.Clear();
        }
        
    }

    public string GetLanguageTitle()
    {
        // Returned, with an error logged, when no asset matches the current language.
        string notFoundLanguage = "nope";
        foreach(LocalisedAsset asset in m_languageObjects)
        {
            LocalisedInfo currentInfo = null;
            foreach (LocalisedInfo info in asset.m_data.m_info)
            {

                // If several infos match, the last one wins.
                if (info.m_language == Singleton<LocalisationManager>.Instance.m_currentLanguage)
                {
                    currentInfo = info;
                }
            }

            // Find the LocalisedInfo with the same enum language
            // Get string from language id
            string toLowerLanguage = asset.m_data.m_info[0].m_text;
            toLowerLanguage = toLowerLanguage.ToLower();
            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
            string text = myTI.ToTitleCase(toLowerLanguage);
            // Example: a first text of "ENGLISH" becomes "english", then "English", which parses
            // to SystemLanguage.English; a text that names no enum member makes Enum.Parse throw.
            SystemLanguage foundLang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), text);
            if (foundLang == Singleton<LocalisationManager>.Instance.m_currentLanguage)
            {
                // The result is the current language's name written in that language, taken from
                // the asset that describes it.
                return currentInfo.m_text;
            }

        }

        Debug.LogError("No text found!");
        return notFoundLanguage;

    }



    public void SpawnAssets()
    {
        Debug.LogCheck("Spawning Assets!");
        if ((initialised == false))
        {
            return;
        }
        Clear();
        if (m_buttons == null)
        {
            m_buttons = new List<GameObject>();
        }
        int i = 0;
        foreach (LocalisedAsset asset in m_languageObjects)
        {
            string toLowerLanguage = asset.m_data.m_info[0].m_text;
            toLowerLanguage = toLowerLanguage.ToLower();
            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
            string text = myTI.ToTitleCase(toLowerLanguage);
            SystemLanguage foundLang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), text);
            // The index i is the asset's position, which the entry hands to
            // UI_Settings.SetLanguage to index m_languages; the two line up when m_languages
            // starts empty, because languages are appended in the same asset order.
            AddLanguage(asset,i);
            if((m_settings.m_languages.Contains(foundLang) == false))
            {
                m_settings.m_languages.Add(foundLang);
            }
            i++;
        }
    }
    public void AddLanguage(LocalisedAsset lang, int id)
    {
        GameObject button = ObjectUtils.SpawnAndParentUI(m_prefab, m_holder.gameObject);
        m_buttons.Add(button);
        button.GetComponent<UI_LanguageEntry>().Initialise(m_settings,this, lang.getNativelanguageTitle(), id, lang);
        // So we can see which language is selected
        string forcomparison = lang.m_data.m_info[0].m_text;
        string currentlang = Singleton<LocalisationManager>.Instance.m_currentLanguage.ToString().ToLower();
        // Compares the lower-cased enum name with the asset's first text, lower-cased too.
        if (forcomparison.ToLower() == currentlang)
        {
            button.GetComponent<UI_LanguageEntry>().Select();
        }

    }

}
