// The first launch and later launches (Startup).
using System.IO;
using com.milazo.android.ppg;
using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void FirstLaunchSetsUpThenLaterLaunchTurnsSoundOnAndDropsIncompleteStories()
    {
        var scene = TestScene.Start(() => Settings.SystemLanguage = SystemLanguage.French);
        string folder = Application.persistentDataPath;

        // The first launch shows the terms popup and copies French bundled pages.
        Assert.Contains("[TermsPopup]", TestScene.Do("look"));
        Assert.Contains("lang=\"fr\"", File.ReadAllText(Path.Combine(folder, "t&c.html")));
        Assert.Contains("lang=\"fr\"", File.ReadAllText(Path.Combine(folder, "privacy.html")));
        Assert.Equal(SystemLanguage.French, scene.Manager.GetComponent<LocalisationManager>().m_currentLanguage);
        Assert.Equal(0, PlayerPrefs.GetInt("Audio"));
        // A default of −1 shows that charMove was actually written as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("charMove", -1));
        Assert.True(Startup.s_firstUse);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        // On a normal phone the first launch sets quality level 1 and plays the intro video.
        Assert.Contains("Intro_video_1.mp4", Handheld.playedMovies);
        Assert.False(PluginActivity.Recording);
        Assert.False(File.Exists(PluginActivity.LastRecording));

        var data = new StoryDataManager();
        // With a null path, SaveStoryForFilepath returns the new file path; only the first story
        // is marked complete.
        string done = data.SaveStoryForFilepath(new Story(), new StoryMetadata { completed = true }, null);
        string half = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        scene = TestScene.Relaunch();

        Assert.DoesNotContain("[TermsPopup]", TestScene.Do("look"));
        // On a later launch the terms popup is skipped and sound is switched on with music
        // playing.
        Assert.Equal(1, PlayerPrefs.GetInt("Audio"));
        Assert.True(scene.Manager.GetComponent<UI_Audio>().m_music.isPlaying);
        Assert.True(File.Exists(done));
        // Incomplete stories are deleted at launch, and complete ones are kept.
        Assert.False(File.Exists(half));
    }

    [Fact]
    public void OldLowMemoryPhoneSkipsIntroCopiesAudioOnceAndAnUnofferedLanguageStartsAsEnglish()
    {
        TestScene.Start(() =>
        {
            // With 512 MB on Android 4.4.2 the app runs in low quality, skips the intro video and
            // has no last recording.
            Settings.SystemMemorySize = 512;
            Settings.OperatingSystem = "Android OS 4.4.2 / API-19 (KOT49H)";
            Settings.SystemLanguage = SystemLanguage.Japanese;
        });
        string folder = Application.persistentDataPath;
        string intro = Path.Combine(folder, "Intro_01.wav");

        Assert.True(StartupQuality.m_lowQuality);
        Assert.Empty(Handheld.playedMovies);
        Assert.Null(PluginActivity.LastRecording);
        Assert.True(File.Exists(Path.Combine(folder, "Outro_01.wav")));
        // Japanese is not offered, so the pages and the language fall back to English.
        Assert.Contains("lang=\"en\"", File.ReadAllText(Path.Combine(folder, "t&c.html")));
        Assert.Equal(SystemLanguage.English, Singleton<LocalisationManager>.Instance.m_currentLanguage);

        // Overwriting the copied intro audio checks that the relaunch does not copy it again.
        File.WriteAllText(intro, "kept");
        TestScene.Relaunch();
        Assert.Equal("kept", File.ReadAllText(intro));
    }
}
