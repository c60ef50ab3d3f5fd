// The settings screens (home and in-game): sound, the current language and the language popup,
// terms and privacy; the language assets, the fonts of the scripts the default font lacks, and
// localised titles.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Only the home screen's UI_Settings is kept; the in-game one is built by the same method but
    /// its result is dropped.
    /// </summary>
    public UI_Settings HomeSettingsPanel;

    // The popup's languages, each with its own name; the terms list (GameScene.Online) has one link for each.
    static readonly (SystemLanguage language, string own)[] s_languages = {
        (SystemLanguage.English, "english"), (SystemLanguage.French, "français"), (SystemLanguage.German, "deutsch"),
        (SystemLanguage.Spanish, "español"), (SystemLanguage.Russian, "русский"), (SystemLanguage.Polish, "polski"),
        (SystemLanguage.Turkish, "türkçe"), (SystemLanguage.Arabic, "العربية"), (SystemLanguage.Italian, "italiano"),
        (SystemLanguage.Dutch, "nederlands"), (SystemLanguage.Swedish, "svenska"), (SystemLanguage.Danish, "dansk") };

    void BuildSettings()
    {
        var localisation = Manager.GetComponent<LocalisationManager>();
        // The three script fonts are empty Font objects that carry only a name.
        localisation.m_russianFont = new Font { name = "CyrillicFont" };
        localisation.m_turkishPolishFont = new Font { name = "LatinExtendedFont" };
        localisation.m_arabicFont = new Font { name = "ArabicFont" };
        // Filled in s_languages order by the loop below.
        localisation.m_languages = new List<SystemLanguage>();

        // Each language asset: its English name first (UI_LanguagePopup reads the language from it), then its own.
        var languages = new List<LocalisedAsset>();
        foreach (var (language, own) in s_languages)
        {
            var asset = Asset<LocalisedAsset>("Language" + language);
            asset.m_defaultLanguage = language;
            // The English entry is the lower-cased enum name, for example "french", and it comes
            // first in every asset.
            asset.m_data.m_info.Add(new LocalisedInfo { m_language = SystemLanguage.English, m_text = language.ToString().ToLower() });
            // English's own name is the same as its English entry, so adding it again would only
            // duplicate that entry.
            if (language != SystemLanguage.English)
                asset.m_data.m_info.Add(new LocalisedInfo { m_language = language, m_text = own });
            languages.Add(asset);
            localisation.m_languages.Add(language);
        }

        var entry = Host.Prefab("LanguageEntry");
        entry.AddComponent<RectTransform>();
        var row = entry.AddComponent<UI_LanguageEntry>();
        // The chained assignment gives the row's Image and m_notSelected the same sprite, so a row
        // starts with its not-selected look.
        entry.AddComponent<Image>().sprite = row.m_notSelected = Blank("LanguageNotSelected");
        row.m_selected = Blank("LanguageSelected");
        row.m_button = entry.AddComponent<Button>();
        row.m_title = Txt("LanguageTitle", entry);

        // Localised pairs each text with s_languages by index, so these twelve texts must follow
        // that order. With fewer texts the last languages get no entry, and with more the index
        // runs past s_languages and throws.
        var title = Localised("SettingsTitle", "Settings", "Paramètres", "Einstellungen", "Ajustes", "Настройки", "Ustawienia",
            "Ayarlar", "الإعدادات", "Impostazioni", "Instellingen", "Inställningar", "Indstillinger");
        // Both screens share one entry prefab, one language list and one title asset; only the
        // back action differs.
        HomeSettingsPanel = BuildSettingsScreen(HomeSettings, entry, languages, title, () => HomeSettings.GoToScreen(Home.gameObject));
        BuildSettingsScreen(GameSettings, entry, languages, title, () => GameSettings.GoToScreen(GameScreen.gameObject));
        Txt("HomeTitle", Home.gameObject).gameObject.AddComponent<LocalisedText>().m_asset = Localised("HomeTitle",
            "Make a story", "Crée une histoire", "Mach eine Geschichte", "Crea una historia", "Создай историю", "Stwórz historię",
            "Bir hikâye yap", "اصنع قصة", "Crea una storia", "Maak een verhaal", "Gör en berättelse", "Lav en historie");
    }

    UI_Settings BuildSettingsScreen(UI_SwitchableScreen screen, GameObject entry, List<LocalisedAsset> languages, LocalisedAsset title, UnityEngine.Events.UnityAction back)
    {
        var go = screen.gameObject;
        var settings = go.AddComponent<UI_Settings>();
        Txt("SettingsTitle", go).gameObject.AddComponent<LocalisedText>().m_asset = title;
        // Btn wires ToggleAudio as the click, and the button's Image becomes m_audio.
        settings.m_audio = Btn("SoundButton", go, settings.ToggleAudio).image;
        settings.m_audioOn = Blank("SoundOn");
        settings.m_audioOff = Blank("SoundOff");
        settings.m_soundOnText = Txt("SoundOnText", go, "ON");
        settings.m_soundOffText = Txt("SoundOffText", go, "OFF");
        settings.m_currentLanguageText = Txt("CurrentLanguageText", go);
        // This LocalisedText gets no asset here.
        settings.m_currentLanguageText.gameObject.AddComponent<LocalisedText>();
        settings.m_languagesBtn = Btn("LanguageButton", go);
        // The delegate is bound to WebviewPanel as this line runs, so the panel must already
        // exist. Terms and privacy open the same panel.
        settings.m_terms = Btn("SettingsTermsButton", go, WebviewPanel.Open);
        settings.m_privacy = Btn("SettingsPrivacyButton", go, WebviewPanel.Open);
        Btn("SettingsBackButton", go, back);
        settings.m_languages = new List<SystemLanguage>(); // filled by the popup's SpawnAssets, in asset order

        // The popup is not top-level, so it sits under this settings screen and stays out of
        // m_Screens.
        var popup = settings.m_languagePopup = Screen<UI_LanguagePopup>("LanguagePopup", false, go);
        popup.m_prefab = entry;
        popup.m_holder = Obj("LanguageList", popup.gameObject).transform;
        // Both popups receive the same list instance.
        popup.m_languageObjects = languages;
        Btn("SettingsHelpButton", go, () => screen.GoToScreen(HelpScreen.gameObject));
        return settings;
    }

    /// <summary>A text asset in the popup's languages, in s_languages order.</summary>
    static LocalisedAsset Localised(string name, params string[] texts)
    {
        // Text i goes with s_languages[i], from English onwards.
        var asset = Asset<LocalisedAsset>(name);
        for (int i = 0; i < texts.Length; i++)
            asset.m_data.m_info.Add(new LocalisedInfo { m_language = s_languages[i].language, m_text = texts[i] });
        return asset;
    }
}
