// Story actions, through the player's commands: the scene list, add scene, edit, play and delete a
// scene, the preview and continue.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// Each test drives the game by player commands through TestScene.Do, then checks the printed
/// "look" text, the engine objects or the story file read back from disk.
/// </summary>
public class StoryActionsTests
{
    /// <summary>Story_0 saved the game's own way: recorded 2 s scenes on these backgrounds, scene i holding asset i
    /// (Cat, Dog, Tree, ...) moving from x 0 to 3, and a voice of (i + 1) tenths of a second.</summary>
    internal static void Save(params int[] backgrounds)
    {
        // CreateNewStory leaves one sequence as currentSequence, so scene 0 reuses it and only
        // later scenes are appended.
        var record = RecordSequence.Instance;
        record.CreateNewStory();
        for (int i = 0; i < backgrounds.Length; i++)
        {
            var seq = i == 0 ? record.currentSequence : record.AddNewStorySequence();
            seq.hasBeenRecorded = true;
            seq.backgroundId = backgrounds[i];
            seq.sequenceLength = 2;
            // The assignment inside the call sets the scene's audio file name and writes the WAV
            // under that same name; for example, scene 2 gets a 0.3 s voice.
            SavWav.Save(seq.audioFilename = "story_0.story_audio_" + i + ".wav", GameScene.Clip("voice", (i + 1) / 10f));
            // The two keyframes span the full 2 s length, so a scene's last frame has its asset at
            // x 3.
            var frames = new List<TransformKeyframe> { new() { time = 0, vector = new Vector3(0, 0, 10) }, new() { time = 2, vector = new Vector3(3, 0, 10) } };
            // prefabID cycles through six assets, so scene 0 is Cat, scene 1 Dog and scene 2 Tree.
            seq.objects.Add(new SequenceHolder { prefabID = i % 6, objects = new List<SequenceObject> { new() { frames = frames } }, incidentals = new List<IncidentalKeyframe>() });
        }
        record.currentStoryMetadata.completed = true;
        record.dataManager.SaveStoryForFilepath(record.currentStory, record.currentStoryMetadata, Application.persistentDataPath + "/story_0.story");
    }

    static string Open() => TestScene.Do("tap AcceptTermsButton", "tap LoadButton", "wait 2", "look");

    /// <summary>
    /// A fresh StoryDataManager reads the file on disk, so assertions check what was saved rather
    /// than the state in memory.
    /// </summary>
    static List<Sequence> Saved() => new StoryDataManager().LoadStory(Application.persistentDataPath + "/story_0.story").objects;

    [Fact]
    public void ARecordedSceneContinuesToItsStoryActionsWherePlayReturnsAndContinueMakesTheMovie()
    {
        var scene = RecordTests.RecordPanel();
        TestScene.Do("tap RecordButton", "wait 3.5");
        var cat = UnityEngine.Object.FindObjectOfType<SpawnableAsset>();
        Vector3 start = cat.transform.position;
        // Drags the spawned asset 3 units to the right while recording, then stops and continues
        // to the story actions.
        TestScene.Do("down " + At(start), "move " + At(start, 3), "up " + At(start, 3), "tap StopRecordButton", "wait 4", "tap ContinueButton", "wait 0.3");
        // Only 0.3 s after Continue, the record screen's continue button is already inactive.
        Assert.False(scene.StoryActions.m_continueButton.gameObject.activeInHierarchy);
        string seen = TestScene.Do("wait 1", "look");
        Assert.Contains("[StoryActionsPopup]\n  button StoryContinueButton\n", seen);
        // A single recorded scene on background 1 is listed, followed directly by the add-scene
        // button.
        Assert.Contains("  button SceneButton(Clone) image BackgroundIcon1\n  button AddSceneButton(Clone) image AddSceneButton\n", seen);

        TestScene.Do("tap SceneButton(Clone)", "tap WatchSceneButton", "wait 1");
        Assert.True(RecordSequence.Instance.playing);
        Assert.DoesNotContain("[StoryActionsPopup]", TestScene.Do("look"));
        // Playback hides the popup, and it comes back once the scene has played through.
        Assert.Contains("[StoryActionsPopup]", TestScene.Do("wait 3", "look"));

    }

    /// <summary>
    /// With 2048 MB the limit is 6 scenes; with 512 MB it is halved to 3.
    /// </summary>
    [Theory]
    [InlineData(2048, 6)]
    [InlineData(512, 3)]
    public void AddSceneIsGreyAtTheSceneLimitHalvedOnLowQuality(int memory, int limit)
    {
        // The setup runs after FreshPhone and before GameScene.Start, so the memory size is
        // already set when the scene starts.
        TestScene.Start(() => Settings.SystemMemorySize = memory);
        // new int[limit] saves limit scenes, all on background 0; with 512 MB that is 3 scenes,
        // which greys the button.
        Save(new int[limit]);
        Assert.Contains("button AddSceneButton(Clone) (not interactable)", Open());
        TestScene.Start(() => Settings.SystemMemorySize = memory);
        Save(new int[limit - 1]);
        Assert.Contains("button AddSceneButton(Clone) image", Open());
    }

