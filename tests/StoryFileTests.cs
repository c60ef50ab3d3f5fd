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
