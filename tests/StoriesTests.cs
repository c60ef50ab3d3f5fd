// Home's new story and load, and My Stories: the list, its slots, the story popup and deletion.
using System.IO;
using com.adobe.mobile;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StoriesTests
{
    /// <summary>A one-scene story saved as the game saves it (voice WAV, video beside it), in a new slot.</summary>
    static string Save(string name, int background, bool completed = true)
    {
        var record = RecordSequence.Instance;
        // A new story is created with no stage assets; it is marked recorded and given the "voice"
        // clip, then saved.
        record.CreateNewStory();
        record.assetObjects = new System.Collections.Generic.List<SpawnableAsset>();
        record.currentSequence.hasBeenRecorded = true;
        record.audioHandler.audioSource.clip = GameScene.Clip("voice");
        BackgroundManager.Instance.SetBackground(background, false);
        record.SaveStory();
        // The video path is set after saving and a file is written at it. SaveStoryName then saves
        // the name together with the completed flag.
        record.currentStoryMetadata.videoFilepath = record.currentStoryFilepath + ".mp4";
        File.WriteAllText(record.currentStoryMetadata.videoFilepath, "video");
        record.currentStoryMetadata.completed = completed;
        record.SaveStoryName(name);
        return record.currentStoryFilepath;
    }

    /// <summary>
    /// Regex.Escape makes brackets and parentheses in the search text match literally.
    /// </summary>
    static int Count(string text, string what) => Regex.Matches(text, Regex.Escape(what)).Count;

    [Fact]
    public void MyStoriesListsSavedStoriesThenFreeSlotsAndDeletesThroughThePopup()
    {
        var scene = TestScene.Start();
        Save("forest tale", 2);
        string sea = Save("sea tale", 3);
        string half = Save("half told", 1, completed: false);

        string list = TestScene.Do("tap MyStoriesButton", "wait 1", "look");
        // Opening My Stories deletes the incomplete story.
        Assert.False(File.Exists(half));
        // Titles are shown in capitals, in save order.
        Assert.Contains("text StoryTitle: FOREST TALE\n  text StoryTitle: SEA TALE", list);
        Assert.Contains("button StoryButton image BackgroundIcon3", list);
        // The slots left over are the configured maximum minus the two complete stories.
        Assert.Equal(scene.Config.m_maxStories - 2, Count(list, "button NewStorySlotButton"));

        Assert.Contains("[LoadStoryPopup]", TestScene.Do("tap StoryButton", "wait 1", "look"));
        Assert.Contains("[DeleteStoryPopup]", TestScene.Do("tap DeleteStoryButton", "wait 1", "look"));
        list = TestScene.Do("tap DeleteYesButton", "wait 2", "look");
        // Confirming the delete removes the story from the list and closes every story popup.
        Assert.DoesNotContain("SEA TALE", list);
        Assert.DoesNotContain("StoryPopup]", list);
    }

    [Fact]
    public void NewStorySlotsFillUpToTheConfiguredCountAndNeverBelowNone()
    {
        var scene = TestScene.Start();
        scene.Config.m_maxStories = 3;
        Save("one", 1);
        Save("two", 1);
        // With a maximum of 3 and two stories saved, one new-story slot remains.
        Assert.Equal(1, Count(TestScene.Do("tap MyStoriesButton", "wait 1", "look"), "button NewStorySlotButton"));
        Assert.Contains("button AcceptBackgroundButton", TestScene.Do("tap NewStorySlotButton", "wait 2", "look"));
        // The new slot opens the background choice with the path story_3.
        Assert.EndsWith("story_3.story", RecordSequence.Instance.currentStoryFilepath);

        TestScene.Relaunch();
        Save("three", 1);
        Save("four", 1);
        // Relaunch returns the new scene, so the maximum is set on that scene's config.
        TestScene.Relaunch().Config.m_maxStories = 3;
        string list = TestScene.Do("tap MyStoriesButton", "wait 1", "look");
        Assert.Equal(4, Count(list, "button StoryButton"));
        // With four stories over a maximum of 3, there are no slots and the count never goes
        // negative.
        Assert.Equal(0, Count(list, "button NewStorySlotButton"));
    }

    [Fact]
    public void DeletingFromAStoryButtonRemovesItsFilesAndFreesTheSlot()
    {
        var scene = TestScene.Start();
        scene.Config.m_maxStories = 1;
        string path = Save("only", 2);
        // The voice WAV is named in the story's first sequence and lives in persistentDataPath.
        string wav = Application.persistentDataPath + "/" + RecordSequence.Instance.currentStory.objects[0].audioFilename;
        Assert.True(File.Exists(wav));

        string list = TestScene.Do("tap MyStoriesButton", "wait 1", "tap StoryDeleteButton", "wait 1", "tap DeleteYesButton", "wait 2", "look");

        foreach (var file in new[] { path, path + ".meta", path + ".mp4", wav })
            Assert.False(File.Exists(file), file);
        Assert.Equal(1, Count(list, "button NewStorySlotButton"));

        TestScene.Do("tap NewStorySlotButton", "wait 2");
        // The freed slot starts story_2 rather than reusing story_1, and saving it writes that
        // file.
        Assert.EndsWith("story_2.story", RecordSequence.Instance.currentStoryFilepath);
        RecordSequence.Instance.SaveStory();
        Assert.True(File.Exists(RecordSequence.Instance.currentStoryFilepath));
    }

    [Fact]
    public void EditOpensTheStoryAtItsStoryActionsAndPlayRunsItToTheNameScreen()
    {
        TestScene.Start();
        Save("forest tale", 2);

        string edit = TestScene.Do("tap MyStoriesButton", "wait 1", "tap StoryButton", "wait 1", "tap EditStoryButton", "wait 2", "look");
        Assert.Contains("[StoryActionsPopup]", edit);
        // Edit opens the story actions popup with a scene button for background 2.
        Assert.Contains("button SceneButton(Clone) image BackgroundIcon2", edit);

        // Leaving the editor asks for confirmation before returning to the story list.
        string play = TestScene.Do("tap StoriesButton", "wait 1", "tap ReturnPopupConfirm", "wait 2", "tap StoryButton", "wait 1", "tap PlayStoryButton", "look");
        Assert.Contains("button VideoPauseButton", play);
        Assert.Contains(ADBMobile.Actions, a => a.name == "story_viewed");
        // Play shows the movie controls and logs story_viewed. Within 5 s it ends on the name
        // screen with the name as typed.
        Assert.Contains("text NameText: forest tale", TestScene.Do("wait 5", "look"));
    }

    [Fact]
    public void PausingTheMovieFreezesItAndStopReturnsToMyStoriesWithMusic()
    {
        var scene = TestScene.Start();
        Save("forest tale", 2);
        // The movie is paused 0.3 s in.
        TestScene.Do("tap MyStoriesButton", "wait 1", "tap StoryButton", "wait 1", "tap PlayStoryButton", "wait 0.3", "tap VideoPauseButton");
        string frame = scene.VideoPlayer.m_image.sprite.name;

        TestScene.Do("wait 1");
        Assert.Equal(frame, scene.VideoPlayer.m_image.sprite.name);
        // While paused, the frame does not change, timeScale is 0 and the music is stopped.
        Assert.Equal(0, Time.timeScale);
        Assert.False(UI_Audio.Instance.m_music.isPlaying);

        // Unpausing and then stopping returns to My Stories without the name screen and restarts
        // the music.
        string seen = TestScene.Do("tap VideoPauseButton", "tap VideoStopButton", "wait 5", "look");
        Assert.Contains("[MyStoriesScreen]", seen);
        Assert.DoesNotContain("[NameScreen]", seen);
        Assert.True(UI_Audio.Instance.m_music.isPlaying);
    }

    [Fact]
    public void HomeLoadWithNoSavedStoryStartsANewOne()
    {
        TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "tap LoadButton", "wait 2");
        // With no saved story, Load starts a new story_1 with one sequence.
        Assert.EndsWith("/story_1.story", RecordSequence.Instance.currentStoryFilepath);
        Assert.Single(RecordSequence.Instance.currentStory.objects);
    }

    [Fact]
    public void HomeNewStoryWithEverySlotTakenOpensTheTooManyPopup()
    {
        var scene = TestScene.Start();
        // Both slots are filled.
        scene.Config.m_maxStories = 2;
        Save("zero", 3);
        Save("one", 1);
        string last = RecordSequence.Instance.currentStoryFilepath;

        string seen = TestScene.Do("tap AcceptTermsButton", "tap NewStoryButton", "wait 1", "look");
        Assert.Contains("[TooManyStoriesPopup]", seen);
        Assert.DoesNotContain("[GameScreen]", seen);
        // The too-many popup opens instead of the game screen, and the current story is left
        // unchanged.
        Assert.Equal(last, RecordSequence.Instance.currentStoryFilepath);
    }
}
