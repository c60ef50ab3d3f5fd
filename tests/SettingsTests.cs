// Settings: sound, the language popup and its rules (saved choice, titles, fonts, right to left),
// terms and privacy, through the player's scene.
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Command that opens the settings panel from home.
    /// </summary>
    const string Open = "tap SettingsButton";

    static float Volume(GameScene scene)
    {
        // Reads the mixer's exposed "Volume" parameter; the bool result of GetFloat is ignored.
        scene.Manager.GetComponent<UI_Audio>().m_mixer.audioMixer.GetFloat("Volume", out float volume);
        return volume;
    }

    [Fact]
    public void SettingsSwitchSoundChooseALanguageAndLoadTermsAndPrivacy()
    {
        var scene = TestScene.Start();
        string seen = TestScene.Do("tap AcceptTermsButton", "wait 1", Open, "wait 1", "look");
        Assert.Contains("text CurrentLanguageText: ENGLISH", seen);
        // On the first launch sound starts off, stored as Audio 0.
        Assert.Contains("button SoundButton image SoundOff", seen);
        Assert.Contains("button SoundButton image SoundOn", TestScene.Do("tap SoundButton", "look"));
        // Sound on sets Audio to 1 and the mixer to 0; sound off sets Audio to 0 and the mixer to
        // −100.
        Assert.Equal((1, 0f), (PlayerPrefs.GetInt("Audio"), Volume(scene)));
        // The sound-on label turns red (224, 38, 38).
        Assert.Equal(new Color(224 / 255f, 38 / 255f, 38 / 255f, 1), scene.HomeSettingsPanel.m_soundOnText.color);
        Assert.Contains("button SoundButton image SoundOff", TestScene.Do("tap SoundButton", "look"));
        Assert.Equal((0, -100f), (PlayerPrefs.GetInt("Audio"), Volume(scene)));

        // Left open and shown again, the list holds each language once.
        TestScene.Do("tap LanguageButton", "wait 1", "tap SettingsBackButton", "wait 1", Open, "wait 1");
        string popup = TestScene.Do("tap LanguageButton", "wait 1", "look");
        // Reopening the language popup does not add a second copy of each entry, so ENGLISH
        // appears exactly once.
        Assert.Single(Regex.Matches(popup, "label ENGLISH"));
        Assert.Contains("image LanguageSelected label ENGLISH", popup);
        Assert.Contains("image LanguageNotSelected label FRANÇAIS", popup);
        int applied = 0;
        Action count = () => applied++;
        LocalisationManager.languageApplied += count;
        // Entry #n is m_buttons[n − 1], so #2 is FRANÇAIS. One tap applies the language exactly
        // once and closes the popup.
        seen = TestScene.Do("tap LanguageEntry(Clone)#2", "wait 1.5", "look");
        LocalisationManager.languageApplied -= count;
        Assert.Equal(1, applied);
        Assert.Contains("text CurrentLanguageText: FRANÇAIS", seen);
        Assert.Contains("text SettingsTitle: Paramètres", seen);
        Assert.DoesNotContain("[LanguagePopup]", seen);

        TestScene.Do("tap SettingsTermsButton", "wait 1");
        // The settings links open the same local pages, with their anchors, in the web view.
        Assert.EndsWith("/t&c.html#textBox_tou", scene.Webpage.webview.url);
        Assert.True(scene.Webpage.webview.shown);
        TestScene.Do("tap SettingsPrivacyButton", "wait 1");
        Assert.EndsWith("/privacy.html#textBox_priv", scene.Webpage.webview.url);
    }

    [Fact]
    public void ChoosingALanguageOnTheSecondVisitToTheGameSettingsLeavesThemOpen()
    {
        TestScene.Start();
        TestScene.Do(TestScene.EditScreen);
        // Choosing a language on the second visit to the game settings keeps that screen open.
        Assert.Contains("[GameSettingsScreen]", TestScene.Do("tap GameHelpButton", "wait 1", "tap SettingsBackButton", "wait 1",
            "tap GameHelpButton", "wait 1", "tap LanguageButton", "wait 1", "tap LanguageEntry(Clone)#2", "wait 2", "look"));
    }

    [Fact]
    public void TheSavedChoiceWinsOverTheSystemLanguageAtLaterLaunches()
    {
        TestScene.Start(() => Settings.SystemLanguage = SystemLanguage.German);
        // On the first launch the German system language selects German.
        Assert.Contains("text HomeTitle: Mach eine Geschichte", TestScene.Do("look"));
        // Entry #7, titles[6], is Turkish; the choice is saved.
        TestScene.Do("tap AcceptTermsButton", "wait 1", Open, "wait 1", "tap LanguageButton", "wait 1", "tap LanguageEntry(Clone)#7", "wait 1.5");

        TestScene.Relaunch();
        // After relaunch, the saved Turkish overrides the German system language.
        Assert.Equal(SystemLanguage.Turkish, Singleton<LocalisationManager>.Instance.m_currentLanguage);
        Assert.Contains("text HomeTitle: Bir hikâye yap", TestScene.Do("look"));
    }

    [Fact]
    public void EntriesAreTitledInTheirOwnLanguageAndFontAndArabicReadsRightToLeft()
    {
        var scene = TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", Open, "wait 1", "tap LanguageButton", "wait 1");
        var manager = Singleton<LocalisationManager>.Instance;
        var titles = scene.HomeSettingsPanel.m_languagePopup.m_buttons.ConvertAll(b => b.GetComponent<UI_LanguageEntry>().m_title);
        // Each entry is titled in its own language. Latin-script titles use the default font
        // (null), while Russian, Turkish/Polish and Arabic have their own fonts.
        Assert.Equal(("FRANÇAIS", (Font)null), (titles[1].text, titles[1].font));
        Assert.Equal(("РУССКИЙ", manager.m_russianFont), (titles[4].text, titles[4].font));
        Assert.Same(manager.m_turkishPolishFont, titles[5].font);
        Assert.Same(manager.m_turkishPolishFont, titles[6].font);
        // The Arabic title is expected with its letters in reverse order, drawn in the Arabic
        // font.
        Assert.Equal(("ةيبرعلا", manager.m_arabicFont), (titles[7].text, titles[7].font));

        TestScene.Do("tap LanguageEntry(Clone)#8", "wait 1.5");
        var preview = scene.HomeSettingsPanel.m_currentLanguageText;
        // Choosing Arabic gives the current-language text the same reversed title and font, and
        // the home title turns Arabic too.
        Assert.Equal(("ةيبرعلا", manager.m_arabicFont), (preview.text, preview.font));
        Assert.Contains("text HomeTitle: ةصق عنصا", TestScene.Do("tap SettingsBackButton", "wait 1.5", "look"));

        TestScene.Do(Open, "wait 1", "tap LanguageButton", "wait 1", "tap LanguageEntry(Clone)#1", "wait 1.5");
        // Going back to English (#1) resets the preview font to the default.
        Assert.Equal(("ENGLISH", (Font)null), (preview.text, preview.font));
    }
}
