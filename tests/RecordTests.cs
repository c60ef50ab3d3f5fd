// Recording a scene through the player's commands: permission, countdown, motion, expressions and
// voice, stop or timeout, the saved story and WAV, playback, the confirm popup and loading the story again.
using System;
using System.IO;
using System.Linq;
using com.adobe.mobile;
using UnityEngine;
using Xunit;
using static TestScene;
using Object = UnityEngine.Object;

public class RecordTests
{
    /// <summary>
    /// Shorthand for the shared RecordSequence singleton.
    /// </summary>
    static RecordSequence Record => RecordSequence.Instance;

    /// <summary>The record panel of a new story on the second background with a cat placed; the microphone hears a
    /// 12 s tone.</summary>
    internal static GameScene RecordPanel(Action setup = null)
    {
        var scene = TestScene.Start(() =>
        {
            // 12 × 22050 samples at 22050 Hz, in mono, is 12 s of a sine wave at amplitude 0.5.
            // Saved as mic.wav, it becomes the microphone input.
            var tone = AudioClip.Create("tone", 12 * 22050, 1, 22050, false);
            tone.SetData(Enumerable.Range(0, tone.samples).Select(i => (float)Math.Sin(i * 0.1) / 2).ToArray(), 0);
            SavWav.Save("mic.wav", tone);
            Settings.MicrophoneWav = Path.Combine(Application.persistentDataPath, "mic.wav");
            // The caller's setup runs last, so it can override any of the settings above.
            setup?.Invoke();
        });
        TestScene.Do(TestScene.EditScreen);
        // Places the second asset, the cat, then completes and opens the record panel.
        TestScene.Do("tap AssetButton(Clone)#1", "wait 1", "tap CompleteButton", "wait 1");
        return scene;
    }

    /// <summary>
    /// Single throws unless exactly one asset is on the stage.
    /// </summary>
    static SpawnableAsset Cat() => Object.FindObjectsOfType<SpawnableAsset>().Single();
    /// <summary>
    /// Treats vectors as equal when they differ by less than 0.001 and prints both on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} {actual}");

    [Fact]
    public void RecordedMotionExpressionAndVoiceAreSavedPlayedBackToTheConfirmPopupAndLoadAgain()
    {
        var scene = RecordPanel();
        var cat = Cat();
        Vector3 start = cat.transform.position;
        // At 2.5 s the countdown is still running: the record button shows and nothing is
        // recording yet.
        TestScene.Do("tap RecordButton", "wait 2.5");
        Assert.True(scene.Game.m_topBarHandler.m_recordButton.gameObject.activeInHierarchy);
        Assert.False(Record.recording);
        TestScene.Do("wait 0.6");
        // By 3.1 s recording has started and the music has been turned off.
        Assert.True(Record.recording);
        Assert.False(UI_Audio.Instance.m_music.gameObject.activeSelf);
        // The sequence is two taps on the cat, then emote #2, then a drag to start + (2, 1) held
        // for 0.5 s, then a further 0.5 s.
        TestScene.Do("down " + At(start), "wait 0.3", "up " + At(start), "down " + At(start), "wait 0.3", "up " + At(start),
            "tap EmoteButton(Clone)#2", "down " + At(start), "move " + At(start, 2, 1), "wait 0.5", "up " + At(start, 2, 1), "wait 0.5");
        // The record line is between 15% and 25% full at this point.
        Assert.InRange(scene.Game.m_recordLine.m_image.fillAmount, 0.15f, 0.25f);
        TestScene.Do("tap StopRecordButton");

        var seq = Record.currentSequence;
        string path = Record.currentStoryFilepath, wav = path + "_audio_0.wav";
        Assert.True(File.Exists(path) && File.Exists(path + ".meta"));
        Assert.Equal(1, seq.backgroundId);
        var frames = seq.objects.Single().objects[0].frames;
        // Frames are stored at steps of 1/30 s starting at 1/30, so frame i has time i/30 (within
        // 1e-4).
        Assert.Equal(Enumerable.Range(1, frames.Count).Select(i => i / 30f), frames.Select(f => f.time), (a, b) => Math.Abs(a - b) < 1e-4);
        Assert.Equal(seq.sequenceLength, frames.Last().time);
        // The sequence holds two incidentals, with emote ids 0 and then 1.
        Assert.Equal(new[] { 0, 1 }, seq.objects[0].incidentals.Select(k => k.emoteId));
        var voice = Samples(wav);
        // The voice length in seconds is samples / 22050. It ends no more than 0.1 s before the
        // sequence does.
        Assert.InRange(seq.sequenceLength - voice.Length / 22050f, 0, 0.1f);
        // The saved voice is the start of the microphone tone, sample by sample.
        Assert.Equal(Samples(Settings.MicrophoneWav).Take(voice.Length), voice, (a, b) => Math.Abs(a - b) < 1e-4);

        // Stopping rewinds the cat to where it started and starts playback with the recorded voice
        // clip.
        Near(start, cat.transform.position);
        Assert.Equal("CatHappy", cat.GetComponent<UI_Emotion>().m_headObject.sprite.name);
        Assert.True(Record.audioHandler.audioSource.isPlaying);
        Assert.Equal(voice.Length, Record.audioHandler.audioSource.clip.samples);
        Assert.StartsWith("[GameScreen]\n  button GameHomeButton\n  button GameHelpButton\n[stage]\n  asset Cat(Clone)", TestScene.Do("wait 1.5", "look"));
        // The position 1.5 s into playback, used later to compare with a reloaded playback.
        Vector3 during = cat.transform.position;
        TestScene.Do("wait 3");
        // At the end of playback the confirm popup is open, the screen is greyscale, and the cat
        // is at the end of the drag.
        Assert.True(scene.ConfirmPopup.gameObject.activeInHierarchy && CameraShake.Instance.m_greyScale);
        Near(start + new Vector3(2, 1), cat.transform.position);
        TestScene.Do("tap PlaySceneButton", "wait 1.2");
        // Tapping play hides the popup and the greyscale and plays the scene again.
        Assert.True(Record.playing && !scene.ConfirmPopup.gameObject.activeInHierarchy && !CameraShake.Instance.m_greyScale);

        // The stage is emptied and the story is reloaded from its file, which must give back a
        // single cat.
        SceneObjectHandler.Instance.ClearGame();
        TestScene.Do("wait 0.1");
        Record.BeginStoryLoad(path, false);
        var again = Cat();
        Assert.Equal("CatSad", again.GetComponent<UI_Emotion>().m_headObject.sprite.name);
        // The loaded frames hold the same vectors as the recorded ones.
        Assert.Equal(frames.Select(f => (Vector3)f.vector), again.m_objects[0].m_sequenceObject.frames.Select(f => (Vector3)f.vector));
        Record.PlaybackSequence();
        TestScene.Do("wait 1.5");
        // Replaying the loaded story puts the cat where it was 1.5 s into the first playback.
        Near(during, again.transform.position);
    }

