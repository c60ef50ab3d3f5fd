using UnityEngine;

/// <summary>
/// Starts the intro video as soon as the object starts.
/// </summary>
public class UI_IntroVideo : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        FullScreenVideoPlayer.PlayOnlineVideo("http://videos.example/intro/intro.mp4");
	}
	

}
