// Making the movie from the ready popup: the storage check, the intro, every scene, the tail, and
// the capture on newer (native recorder) and older phones (screenshots and an audio list).
using System;
using System.IO;
using System.Linq;
using com.adobe.mobile;
using com.milazo.android.ppg;
using UnityEngine;
using Xunit;

public class MovieTests
{
    /// <summary>Story_0 of two scenes (StoryActionsTests.Save) opened from home's load, then make movie.</summary>
    static string MakeMovie()
    {
        // Saves story_0 with two scenes. MakeMovie returns the file name so the tests can build
        // its audio and video names.
        StoryActionsTests.Save(1, 2);
        TestScene.Do("tap AcceptTermsButton", "tap LoadButton", "wait 2", "tap StoryContinueButton", "wait 1", "tap MakeMovieButton");
        return "story_0.story";
    }

    [Fact]
    public void MakeMoviePlaysTheIntroEachSceneWithItsVoiceThenTheTailAndOpensTheNameScreen()
    {
        TestScene.Start();
        string story = MakeMovie();
        // The native recorder is running as soon as Make Movie is tapped, and the metadata already
        // names the video story_0.story.mp4.
        Assert.True(PluginActivity.Recording);
        Assert.Equal(story + ".mp4", new StoryDataManager().LoadStoryMetadataForStorypath(Application.persistentDataPath + "/" + story).videoFilepath);

        string seen = TestScene.Do("look", "wait 0.5", "look", "wait 0.4", "look");
        // The intro frames play with music at 0. The first scene's voice then starts with music at
        // 0.4 and Cat at 0 0, and no transition shows yet.
        Assert.Matches(@"\[movie\] frame Intro01 music 0\n(.|\n)*\[movie\] frame Intro18 music 0\n", seen);
        Assert.Contains("[movie] voice " + story + "_audio_0 music 0.4\n[stage]\n  asset Cat(Clone) at 0 0", seen);
        Assert.DoesNotContain("transition", seen);

        seen = TestScene.Do("wait 1", "look");
        Assert.Contains("asset Cat(Clone) at", seen);
        // Midway through a scene no limb is moving.
        Assert.All(UnityEngine.Object.FindObjectsOfType<Motion_Limb>(), limb => Assert.False(limb.m_moving));

        seen = TestScene.Do("wait 1.4", "look", "wait 0.55", "look");
        // The transition shows Cat where it ended, at 3 0, and is followed by the second scene's
        // voice with Dog at 0 0.
        Assert.Contains("[movie] transition music 0.4\n[stage]\n  asset Cat(Clone) at 3 0", seen);
        Assert.Contains("transition voice " + story + "_audio_1 music 0.4\n[stage]\n  asset Dog(Clone) at 0 0", seen);

        seen = TestScene.Do("wait 2.4", "look");
        // The tail frames play with music back at 0.
        Assert.Matches(@"\[movie\] frame Tail\d\d music 0\n", seen);
        seen = TestScene.Do("wait 2", "look");
        // After the tail the name screen opens. Music plays again, the tutorial is marked done and
        // recording has stopped.
        Assert.Contains("[NameScreen]\n  text NameTitle: Name your story\n", seen);
        Assert.DoesNotContain("[movie]", seen);
        Assert.True(UI_Audio.Instance.m_music.isPlaying);
        Assert.True(Startup.s_tutorialDone);
        Assert.False(PluginActivity.Recording);
        // The native recorder's file no longer exists, while the story's mp4 is present in
        // persistent data.
        Assert.False(File.Exists(PluginActivity.LastRecording));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, story + ".mp4")));
    }

    [Fact]
    public void UnderThirtyMegabytesFreeTheStoragePopupOpensAndNothingPlaysOrRecords()
    {
        // With 29 MB free, the storage popup opens in place of the movie, the out_of_storage_popup
        // action is recorded in the ADBMobile actions, and nothing records.
        TestScene.Start(() => Settings.FreeStorageMB = 29);
        MakeMovie();

        string seen = TestScene.Do("wait 1", "look");
        Assert.Contains("[StorageErrorPopup]", seen);
        Assert.DoesNotContain("[movie]", seen);
        Assert.Contains(ADBMobile.Actions, a => a.name == "out_of_storage_popup");
        Assert.False(PluginActivity.Recording);
        Assert.DoesNotContain("[StorageErrorPopup]", TestScene.Do("tap StorageErrorClose", "wait 1", "look"));
    }

    [Fact]
    public void OlderPhonesCaptureFramesAtTheRecordingRateAndJoinThemWithTheListedVoices()
    {
        // API 19 takes the older capture path. After 2 s the screen is at 960 wide and 10 to 20
        // png frames exist.
        TestScene.Start(() => Settings.OperatingSystem = "Android OS 4.4.2 / API-19 (KOT49H)");
        string story = MakeMovie();
        string data = Application.persistentDataPath;

        TestScene.Do("wait 2");
        Assert.Equal(960, Screen.width);
        Assert.InRange(Directory.GetFiles(data, "*.png").Length, 10, 20);

        // Once capture ends the width is back to 1920. audio.txt lists the intro, each scene's
        // voice in order and the outro, one "file <path>" line each. The recorder joins the frames
        // at 10 fps, and the pngs are removed.
        string log = TestScene.Logged("wait 8");
        Assert.Equal(1920, Screen.width);
        Assert.Equal(new[] { "Intro_01.wav", story + "_audio_0.wav", story + "_audio_1.wav", "Outro_01.wav" }.Select(f => "file " + Path.Combine(data, f)),
            File.ReadAllText(Path.Combine(data, "audio.txt")).Split(Environment.NewLine));
        Assert.Contains("[recorder] processed frames at 10 fps into " + data + "/" + story + ".mp4", log);
        Assert.Empty(Directory.GetFiles(data, "*.png"));
        Assert.Equal(story + ".mp4", RecordSequence.Instance.currentStoryMetadata.videoFilepath);
    }
}
