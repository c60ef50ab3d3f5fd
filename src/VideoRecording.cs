/*
 * Records a story as video in one of two ways, chosen from the Android version. On the newer
 * platform a native plugin records the screen, and a callback moves the result into the persistent
 * data folder. On the older one, ScreenshotRecord captures frames, and on stop the plugin encodes
 * them with an audio list into an mp4. StartRecording and StopRecording are paired by the
 * recording flag, and the callback classes receive the plugin's results from the Java side.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class VideoRecording
{
    /// <summary>
    /// Guards against starting twice or stopping without a start; both methods do nothing when the
    /// flag is already in the requested state.
    /// </summary>
    bool recording;

    public Text m_version;

    public iVidCapPro vid;

    bool initialisedAndroid;
    string folder;

    /// <summary>
    /// On the older platform the plugin dependencies are initialised at construction.
    /// initialisedAndroid belongs to the instance, so each new VideoRecording calls the plugin
    /// again.
    /// </summary>
    public VideoRecording()
    {
        vid = Object.FindObjectOfType<iVidCapPro>();

        var currentOS = UnityEngine.SystemInfo.operatingSystem;
        var plat = AndroidPlatformCheck.GetPlatform(currentOS);

        if (plat == AndroidPlatformCheck.Platform.pre_5)
        {
            if (!initialisedAndroid)
            {

                AndroidJavaObject currentActivity = null;
                if (currentActivity == null)
                {
                    using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                    {
                        currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");

                        currentActivity.Call("initialisePluginDependencies", new AndroidPluginInitialiseCallback());
                    }
                }
                initialisedAndroid = true;
            }
        }
    }

    public void StartRecording()
    {
        if (recording == false)
        {
            Debug.Log("Begin video record");

            Debug.Log("Call Android video recording software");
            var currentOS = UnityEngine.SystemInfo.operatingSystem;
            var plat = AndroidPlatformCheck.GetPlatform(currentOS);

            if (plat == AndroidPlatformCheck.Platform.post_5)
            {
                Debug.Log("ENTER recordNativeVideo");
                // The video path is written into the story metadata and saved before recording
                // starts, because AndroidPluginPostFiveCallback.onSuccess reads it to decide where
                // to copy the finished file. For example, a story path reduced to "abc" gives
                // "abc.mp4".
                string finalFilepath = Singleton<RecordSequence>.Instance.currentStoryFilepath;
                finalFilepath = StoryDataManager.GetFilenameForPath(finalFilepath);
                Singleton<RecordSequence>.Instance.currentStoryMetadata.videoFilepath = finalFilepath + ".mp4";
                Singleton<RecordSequence>.Instance.SaveStory();

                AndroidJavaObject currentActivity = null;

                using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                {
                    currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");

                    currentActivity.Call("startNativeRecording");
                }
            }

            if (plat == AndroidPlatformCheck.Platform.pre_5)
            {
                folder = StoryDataManager.GetFilenameForPath(Singleton<RecordSequence>.Instance.currentStoryFilepath);

                ScreenshotRecord recorder = Singleton<ScreenshotRecord>.Instance;
                // Capture uses the recording frame rate and scale from Config; StopRecording
                // switches back to the normal values before stopping.
                recorder.SetFPS(Singleton<Config>.Instance.m_recordingFrameRate.ToString());
                recorder.SetScale(Singleton<Config>.Instance.m_recordingScreenPercentage);
                recorder.StartRecording();
            }
            recording = true;
        }
    }

    public void StopRecording()
    {
        if (recording == true)
        {
            Debug.Log("Android found");

            var currentOS = UnityEngine.SystemInfo.operatingSystem;
            var plat = AndroidPlatformCheck.GetPlatform(currentOS);

            if (plat == AndroidPlatformCheck.Platform.post_5)
            {
                AndroidJavaObject currentActivity = null;

                using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                {
                    currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");

                    currentActivity.Call("stopNativeRecording", new AndroidPluginPostFiveCallback());
                }
            }
            
            // On the older platform no video exists yet at this point: frames and audio are handed
            // to processRecordedFrames, which reports back through AndroidPluginCallback.
            if (plat == AndroidPlatformCheck.Platform.pre_5)
            {
                ScreenshotRecord recorder = Singleton<ScreenshotRecord>.Instance;
                recorder.SetFPS(Singleton<Config>.Instance.m_frameRate.ToString());
                recorder.SetScale(Singleton<Config>.Instance.m_screenPercentage);
                recorder.StopRecording();

                AndroidJavaObject currentActivity = null;

                using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                {
                    currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");

                    // The audio list must be built before the call, since its path is passed to
                    // the plugin.
                    var audioListPath = BuildAudioListFile();
                    string finalFilepath = StoryDataManager.GetFilenameForPath(Singleton<RecordSequence>.Instance.currentStoryFilepath);
                    Singleton<RecordSequence>.Instance.currentStoryMetadata.videoFilepath = finalFilepath + ".mp4";
                    Singleton<RecordSequence>.Instance.SaveStoryName(Singleton<RecordSequence>.Instance.currentStoryMetadata.name); //save the story but with a new filepath for the video filepath
                    Debug.LogSpam("FPS FOR THE FPS GOD!: " + Singleton<Config>.Instance.m_frameRate);
                    Debug.LogSpam("RECORDING FPS FOR THE RECORDING FPS THRONE! " + Singleton<Config>.Instance.m_recordingFrameRate);
                    // The arguments are the folder holding the frames, the numbered file pattern
                    // "%d.png", the audio list, the output path persistentDataPath/<name>.mp4 and
                    // the recording frame rate as a string.
                    currentActivity.Call("processRecordedFrames", Application.persistentDataPath, "%d.png", audioListPath, Application.persistentDataPath + "/" + finalFilepath + ".mp4", Singleton<Config>.Instance.m_recordingFrameRate.ToString(), new AndroidPluginCallback());
                    Debug.Log(Application.persistentDataPath);
                }
            }
            recording = false;
        }
    }

    /// <summary>
    /// Writes a text list of the audio files to join, one "file &lt;path&gt;" line each: the intro,
    /// then each sequence's audio in story order, then the outro without a trailing newline. With
    /// two sequences the file has four lines. Any old list is deleted first, because AppendAllText
    /// would otherwise add to it.
    /// </summary>
    string BuildAudioListFile()
    {
        string filePath = Path.Combine(Application.persistentDataPath, "audio.txt");

        Debug.Log("building audio textfile. path = " + filePath);

        Debug.Log("check if it exists already");

        if (File.Exists(filePath))
        {
            Debug.Log("it does! DELETE IT WITH FIRE");
            File.Delete(filePath);
        }

        // Intro_01.wav and Outro_01.wav are the copies that Startup places in the persistent data
        // path on the older platform.
        string intro = Path.Combine(Application.persistentDataPath, "Intro_01.wav");

        File.AppendAllText(filePath, "file " + intro + System.Environment.NewLine);

        Debug.Log("loop through our sequences.");
        for (int i = 0; i < Singleton<RecordSequence>.Instance.currentStory.objects.Count; i++)
        {
            Sequence seq = Singleton<RecordSequence>.Instance.currentStory.objects[i];
            Debug.Log("sequence index = " + seq.sequenceIndex);
            var path = Path.Combine(Application.persistentDataPath, seq.audioFilename);

            Debug.Log("appending to our audio text file");
            Debug.Log("file " + path + System.Environment.NewLine);
            File.AppendAllText(filePath, "file " + path + System.Environment.NewLine);
        }

        string outro = Path.Combine(Application.persistentDataPath, "Outro_01.wav");
        File.AppendAllText(filePath, "file " + outro);

        return filePath;
    }
}

/// <summary>
/// The base constructor names the Java callback interface; the plugin calls onSuccess and onError
/// by name, so those method names and their string parameters must stay as they are.
/// </summary>
class AndroidPluginPostFiveCallback : AndroidJavaProxy
{
    public string folder;

    public AndroidPluginPostFiveCallback() : base("com.milazo.android.ppg.PluginCallback")
    { }

    public void onSuccess(string videoPath)
    {
        Debug.LogSpam("ENTER callback onSuccess: " + videoPath);
        var ourVideoFilename = Singleton<RecordSequence>.Instance.currentStoryMetadata.videoFilepath;

        Debug.LogSpam("SUCCESS - our own video filename is " + ourVideoFilename);

        string ourVideoPath = Path.Combine(Application.persistentDataPath, ourVideoFilename);


        // Copies the native file over any existing file at the story's video path, then deletes
        // the native original; when the native file is missing, nothing happens.
        if (File.Exists(videoPath)) //if our native vidpath exists then move it into our own folders
        {
            File.Copy(videoPath, ourVideoPath, true);

            Debug.LogSpam("SUCCESS - our own video path is " + videoPath);

            if (File.Exists(videoPath))
            {
                File.Delete(videoPath);
            }
        }
    }

    public void onError(string errorMessage)
    {
        Debug.Log("ENTER callback onError: " + errorMessage);
    }
}

/// <summary>
/// Used for the startup test recording, whose output is not kept: a successful result file is
/// simply deleted.
/// </summary>
class AndroidPluginPostFiveInitialRecordCallback : AndroidJavaProxy
{
    public string folder;

    public AndroidPluginPostFiveInitialRecordCallback() : base("com.milazo.android.ppg.PluginCallback")
    { }

    public void onSuccess(string videoPath)
    {
        Debug.LogSpam("ENTER callback onSuccess: " + videoPath);

        if (File.Exists(videoPath)) //if our native vidpath exists then delete it
        {
          
            Debug.LogSpam("SUCCESS - our own video path is " + videoPath);

            File.Delete(videoPath);
            
        }
        else
        {
            Debug.LogSpam("Failure, no filepath found");
        }
    }

    public void onError(string errorMessage)
    {
        Debug.LogSpam("ENTER callback onError: " + errorMessage);
    }
}

/// <summary>
/// Only logs the outcome of plugin initialisation.
/// </summary>
class AndroidPluginInitialiseCallback : AndroidJavaProxy
{
    public AndroidPluginInitialiseCallback() : base("com.milazo.android.ppg.PluginCallback")
    { }

    public void onSuccess(string videoPath)
    {
        Debug.Log("successful plugin initialisation - " + videoPath);
    }

    public void onError(string errorMessage)
    {
        Debug.Log("error during plugin initialisation! - " + errorMessage);
    }
}


class AndroidPluginCallback : AndroidJavaProxy
{
	public string folder;

	public AndroidPluginCallback() : base("com.milazo.android.ppg.PluginCallback")
	{ }

	/// <summary>
	/// Screenshots are cleaned up on both success and error, so captured frames are removed
	/// whichever way encoding ends.
	/// </summary>
	public void onSuccess(string videoPath)
	{
		Debug.LogSpam("ENTER callback onSuccess: " + videoPath);
		Singleton<ScreenshotRecord>.Instance.CleanupScreenshots();
	}

	public void onError(string errorMessage)
	{
		Debug.LogSpam("ENTER callback onError: " + errorMessage);
		Singleton<ScreenshotRecord>.Instance.CleanupScreenshots();
	}
}