    [Fact]
    public void WithoutMicrophonePermissionOnlyThePopupOpensNothingRecordsAndClosingItGoesBackToTheRecordPanel()
    {
        var scene = RecordPanel(() => Settings.MicrophonePermission = false);
        // The 5 s wait is longer than the countdown, yet only the permission popup opens.
        TestScene.Do("tap RecordButton", "wait 5");
        Assert.True(scene.AudioPermissionPopup.gameObject.activeInHierarchy);
        Assert.Contains(ADBMobile.Actions, a => a.name == "microphone_permission_not_granted_popup");
        Assert.False(Record.recording || UI_GameScreenHandler.s_PlayingCountdown);
        // No story_* file is written.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "story_*"));
        Assert.Contains("[RecordPopup]", TestScene.Do("tap MicPermissionClose", "wait 1", "look"));
        // Closing the popup returns to the record popup and the record-panel phase.
        Assert.Equal(UI_GameScreenHandler.currentPhase.recordPanel, scene.Game.m_phase);
    }

    [Theory]
    [InlineData(2048, 10)]
    [InlineData(512, 5)]
    public void RecordingStopsAtTheMaximumTimeHalvedOnLowQuality(int memory, float seconds)
    {
        var scene = RecordPanel(() => Settings.SystemMemorySize = memory);
        // Invariant formatting keeps a decimal point in the wait command whatever the culture. For
        // 512 MB the wait is 7.9 s, just short of countdown plus limit.
        TestScene.Do("tap RecordButton", FormattableString.Invariant($"wait {seconds + 2.9f}"));
        Assert.True(Record.recording);
        TestScene.Do("wait 0.3");
        // 0.3 s later, at 8.2 s, the timeout has stopped recording.
        Assert.False(Record.recording);
        Assert.InRange(Record.currentSequence.sequenceLength, seconds, seconds + 0.1f);
        // The WAV holds exactly the limit: for 5 s that is 110250 samples.
        Assert.Equal(seconds, Samples(Record.currentStoryFilepath + "_audio_0.wav").Length / 22050f);
        Assert.False(scene.Game.m_topBarHandler.m_recordButton.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SavingFillsOnlyTheCurrentSequenceFromTheStage()
    {
        RecordPanel();
        // A second sequence with background 3 and length 7 is added, along with a null entry.
        var other = new Sequence(1) { backgroundId = 3, sequenceLength = 7 };
        Record.currentStory.objects.Add(other);
        Record.currentStory.objects.Add(null);
        // The first call starts a recording and the second, 0.5 s later, stops and saves it.
        Record.Record();
        TestScene.Do("wait 0.5");
        Record.Record();

        var saved = new StoryDataManager().LoadStory(Record.currentStoryFilepath).objects;
        // The saved list keeps the null entry and leaves the added sequence unchanged, with no
        // objects. Only the recorded sequence gets the stage's cat.
        Assert.Null(saved[0]);
        Assert.Equal((1, "Cat"), (saved[1].backgroundId, saved[1].objects.Single().name));
        Assert.Equal((3, 7f, 0), (saved[2].backgroundId, saved[2].sequenceLength, saved[2].objects.Count));
        // The preview background comes from the recorded sequence.
        Assert.Equal(1, new StoryDataManager().LoadStoryMetadataForStorypath(Record.currentStoryFilepath).previewBackgroundId);
    }
}
