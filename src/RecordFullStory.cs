/*
 * Plays every sequence of the current story in index order and can capture the run to video.
 * PlayBackEntireStory is the entry point: it checks the playing flag, free disk space and the
 * current selection, then starts PlayEverything and the video recorder. PlayEverything plays an
 * intro clip, then for each sequence clears the scene, loads it through
 * RecordSequence.LoadSequence and waits on RecordSequence's loading and playing flags. It then
 * plays a tail clip, completes the story and, when recording, stops the video. The playing flag
 * guards against starting a second run; on the recording path it is set before the coroutine
 * starts.
 */
using UnityEngine;
using System.Collections;

public class RecordFullStory : Singleton<RecordFullStory> {

    public enum dest
    {
        stories,
        name
    }

    /// <summary>
    /// Set true only on the recording path. It is cleared when the sequence loop ends, when a null
    /// sequence is met, or by StopPlaying, which only resets this flag.
    /// </summary>
    public bool playing;
    private Coroutine fullPlaybackCoroutine;
    private Coroutine waitRoutine;
    private Sequence initialSequence;
    private VideoRecording videoRecorder;
    public UI_SwitchableScreen storageErrorPopup;

    public void PlayBackEntireStory(bool record, dest goesToStories)
    {

        if (playing)
        {
            return;
        }
        //if we are NOT recording, just play back the story.
        else if (!record)
        {
            fullPlaybackCoroutine = (StartCoroutine(PlayEverything(false, goesToStories)));
            return;
        }

        // When the disk utility reports less than 30 free, the storage popup opens and neither
        // playback nor video capture starts.
        if (SimpleDiskUtils.DiskUtils.CheckAvailableSpace(true) < 30)
        {
            storageErrorPopup.Open();
            Analytics.TrackAction("out_of_storage_popup");
            return;
        }

        // Any selected asset is deselected before the run begins.
        if (SceneObjectHandler.Instance.m_currentSelection != null)
        {
            SceneObjectHandler.Instance.m_currentSelection.GetComponent<SpawnableAsset>().Deselect();
        }

        if (videoRecorder == null) {
            videoRecorder = new VideoRecording();
        }
        Debug.Log ("<color=blue>WE ARE IN PlaybackEntireStory path from recordsequence = " + RecordSequence.Instance.currentStoryFilepath + "</color>");
        initialSequence = RecordSequence.Instance.currentSequence;
        playing = true;
        // StartCoroutine runs PlayEverything up to its first yield right away, so PlayTop is
        // called before StartRecording on the next line.
        fullPlaybackCoroutine = (StartCoroutine(PlayEverything(record, goesToStories)));
        videoRecorder.StartRecording();

    }

    public void StopPlaying()
    {
        playing = false;
    }

    private IEnumerator PlayEverything(bool record, dest goesToStories)
    {
        UI_GameScreenHandler.Instance.PlayTop();
        // Yielding a Coroutine waits until it ends; if m_routine is null this waits a single frame
        // instead.
        yield return UI_GameScreenHandler.Instance.m_videoPlayer.m_routine;

        UI_GameScreenHandler.Instance.m_videoPlayer.gameObject.SetActive(false);

        RecordSequence recorder = RecordSequence.Instance;
        Debug.Log ("<color=blue>WE ARE IN RECORDFULLSTORY path from recordsequence = " + recorder.currentStoryFilepath + "</color>");

        int sequenceIndex = 0;
        // The count is read once, so sequences added to the story during the run are not played.
        int sequenceCount = recorder.currentStory.objects.Count;

        UI_Audio.Instance.ForceMusicOn();
        UI_Audio.Instance.DuckMusic(true);
        sequenceIndex = 0;

        while (sequenceIndex < sequenceCount)
        {
            CameraShake.Instance.SetGreyScale(false);

            Sequence s = recorder.currentStory.objects[sequenceIndex];
            // Transitions run only between sequences. For example, a story with 3 sequences shows
            // 2 transitions, each followed by a 0.5 second wait.
            if (sequenceIndex > 0)
            {
                UI_ScreenHandler.Instance.m_transitionHandler.DoRandomTransition();
                yield return new WaitForSeconds(0.5f);
            }

            Debug.Log("RECORD FULL STORY");

            SceneObjectHandler.Instance.ClearGame();
            // A null entry ends the loop early, but the tail clip, story completion and camera
            // reset below still run.
            if (s == null)
            {
                Debug.LogError("Well this shouldn't happen: No Sequence found" + this);
                playing = false;
                break;
            }

            recorder.LoadSequence(s, false);
            // In the shown code, LoadSequence loads synchronously and clears loading before it
            // returns, so this wait ends almost at once.
            yield return new WaitUntil(() => !recorder.loading);
            recorder.PlaybackSequence();

            // RecordSequence.PlayFrameCoroutine clears playing once the first asset's end time is
            // reached.
            yield return new WaitUntil(() => !recorder.playing);
            yield return new WaitForEndOfFrame();

            sequenceIndex++;
        }

        playing = false;
        UI_Audio.Instance.ForceMusicOff();
        UI_Audio.Instance.DuckMusic(false);

        UI_GameScreenHandler.Instance.PlayTail();
        yield return UI_GameScreenHandler.Instance.m_videoPlayer.m_routine;
        UI_GameScreenHandler.Instance.m_videoPlayer.gameObject.SetActive(false);

        // Both branches complete the story and move the camera to zero; only the recording branch
        // also resets greyscale and stops the video capture.
        if (record)
        {
            CameraShake.Instance.SetGreyScale(false);
            UI_GameScreenHandler.Instance.CompleteStory();
            videoRecorder.StopRecording();
            CameraHandler.Move(Vector2.zero);
        }

        else
        {
            UI_GameScreenHandler.Instance.CompleteStory();
            CameraHandler.Move(Vector2.zero);
        }
        Debug.LogWarning("Done.");

        // The share screen gets the metadata of the story that was just played.
        UI_ScreenHandler.Instance.m_share.m_currentStoryMetadata = recorder.currentStoryMetadata;
        StopCoroutine(fullPlaybackCoroutine);
    }

    /// <summary>
    /// Polls seq.playing at the end of every frame and logs while it is true.
    /// </summary>
    private IEnumerator waitforPlaying(RecordSequence seq){
        while (seq.playing)
        {
            Debug.Log ("currently playing sequence: " + seq.playing);
            yield return new WaitForEndOfFrame ();
        }
        Debug.Log ("yup, I'm done here");
        StopCoroutine(waitRoutine);
    }
}
