// The story files' rules, through StoryDataManager and EasySerializer as the game uses them.
using System.IO;
using UnityEngine;
using Xunit;

public class StoryFileTests
{
    static Story TwoScenes(string audio)
    {
        var story = new Story();
        story.objects[0].audioFilename = audio;
        story.objects.Insert(0, new Sequence(1));
        return story;
    }

    [Fact]
    public void SavedStoryIsListedAndLoadsBackWithSequencesSorted()
    {
        TestScene.Start();
        var data = new StoryDataManager();
        string path = data.SaveStoryForFilepath(TwoScenes(null), new StoryMetadata { name = "Tale", completed = true }, null);

        Assert.Equal(Application.persistentDataPath + "/story_1.story", path);
        Assert.Contains(path, new StoryDataManager().GetFiles());
        var loaded = data.LoadStory(path);
        Assert.Equal(new[] { 0, 1 }, loaded.objects.ConvertAll(s => s.sequenceIndex));
        Assert.Equal("Tale", data.LoadStoryMetadataForStorypath(path).name);
    }

    [Fact]
    public void DeleteRemovesStoryMetadataAudioAndVideo()
    {
        TestScene.Start();
        string folder = Application.persistentDataPath;
        File.WriteAllText(Path.Combine(folder, "voice.wav"), "x");
        File.WriteAllText(Path.Combine(folder, "movie.mp4"), "x");
        var data = new StoryDataManager();
        string path = data.SaveStoryForFilepath(TwoScenes("voice.wav"), new StoryMetadata { videoFilepath = "movie.mp4" }, null);

        data.DeleteStory(path, true);

        Assert.Empty(Directory.GetFiles(folder, "story_*"));
        Assert.False(File.Exists(Path.Combine(folder, "voice.wav")));
        Assert.False(File.Exists(Path.Combine(folder, "movie.mp4")));
        Assert.Empty(data.GetFiles());
    }

    [Fact]
    public void IncompleteStoriesAreRemovedAndCompleteOnesStay()
    {
        TestScene.Start();
        var data = new StoryDataManager();
        string done = data.SaveStoryForFilepath(new Story(), new StoryMetadata { completed = true }, null);
        string half = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        string half2 = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);

        new StoryDataManager().RemoveIncompleteStories();

        Assert.True(File.Exists(done));
        Assert.False(File.Exists(half));
        Assert.False(File.Exists(half2));
    }

    [Fact]
    public void SlotsRunOutAtTheConfiguredCountAndNumbersAreNotReused()
    {
        var scene = TestScene.Start();
        scene.Config.m_maxStories = 2;
        var data = new StoryDataManager();
        string first = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        Assert.True(data.EmptySaveSlotExists());
        data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        Assert.False(data.EmptySaveSlotExists());

        data.DeleteStory(first, true);
        Assert.True(new StoryDataManager().EmptySaveSlotExists());
        Assert.EndsWith("story_3.story", new StoryDataManager().FindFirstUnusedStoryFilepath());
    }
}
