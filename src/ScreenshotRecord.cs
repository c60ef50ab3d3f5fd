/*
 * Takes screenshots at a set rate and deletes them again later. OnEnable stores the screen
 * resolution as the base that SetScale multiplies. SetFPS turns a rate into a capture interval.
 * While recording, LateUpdate accumulates frame time and, once the interval is reached, captures a
 * numbered PNG and stores its path. CleanupScreenshots uses those paths to delete the files.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class ScreenshotRecord : Singleton<ScreenshotRecord>
{
    float m_scale;
    Vector2 startScale;
    Vector2 currentScale;

    float timer;
    float timeout;
    float deltaTime;
    int currentShot = 0;

    bool recording;

    List<string> m_filepaths;

    void OnEnable()
    {
        startScale.x = Screen.currentResolution.width;
        startScale.y = Screen.currentResolution.height;
        currentScale = startScale;
    }
    public void SetFPS(string fps)
    {
        // Convert.ToInt32 throws FormatException for non-integer text such as "29.97". For
        // example, "24" gives an interval of about 0.0417 s, while "0" gives an infinite interval,
        // so no shot is ever taken.
        float fpsFloat = System.Convert.ToInt32(fps);
        timeout = 1 / fpsFloat;
		Screen.SetResolution(Mathf.CeilToInt(currentScale.x), Mathf.CeilToInt(currentScale.y), true);
    }
    public void SetScale(float scale)
    {
        // For example, a scale of 0.5 on 1920x1080 requests 960x540; CeilToInt rounds fractional
        // sizes up.
        currentScale.x = startScale.x * scale;
        currentScale.y = startScale.y * scale;
        
		Screen.SetResolution(Mathf.CeilToInt(currentScale.x), Mathf.CeilToInt(currentScale.y), true);
    }


    public void ToggleRecord(){
        if (recording)
        {
            StopRecording();
        }

        else
        {
            StartRecording();
        }
    }
    public void StartRecording()
    {
        recording = true;
        m_filepaths = new List<string>();
    }
    public void StopRecording()
    {
        recording = false;
    }


    void LateUpdate()
    {
        if (recording)
        {
            // With timeout still at 0, a shot is taken every frame. The frame that takes a shot
            // adds no time.
            if (timer < timeout)
            {
               timer +=  Time.deltaTime;
            }
            else
            {
                // currentShot is not reset by StartRecording, so file numbering continues across
                // recordings.
                var filepath = Application.persistentDataPath + "/" + currentShot.ToString() + ".png";
                ScreenCapture.CaptureScreenshot(currentShot.ToString() + ".png");
                m_filepaths.Add(filepath);
                currentShot++;                
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Does nothing before the first recording. After deleting the files, it drops the list, so a
    /// new StartRecording is needed before further captures.
    /// </summary>
    public void CleanupScreenshots()
    {
        if (m_filepaths == null)
        {
            return;
        }
        foreach(var filepath in m_filepaths)
        {
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
        }
        m_filepaths.Clear();
        m_filepaths = null;
    }
}
