/*
 * Records, stores and replays keyframe animation of the spawned assets in one sequence, together
 * with voice audio, and saves whole stories through StoryDataManager. Record collects the
 * SpawnableAssets in the scene, and RecordFrameCoroutine samples each of them every frame against
 * an accumulated clock. StopRecord saves the story and starts playback at once. LoadSequence
 * clears the scene and respawns assets from the saved SequenceHolders, copying their keyframes.
 * PlaybackSequence drives PlayFrameCoroutine, which advances a clock and calls PlayFrame on each
 * asset. Other classes read the public recording, playing and loading flags to wait for these
 * steps. The serializable classes at the end form the saved tree: Story, then Sequence, then
 * SequenceHolder, then SequenceObject with its keyframes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecordSequence : Singleton<RecordSequence> {

    public delegate void d_recordSequence();
    /// <summary>
    /// Raised at the start and end of PlayFrameCoroutine.
    /// </summary>
    public static event d_recordSequence e_playbackFinished;
    public static event d_recordSequence e_playbackStarted;

	public List<SpawnableAsset> assetObjects;

    public StoryMetadata currentStoryMetadata;
    public Story currentStory;
	public Sequence currentSequence;

	[Range(24, 60)]
	public float fps = 30.0f;

	private Coroutine recordCoroutine, playCoroutine, loadRoutine;
	public bool recording, playing, loading;
	/// <summary>
	/// Recording length in seconds. It is accumulated while recording, set from a loaded sequence,
	/// and written into the current sequence on save.
	/// </summary>
	private float sequenceLength;
	private float currentPlaybackTime;

	public SequenceAudio audioHandler;

    public StoryDataManager dataManager;

    public string currentStoryFilepath;

    void Start() {
        audioHandler = gameObject.GetComponent<SequenceAudio>();
    }

    public iVidCapProAudio GetAudioForVidcap() {
        return audioHandler.GetAudioForVidcap();
    }

	void PopulateAssetList()
	{
		// FindObjectsOfType returns only active objects, so inactive assets are left out of the
		// recording.
		var assets = FindObjectsOfType<SpawnableAsset>();
		assetObjects = new List<SpawnableAsset>(assets);
		Debug.Log("assetObjects count (after populating) = " + assetObjects.Count);
	}

	void PrepareAssetsForRecording()
	{
		for (int i = 0; i < assetObjects.Count; i++)
		{
			var asset = assetObjects[i];
			asset.PrepareToRecord();
		}
	}

	public void Record()
	{
		// Calling Record while a recording is running stops it instead, so this method works as a
		// toggle.
		if (recording)
		{
			StopRecord();
			return;
		}

		PopulateAssetList();
		PrepareAssetsForRecording();

		recording = true;

		//start another routine to record frames at our recording rate
		if (AudioPermission.HasMicrophonePermission ())
		{
			audioHandler.StartRecordingAudio();
		}
		sequenceLength = 0.0f;
		recordCoroutine = StartCoroutine(RecordFrameCoroutine());
	}
	public IEnumerator RecordFrameCoroutine()
	{
		while (recording)
		{
			// Time is added before sampling, so the first keyframe sits at one frame's delta, for
			// example about 0.033 s at 30 fps, not at 0.
			sequenceLength += Time.deltaTime;

			for (int i = 0; i < assetObjects.Count; i++)
			{
				var asset = assetObjects[i];
				asset.RecordFrame(sequenceLength);
			}

			yield return new WaitForEndOfFrame();
		}

		// When StopRecord has already run, this call returns at its !recording guard.
		StopRecord();
		StopCoroutine(recordCoroutine);
	}
	public void StopRecord()
	{
		if (!recording)
		{
			return;
		}

		recording = false;
		// Audio is finished before SaveStory so that the recorded clip is already in the
		// AudioSource when PrepareAudioForSequenceSave writes it to disk.
		if (AudioPermission.HasMicrophonePermission ())
		{
			audioHandler.FinishRecordingAudio();
		}
        SaveStory();
		PlaybackSequence();
	}
	public Sequence AddNewStorySequence()
	{
		// The new index is the current sequence count. For example, a story with 2 sequences gets
		// a new sequence with index 2.
		Sequence tempSequence = new Sequence(Instance.currentStory.objects.Count);
		currentStory.objects.Add(tempSequence);
        Analytics.TrackAction("new_scene_added");
		return tempSequence;
	}
    /// <summary>
    /// Clears the scene, stops any stored load routine, then loads synchronously through
    /// LoadSequenceCoroutine.
    /// </summary>
    public void LoadSequence(Sequence seq, bool animates)
    {
	
		SceneObjectHandler.Instance.ClearGame();
		if (loadRoutine != null)
		{
			StopCoroutine(loadRoutine);
		}
		LoadSequenceCoroutine(seq, animates);
    }
    /// <summary>
    /// Runs synchronously despite its name, so loading is true only during this call. With a null
    /// sequence, it only clears loading.
    /// </summary>
    public void LoadSequenceCoroutine(Sequence seq, bool animates)
    {
        if (seq != null)
        {
            currentSequence = seq;
            sequenceLength = seq.sequenceLength;
			loading = true;

            float time = 0.5f;

            BackgroundManager.Instance.SetBackground(seq.backgroundId, animates);
			audioHandler.LoadAudioForSequence(seq);
            
			assetObjects = new List<SpawnableAsset>();
			if (seq.objects.Count == 0 && loadRoutine != null)
			{
				StopCoroutine(loadRoutine);
			}

            for (int i = 0; i < seq.objects.Count; i++)
            {
                var seqObj = seq.objects[i];

                // SpawnAssetByID creates the scene instance, and GetAssetByID fetches the source
                // entry that Initialise receives.
                var newObj = SceneObjectHandler.Instance.SpawnAssetByID(seqObj.prefabID);
                var sceneAssetObject = SceneObjectHandler.Instance.GetAssetByID(seqObj.prefabID);


				// Each asset is placed near (0, 0, 10) with up to ±0.2 of random offset on x and
				// z.
				Vector3 randomPosition = Vector3.zero;
				randomPosition.x += UnityEngine.Random.Range(-0.2f, 0.2f);
				randomPosition.z += UnityEngine.Random.Range(-0.2f, 0.2f);
				randomPosition.z += 10;
				newObj.transform.position = randomPosition;

				var asset = newObj.GetComponent<SpawnableAsset>();
				asset.data = seqObj;
				asset.Initialise(seqObj.prefabID, sceneAssetObject, animates);
				SceneObjectHandler.Instance.AddAsset(asset);

				assetObjects.Add(asset);

				UI_Emotion emoUI = newObj.GetComponent<UI_Emotion>();
				if (emoUI)
				{
					emoUI.SetEmote(seqObj.emoteID);
				}

                // Each child object is matched to a saved SequenceObject by id, and its frames are
                // copied into a new list. Children with no saved match keep whatever
                // m_sequenceObject they already had.
                for (int j = 0; j < asset.m_objects.Count; j++)
                {
                    var obj = asset.m_objects[j];
                    for (int k = 0; k < seqObj.objects.Count; k++)
                    {
                        var objHolder = seqObj.objects[k];
                        if (obj.m_id == objHolder.objectId)
                        {
                            obj.m_sequenceObject = new SequenceObject();
                            obj.m_sequenceObject.frames = new List<TransformKeyframe>();
                            for (int f = 0; f < objHolder.frames.Count; f++)
                            {
                                var kf = objHolder.frames[f];
                                obj.m_sequenceObject.frames.Add(kf);
                            }
                        }
                    }
                }
                time *= 0.8f;

                
            }
        }

		if (loadRoutine != null)
		{
			StopCoroutine(loadRoutine);
		}
		
		loading = false;
    }
    /// <summary>
    /// Only the current sequence is rebuilt from the live assets; other sequences keep their stored
    /// data. A null argument is replaced by a new local sequence, which cannot be current, so
    /// nothing is written.
    /// </summary>
    public void PrepareSequenceForSave(Sequence seq)
	{
		if (seq == null)
		{
			Debug.LogError("Trying to save a null sequence.");
			seq = new Sequence(Instance.currentStory.objects.Count);
		}

		if (seq == currentSequence)
		{
			seq.backgroundId = BackgroundManager.Instance.m_backgroundId;
			Debug.Log("<color=green>saving sequence length. it is " + sequenceLength + "</color>");
            Debug.Log("<color=green>our story file is " + currentStoryFilepath + "</color>");
            seq.sequenceLength = sequenceLength;
			// The holder list is rebuilt from scratch: each asset's Save runs before its data is
			// added.
			seq.objects = new List<SequenceHolder>();

			audioHandler.PrepareAudioForSequenceSave(seq);

			for (int i = 0; i < assetObjects.Count; i++)
			{
				var asset = assetObjects[i];
				asset.Save();
				seq.objects.Add(asset.data);
			}
		}
    }
	public void PlaybackSequence()
	{
		// Ignored while recording. If playback is already running, it is stopped and restarted
		// from time 0.
		if (recording)
		{
			return;
		}

		if (playing || playCoroutine != null)
		{
			StopCoroutine(playCoroutine);
			playCoroutine = null;
			playing = false;
		}

		//NOTE: we reset the objects in all sequenced assets here.
		//		during our first recording, the objects are in their last keyframe.
		for (int i = 0; i < assetObjects.Count; i++)
		{
			var asset = assetObjects[i];
			asset.PrepareToPlay();
		}

		playing = true;
		currentPlaybackTime = 0.0f;
		playCoroutine = StartCoroutine(PlayFrameCoroutine());

		audioHandler.Play();
	}
	public IEnumerator PlayFrameCoroutine()
	{
		if (e_playbackStarted != null)
        {
            e_playbackStarted();
        }
        UI_GameScreenHandler.Instance.HideAllUI();

        // Gives a half-second pause after the UI is hidden before the clock starts.
        yield return new WaitForSeconds(0.5f);

		// With no assets, playing is cleared at once and the frame loop below is skipped.
		if (assetObjects.Count == 0)
		{
			playing = false;
			Debug.Log(this + " has stopped playing");
			if (playCoroutine != null)
			{
				StopCoroutine(playCoroutine);
				playCoroutine = null;
			}
		}

		if (assetObjects.Count > 0)
			{
			// The first asset's end time sets the length for all assets. For example, if it ends
			// at 4 s, an asset with 6 s of keyframes is cut off at 4 s.
			while (currentPlaybackTime < assetObjects[0].GetEndTime())
			{
                // An open emote UI is cancelled on every frame of playback.
                if (Pointer.Instance.m_hasEmoteUI)
                {
                    Pointer.Instance.CancelEmoteUI();
                }

                currentPlaybackTime += Time.deltaTime;
				for (int i = 0; i < assetObjects.Count; i++)
				{
					var asset = assetObjects[i];
					asset.PlayFrame(currentPlaybackTime);
				}

				yield return new WaitForEndOfFrame();
			}
		}

        if (e_playbackFinished != null)
        {
            e_playbackFinished();
        }

        for (int i = 0; i < assetObjects.Count; i++)
		{
			var asset = assetObjects[i];
			asset.FinishPlaying();
		}

		playing = false;
		Debug.Log(this + " has stopped playing");
		if (playCoroutine != null)
		{
			StopCoroutine(playCoroutine);
			playCoroutine = null;
		}
	}
	/// <summary>
	/// Stops the coroutine but keeps currentPlaybackTime, so ResumeSequence continues from the same
	/// point.
	/// </summary>
	public void PauseSequence()
	{
		if (playing)
		{
			audioHandler.Pause();
			if (playCoroutine != null)
			{
				StopCoroutine(playCoroutine);
				playCoroutine = null;
			}
			playing = false;
		}
	}
	/// <summary>
	/// Starts PlayFrameCoroutine again from the stored time, so e_playbackStarted fires again and
	/// the 0.5 second wait repeats.
	/// </summary>
	public void ResumeSequence()
	{
		if (!playing)
		{
			playing = true;
			playCoroutine = StartCoroutine(PlayFrameCoroutine());

			audioHandler.Resume();
		}
	}
	/// <summary>
	/// Poses every asset at the given time in seconds without moving the playback clock.
	/// </summary>
	public void PlaySequenceFrame(float frame)
	{
		for (int i = 0; i < assetObjects.Count; i++)
		{
			var asset = assetObjects[i];
			asset.PlayFrame(frame);
		}
	}
	public bool IsCurrent(Sequence seq)
	{
		if (seq == currentSequence)
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// The Story constructor always adds sequence 0, so objects[0] exists here.
	/// </summary>
	public void CreateNewStory()
	{
        if (dataManager == null) {
            dataManager = new StoryDataManager();
        }
		currentStory = new Story();
        currentStoryMetadata = new StoryMetadata();
		currentSequence = currentStory.objects[0];
        currentStoryFilepath = dataManager.FindFirstUnusedStoryFilepath();
        Debug.Log("<color=purple>new story! path = " + currentStoryFilepath + "</color>");
	}
    /// <summary>
    /// The metadata is loaded before the null check. If the story fails to load, a new story
    /// replaces it.
    /// </summary>
    public void BeginStoryLoad(string filepath, bool introAnim)
    {
        if (dataManager == null) {
            dataManager = new StoryDataManager();
        }
        currentStory = dataManager.LoadStory(filepath);

        currentStoryMetadata = dataManager.LoadStoryMetadataForStorypath(filepath);
        if (currentStory == null) {
            Debug.Log("<color=red>could not load story</color>, starting a new one");
            CreateNewStory();
            return;
        }
        currentStoryFilepath = filepath;

        // Sorting uses Sequence.CompareTo, so objects[0] becomes the sequence with the lowest
        // index.
        currentStory.objects.Sort();
        Debug.Log ("load story - name = " + currentStoryMetadata.name);

        if (currentStory != null)
        {
            Debug.Log("loading story - it has " + currentStory.objects.Count + " sequences in it");
            currentSequence = currentStory.objects[0];
			if (currentSequence != null)
			{
				LoadSequenceCoroutine(currentSequence, introAnim);
			}
        }
        else
        {
            CreateNewStory();
        }
    }
    /// <summary>
    /// Looks only at the first holder of the first sequence that has any, and returns true when
    /// that holder's first object has more than one keyframe.
    /// </summary>
    private bool CheckForExistingStory()
    {
        for (int i = 0; i < currentStory.objects.Count; i++)
        {
            var seq = currentStory.objects[i];
            for (int j = 0; j < seq.objects.Count; j++)
            {
                var assetObject = seq.objects[j];
                if (assetObject.objects[0].frames.Count > 1)
                    return true;
                else
                    return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Every sequence is passed to PrepareSequenceForSave, but only the current one is rebuilt. The
    /// background of the sequence with index 0 becomes the preview. If no path is set and none is
    /// free, the method returns without saving.
    /// </summary>
    public void SaveStory()
    {
        for (int i = 0; i < currentStory.objects.Count; i++)
        {
            var seq = currentStory.objects[i];
            PrepareSequenceForSave(seq);
            if (seq != null && seq.sequenceIndex == 0) {
                currentStoryMetadata.previewBackgroundId = seq.backgroundId;
            }
        }
        if (dataManager == null) {
            dataManager = new StoryDataManager();
        }
        if (string.IsNullOrEmpty(currentStoryFilepath)) {
            string firstUnusedFilepath = dataManager.FindFirstUnusedStoryFilepath();
            if (firstUnusedFilepath == null) {
                Debug.Log("<color=red>WE RAN OUT OF UNUSED FILEPATHS - CANNOT SAVE</color>");
                return;
            }
            currentStoryFilepath = firstUnusedFilepath;
            Debug.Log("<color=blue>just got filepath " + currentStoryFilepath + "</color>");
        }

        Debug.Log("<color=blue>saving for filepath " + currentStoryFilepath + "</color>");
        dataManager.SaveStoryForFilepath(currentStory, currentStoryMetadata, currentStoryFilepath);
    }
    /// <summary>
    /// Needs a loaded story and a path. It rewrites the whole story file with the new name in its
    /// metadata.
    /// </summary>
    public void SaveStoryName(string storyName) {
        if (currentStory == null || currentStoryFilepath == null) {
            return;
        }
        currentStoryMetadata.name = storyName;
        if (dataManager == null) {
            dataManager = new StoryDataManager();
        }
        dataManager.SaveStoryForFilepath(currentStory, currentStoryMetadata, currentStoryFilepath);
        Debug.Log ("save story - name = " + currentStoryMetadata.name);
    }
}

/// <summary>
/// A new story always starts with one empty sequence, index 0.
/// </summary>
[System.Serializable]
public class Story
{
    public List<Sequence> objects;

    public Story()
    {
        objects = new List<Sequence>();
        Sequence zero = new Sequence(0);
        objects.Add(zero);
    }
}

[System.Serializable]
public class Sequence : System.IComparable<Sequence>
{
    public List<SequenceHolder> objects;
    public float sequenceLength;
    public int backgroundId;
    public bool hasBeenRecorded;
    public string imageFilename;
    public int sequenceIndex;
    public string audioFilename;

    public Sequence(int index)
    {
		objects = new List<SequenceHolder>();
		sequenceLength = 0.0f;
        backgroundId = 0;
        sequenceIndex = index;
    }

    /// <summary>
    /// Orders sequences by sequenceIndex; a null other sorts before this one.
    /// </summary>
    public int CompareTo(Sequence other)
    {
        if (other == null)
            return 1;

        return this.sequenceIndex.CompareTo(other.sequenceIndex);
    }
}

/// <summary>
/// The saved state of one spawned asset: its prefab and emote ids, keyframes for each child object,
/// and incidental keyframes.
/// </summary>
[System.Serializable]
public class SequenceHolder
{
    public string name;
    public List<SequenceObject> objects;
    public int prefabID, emoteID;
    public List<IncidentalKeyframe> incidentals;
}

[System.Serializable]
public class SequenceObject
{
    public string name;
    public int objectId;
    public List<TransformKeyframe> frames;
}

[System.Serializable]
public class TransformKeyframe
{
    /// <summary>
    /// Seconds on the recording clock kept by RecordSequence.
    /// </summary>
    public float time;
    public SerializableVector3 vector;
}

[System.Serializable]
public class IncidentalKeyframe
{
    public float time;
    public int emoteId;
}