    [Fact]
    public void AddSceneSavesAndOpensTheBackgroundsForTheNextSceneWithNoAddButtonUntilItIsRecorded()
    {
        // With this config at 3 and three saved scenes, the add button is missing altogether
        // rather than greyed.
        TestScene.Start().Config.m_maxStories = 3;
        Save(1, 2, 3);
        Assert.DoesNotContain("AddSceneButton", Open());

        TestScene.Start();
        Save(1, 2);
        Open();
        string seen = TestScene.Do("tap AddSceneButton(Clone)", "wait 2", "look");
        Assert.Contains("button AcceptBackgroundButton", seen);
        // The new scene gets index 2, the third after the two saved ones.
        Assert.Equal(2, RecordSequence.Instance.currentSequence.sequenceIndex);
        // The story on disk still holds only the two recorded 2 s scenes.
        Assert.Equal(new[] { 2f, 2f }, Saved().Select(s => s.sequenceLength));
        seen = TestScene.Do("tap HideButton", "wait 1", "look");
        // Back on the list, the second scene button is dimmed and no add button appears while the
        // new scene is unrecorded.
        Assert.Contains("button SceneButton(Clone) image BackgroundIcon1\n  button SceneButton(Clone) image BackgroundIcon2 (dimmed)\n", seen);
        Assert.DoesNotContain("AddSceneButton", seen);
    }

    [Fact]
    public void EditShowsTheChosenSceneAtItsLastFrame()
    {
        TestScene.Start();
        Save(1, 2);
        Open();
        // "#2" picks the second scene, whose Dog ends at x 3, its last keyframe.
        string seen = TestScene.Do("tap SceneButton(Clone)#2", "tap EditSceneButton", "wait 2", "look");
        Assert.Contains("button CompleteButton", seen);
        Assert.Contains("asset Dog(Clone) at 3 0", seen);
        seen = TestScene.Do("tap SceneButton(Clone)#1", "tap EditSceneButton", "wait 2", "look");
        Assert.Contains("asset Cat(Clone) at 3 0", seen);
    }

    [Fact]
    public void DeleteRenumbersSavesAndEditsTheNeighbourUntilTheLastSceneIsClearedToTheBackgrounds()
    {
        TestScene.Start();
        Save(1, 2, 3);
        Open();
        // Deleting the middle of three scenes opens its neighbour, scene 0 with the Cat, for
        // editing.
        string seen = TestScene.Do("tap SceneButton(Clone)#2", "tap RemoveSceneButton", "wait 1", "tap DeleteSceneConfirm", "wait 2", "look");
        Assert.Contains("button CompleteButton", seen);
        Assert.Contains("asset Cat(Clone)", seen);
        // The remaining scenes are renumbered 0 and 1 and keep backgrounds 1 and 3.
        Assert.Equal(new[] { (0, 1), (1, 3) }, Saved().Select(s => (s.sequenceIndex, s.backgroundId)));
        Assert.Equal("story_0.story_audio_1.wav", Saved()[1].audioFilename);
        // The file now named for scene 1 holds the former scene 2's 0.3 s voice, 3 tenths of 4410
        // samples each.
        Assert.Equal(3 * 4410, Samples(Application.persistentDataPath + "/story_0.story_audio_1.wav").Length);

        // Recording the open scene again and continuing must not leave the delete popup showing.
        seen = TestScene.Do("tap CompleteButton", "wait 1", "tap RecordButton", "wait 5", "tap StopRecordButton", "wait 5", "tap ContinueButton", "wait 2", "look");
        Assert.DoesNotContain("[DeleteScenePopup]", seen);
        // Deleting scene 0 opens the former third scene, now scene 0, with its Tree.
        seen = TestScene.Do("tap SceneButton(Clone)#1", "tap RemoveSceneButton", "wait 1", "tap DeleteSceneConfirm", "wait 2", "look");
        Assert.Contains("asset Tree(Clone)", seen);
        Assert.Equal(new[] { (0, 3) }, Saved().Select(s => (s.sequenceIndex, s.backgroundId)));

        // Relaunch keeps the persistent-data folder, so the one-scene story is loaded again from
        // disk.
        TestScene.Relaunch();
        Open();
        // Deleting the only scene clears it back to the background chooser, with no assets and an
        // unrecorded current sequence.
        seen = TestScene.Do("tap SceneButton(Clone)", "tap RemoveSceneButton", "wait 1", "tap DeleteSceneConfirm", "wait 2", "look");
        Assert.Contains("button AcceptBackgroundButton", seen);
        Assert.DoesNotContain("asset ", seen);
        Assert.False(RecordSequence.Instance.currentSequence.hasBeenRecorded);
    }
}
