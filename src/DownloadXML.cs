using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a text file and hands it, with its url, to every DownloadEvent handler.
/// </summary>
public class DownloadXML : Singleton<DownloadXML> {

    public delegate string d_download(string data, string url);
    public static event d_download DownloadEvent;

    public void StartDownload(string url)
    {
        StartCoroutine(Download(url));
    }

    /// <summary>
    /// A failed download is logged and raises no event.
    /// </summary>
    IEnumerator Download(string url)
    {
        Debug.LogSpam("Downloading " + url);
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Download of " + url + " failed: " + www.error);
        }
        else if (DownloadEvent != null)
        {
            DownloadEvent(www.text, url);
        }
        www.Dispose();
    }
}
