using UnityEngine;

// Records voice within the game, then hands back the recorded clip for playback.

public class VoiceScript
{
    /// <summary>
    /// Records a microphone clip per scene, capped at the configured max sequence time, halved on
    /// low quality devices.
    /// </summary>
    private AudioSource audioSource;
    private AudioClip recordedClip;
    private bool recording;

    public VoiceScript() { }
 
    public void StartRecord()
    {
        if (recording == false)
        {
            float recordLength = Singleton<Config>.Instance.m_maxSequenceTime;
            
            
            if (StartupQuality.m_lowQuality)
                recordLength /= 2;

            // throw out previous data
            recordedClip = Microphone.Start(null, false, (int)recordLength, 22050);
            recording = true;
        }
    } 
    
   
    public void FinishRecord()
    {
        if (recording == true)
        {
            // trim it to the length recorded
            int recLength = Microphone.GetPosition(null);

            Microphone.End(null); // Stop the audio recording
            recording = false;

            // Nothing was recorded, so the previous clip is kept.
            if (recLength == 0)
            {
                return;
            }
            float[] data = new float[recLength * recordedClip.channels];
            recordedClip.GetData(data, 0); //get the data from the original clip

            // The new clip holds only the recorded sample count, so the untouched tail of the full
            // buffer is dropped. It is created mono at the same rate.
            AudioClip actualClip = AudioClip.Create("name", recLength, 1, 22050, false);
            actualClip.SetData(data, 0); //set the new clip data

            Object.Destroy(recordedClip); // the full microphone buffer is no longer needed
            recordedClip = actualClip; //set the OG clip to the new clip
        }
    }

    public AudioClip GetClip()
    {
        return recordedClip;
    }
}
