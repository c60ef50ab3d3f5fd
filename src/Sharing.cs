/*
 * Copies a video from the app's persistent data folder into the Android public Movies folder and
 * asks the media scanner to index it so it appears in the device gallery. The Movies path is read
 * from android.os.Environment through JNI calls.
 */
using UnityEngine;
using System.IO;
using System.Runtime.InteropServices;

public class Sharing
{
    [DllImport("__Internal")]
    private static extern bool SaveToCameraRoll(string url);

    /// <summary>
    /// copy from Unity internal app directory to Camera Roll.
    /// filepath is relative path from internal directory.
    /// you can specify internal directory with Application.persistentDataPath.
    /// </summary>
    public bool CopyVideoToCameraRoll(string filepath)
    {
        //DIRECTORY_MOVIES Storage Path "storage/emulated/0/Movies"
        // save to external storage directory
        string path = string.Empty;
       
        path = GetAndroidExternalStoragePath();

        // The same relative path is used on both sides: for "clip.mp4",
        // persistentDataPath/clip.mp4 is copied to Movies/clip.mp4.
        string galleryPath = Path.Combine(path, filepath);
        string sourcePath = Path.Combine(Application.persistentDataPath, filepath);

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        if (File.Exists(sourcePath))
        {
            Debug.Log("copying from " + sourcePath + " to " + galleryPath);
            // Overwrites any existing gallery file of the same name.
            File.Copy(sourcePath, galleryPath, true);
        }

        // Success is judged by the destination, so a gallery file already present counts as
        // success even when the source is missing.
        if (!File.Exists(galleryPath))
        {
            Debug.Log("file not exist at " + galleryPath);
            return false;
        }

        using (AndroidJavaClass classPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = classPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext"))
        using (AndroidJavaClass classScanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
        using (AndroidJavaClass classEnv = new AndroidJavaClass("android.os.Environment"))
        using (AndroidJavaObject objEnv = classEnv.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
        {
            Debug.Log("search path : " + galleryPath);
            // scanFile is called with no MIME types and no completion listener, and the method
            // returns true without waiting for the scan to finish.
            classScanner.CallStatic("scanFile", context, new string[] { galleryPath }, null, null);
        }

        return true;
    }

    string GetAndroidExternalStoragePath()
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("android.os.Environment"))
            {
                string path = jc.GetStatic<string>("DIRECTORY_MOVIES");
                AndroidJavaObject externalStorageDirectory = jc.CallStatic<AndroidJavaObject>("getExternalStoragePublicDirectory", path);
                string direcStr = externalStorageDirectory.Call<string>("getAbsolutePath");
                return direcStr;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            // Any Java exception during the lookup is logged and turned into a null path.
            return null;
        }
        
    }
}
