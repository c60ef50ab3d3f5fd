// Name the finished story, then share its video.
using System.IO;
using android.media;
using UnityEngine;
using Xunit;
using static UI_GameScreenHandler.LoadType;

public class NameShareTests
{
    /// <summary>
    /// Destination of the shared copy: the Movies folder under external_storage in persistent data.
    /// </summary>
    static string Movies => Path.Combine(Application.persistentDataPath, "external_storage", "Movies", "movie.mp4");

    /// <summary>A story saved with its video named in the metadata, and the movie's end (CompleteStory).</summary>
    static GameScene MovieEnds(UI_GameScreenHandler.LoadType type, bool video = true)
    {
        var scene = TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 1");
        var record = Singleton<RecordSequence>.Instance;
        // The metadata names movie.mp4 and is saved so later steps read it from disk. Passing
        // video = false leaves that file absent.
        record.currentStoryMetadata.videoFilepath = "movie.mp4";
        record.dataManager.SaveStoryForFilepath(record.currentStory, record.currentStoryMetadata, record.currentStoryFilepath);
        if (video)
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "movie.mp4"), "video");
        // The load type decides where cancelling from the share screen goes.
        scene.Game.m_type = type;
        UI_GameScreenHandler.Instance.CompleteStory();
        TestScene.Do("wait 1");
        return scene;
    }

    [Fact]
    public void NamedStoryIsSavedCompleteOpensShareAndIsListedByName()
    {
        var scene = MovieEnds(newGame);
        string path = Singleton<RecordSequence>.Instance.currentStoryFilepath;

        // With the name still empty, confirm is not interactable.
        Assert.Contains("button ConfirmNameButton (not interactable)", TestScene.Do("look"));
        string look = TestScene.Do("type NameInput My Tale", "tap ConfirmNameButton", "wait 1", "look");

        // The metadata is reloaded from disk to check the saved name and the completed flag.
        var meta = new StoryDataManager().LoadStoryMetadataForStorypath(path);
        Assert.Equal("My Tale", meta.name);
        Assert.True(meta.completed);
        Assert.Contains("[ShareScreen]", look);
        Assert.DoesNotContain("[NameScreen]", look);
    }

    [Fact]
    public void ShareLogsAMissingVideoAndCopiesAPresentOneIntoMoviesAndScansIt()
    {
        MovieEnds(newGame, video: false);
        // With no video, "copy fail" is logged, nothing is copied or scanned, and the confirm
        // popup still opens.
        Assert.Contains("copy fail", TestScene.Logged("type NameInput Tale", "tap ConfirmNameButton", "wait 1", "tap ShareButton", "wait 1"));
        Assert.False(File.Exists(Movies));
        Assert.Empty(MediaScannerConnection.Scanned);
        Assert.Contains("[ShareConfirmPopup]", TestScene.Do("look"));
        Assert.Contains("[ShareScreen]", TestScene.Do("tap ShareConfirmClose", "wait 1", "look"));

        // Once the file exists, sharing copies its contents into Movies and hands the copied path
        // to the media scanner.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "movie.mp4"), "video");
        Assert.Contains("[ShareConfirmPopup]", TestScene.Do("tap ShareButton", "wait 1", "look"));
        Assert.Equal("video", File.ReadAllText(Movies));
        Assert.Equal(new[] { Movies }, MediaScannerConnection.Scanned);
    }

    [Fact]
    public void NameRulesGateConfirmTickAndWarning()
    {
        var name = MovieEnds(newGame).NameStory;
        // Types the text, then checks that confirm, the tick or cross sprite and the warning all
        // agree.
        void Check(string typed, bool ok, bool warned)
        {
            TestScene.Do("type NameInput " + typed);
            Assert.Equal(ok, name.m_confirmButton.interactable);
            Assert.Equal(ok ? name.m_tick : name.m_cross, name.m_buttonImage.sprite);
            Assert.Equal(warned, name.m_badLanguageText.enabled);
        }
        Check("Super Tale", true, false);
        // A blacklisted word is caught in capitals and inside a longer word. Names up to 70
        // characters pass and 71 fails with a warning. Empty fails without a warning, and a lone
        // space or a double space fails with one.
        Check("My STUPIDest tale", false, true);
        Check(new string('a', 71), false, true);
        Check(new string('a', 70), true, false);
        Check("", false, false);
        Check(" ", false, true);
        Check("My  Tale", false, true);

        // The system language's list, else English.
        name.m_lists[1].m_list = new() { "zut" };
        // With the French list holding "zut", "Zut alors" is rejected and "stupid" passes. German
        // takes the English list, so "Stupid" is rejected.
        Settings.SystemLanguage = SystemLanguage.French;
        Check("Zut alors", false, true);
        Check("stupid", true, false);
        Settings.SystemLanguage = SystemLanguage.German;
        Check("Stupid", false, true);
    }

    [Fact]
    public void CancelGoesToMyStoriesForALoadedStoryElseHome()
    {
        // A loaded story cancels to My Stories. A new game or a viewed movie cancels to home, and
        // the share screen is gone either way.
        foreach (var (type, screen) in new[] { (loadGame, "[MyStoriesScreen]"), (newGame, "[HomeScreen]"), (viewMovie, "[HomeScreen]") })
        {
            MovieEnds(type);
            string look = TestScene.Do("type NameInput Tale", "tap ConfirmNameButton", "wait 1", "tap CancelShareButton", "wait 1", "look");
            Assert.StartsWith(screen, look);
            Assert.DoesNotContain("[ShareScreen]", look);
        }
    }
}
