// The story files' rules, through StoryDataManager and EasySerializer as the game uses them.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests call the save layer directly, with no player commands.
/// </summary>
public class StoryFileTests
{
    [Fact]
    public void SavedStoryLoadsBackWithSequencesSorted()
    {
        TestScene.Start();
        var data = new StoryDataManager();
        var story = new Story();
        // Placing sequence 1 ahead of the new story's sequence 0 checks that loading puts them
        // back in index order.
        story.objects.Insert(0, new Sequence(1));
        // A null path lets the manager choose a free slot and return the path it wrote.
        string path = data.SaveStoryForFilepath(story, new StoryMetadata(), null);
        Assert.Equal(new[] { 0, 1 }, data.LoadStory(path).objects.ConvertAll(s => s.sequenceIndex));
    }

    [Fact]
    public void SlotsRunOutAtTheConfiguredCountAndNumbersAreNotReused()
    {
        var scene = TestScene.Start();
        scene.Config.m_maxStories = 2;
        var data = new StoryDataManager();
        string first = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        Assert.True(data.EmptySaveSlotExists());
        string second = data.SaveStoryForFilepath(new Story(), new StoryMetadata(), null);
        Assert.False(data.EmptySaveSlotExists());

        // Deleting one story frees a slot again, as a fresh manager reports.
        data.DeleteStory(first, true);
        Assert.True(new StoryDataManager().EmptySaveSlotExists());
        // The .meta file is removed first, so the deletion has to cope with its absence.
        File.Delete(second + ".meta");
        data.DeleteStory(second, true);
        Assert.False(File.Exists(second));
        // After both stories are deleted, the next path is still story_3, so freed numbers are not
        // handed out again.
        Assert.EndsWith("story_3.story", new StoryDataManager().FindFirstUnusedStoryFilepath());
    }
}
