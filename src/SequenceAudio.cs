/*
 * Handles the voice audio of a sequence for RecordSequence: loading a saved WAV, recording from
 * the microphone, saving to disk and playback. LoadAudioForSequence reads the file from persistent
 * data through WWW and assigns it to the AudioSource. StartRecordingAudio and FinishRecordingAudio
 * drive a VoiceScript and put its clip on the source. PrepareAudioForSequenceSave writes that clip
 * as a WAV and records the filename in the sequence.
 */
using UnityEngine;

public class SequenceAudio : MonoBehaviour
{
    VoiceScript voiceRecorder;

    public AudioSource audioSource;
    public iVidCapProAudio vidcapAudio;

    public AudioListener audioListener;
    public UI_SwitchableScreen permissionErrorPopup;
    void Start()
    {
        voiceRecorder = new VoiceScript();
    }

    public iVidCapProAudio GetAudioForVidcap()
    {
        Debug.Log ("VIDCAPAUDIO = " + vidcapAudio);
        return vidcapAudio;
    }

    /// <summary>
    /// When the sequence has no audio filename, the AudioSource keeps its previous clip.
    /// </summary>
    public void LoadAudioForSequence(Sequence seq)
    {
        if (seq.audioFilename != null)
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, seq.audioFilename);

            WWW www = new WWW("file://" + path);
            //wait for file to load
            while (!www.isDone)
            {
                if (www.error != null)
                {
                    break;
                }
            }
            if (www.error != null) { 
                www.Dispose();
                return;
            }
            Debug.LogSpam("checking path at:  " + path);
            if (path != System.String.Empty)
            {
                AudioClip _clip = www.audioClip;
                if (_clip != null)
                {
                    Debug.LogSpam("clip frequency:  " + _clip.frequency);
                    Debug.LogSpam("clip length:  " + _clip.length);
                    Debug.LogSpam("clip name:  " + _clip.name);
                    // A clip is used only when it has samples; an AudioSource is added on demand
                    // if none is set.
                    if (_clip.samples > 0)
                    {
                        Debug.LogSpam("clip samples:  " + _clip.samples);
                        if (audioSource == null)
                        {
                            audioSource = gameObject.AddComponent<AudioSource>();
                        }
                        audioSource.clip = _clip;
                    }
                }
            }
            www.Dispose();
        }
    }

    public void StartRecordingAudio()
    {
        // If permission has not yet been granted right after the request, the popup opens and no
        // recording starts.
        AudioPermission.RequestMicrophonePermission();
        if (!AudioPermission.HasMicrophonePermission())
        {
            permissionErrorPopup.Open();
            return;
        }

        voiceRecorder.StartRecord();
    }
    public void FinishRecordingAudio()
    {
        // The recorded clip replaces whatever clip the source held.
        voiceRecorder.FinishRecord();
        audioSource.clip = voiceRecorder.GetClip();
    }
    public void PrepareAudioForSequenceSave(Sequence seq)
    {
        if (audioSource != null)
        {
            AudioClip _clip = audioSource.clip;
            if (_clip)
            {
                // The name is GetFilenameForPath of the story path plus "_audio_", the sequence
                // index and ".wav", so index 2 ends in "_audio_2.wav". LoadAudioForSequence later
                // joins this name with persistentDataPath.
                string fn = StoryDataManager.GetFilenameForPath(RecordSequence.Instance.currentStoryFilepath);
                fn = fn + "_audio_" + seq.sequenceIndex + ".wav";
                SavWav.Save(fn, _clip);
                seq.audioFilename = fn;

                Debug.Log ("save audio filename = " + seq.audioFilename);
            }
        }
    }
    public void Play()
    {
        // Volume is reset to full on each playback start.
        audioSource.volume = 1;
        audioSource.Play();
    }
    public void Pause()
    {
        audioSource.Pause();
    }
    public void Resume()
    {
        audioSource.UnPause();
    }

}
