using System;
using UnityEngine;

public class FullScreenVideoPlayer 
{
    //MP4 files, H.264 encoding, no larger than 1280×720, with an aspect ratio no larger then 
    //2:1. Note, on iPhone, video file sizes have to be less than the amount of available RAM or the video 
    //deosn't play.

    public static void PlayOnlineVideo(string url)
    {
        if(url.ToLower().StartsWith("http://")==false && url.ToLower().StartsWith("https://")==false)
        {
            url = "https://"+url;
        }
                
        // When offline, nothing plays and nothing is reported.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Debug.Log("<color=red>TODO: do we want to restrict online video playback to wifi only?</color>");
            
            PlayVideo(url);
        }
    }
    
    public static void PlayVideo(string path)
    {
        Handheld.PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full);    
    }  

    public static void PlayIntroVideo()
    {
        Debug.Log("Playing intro video");
        // Low quality mode skips the intro. Hidden mode shows no controls.
        if(StartupQuality.m_lowQuality == true){ return;}
        Handheld.PlayFullScreenMovie("Intro_video_1.mp4", Color.black, FullScreenMovieControlMode.Hidden);
    }

}
