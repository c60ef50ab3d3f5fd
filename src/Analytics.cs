/*
 * Reports app events to Adobe Mobile analytics. It sets the SDK context on wake and collects
 * lifecycle data while the component is enabled and the app is running. It sends an app_start
 * action once. An app_heartbeat action goes out every 30 seconds from a coroutine, which is
 * stopped on disable or pause and restarted on enable or resume. Every action goes through
 * TrackAction, which tags it with the device's unique identifier.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.adobe.mobile;
public class Analytics : MonoBehaviour {

    #region VARIABLES
    #endregion

    #region INIT
    void Awake () {
        Debug.LogSpam ("SET CONTEXZT");
        ADBMobile.SetContext ();
    }

    void OnEnable () {
        ADBMobile.CollectLifecycleData ();
        // The first enable comes before Start, which makes the wait and starts the first heartbeat.
        if (heartbeatWait != null) {
            heartbeatCoroutine = StartCoroutine (AppStillAliveCoroutine ());
        }
    }

    /// <summary>
    /// One wait object, reused by every loop of the heartbeat coroutine.
    /// </summary>
    WaitForSeconds heartbeatWait;
    /// <summary>
    /// Handle of the running heartbeat, kept so that disable and pause can stop it.
    /// </summary>
    Coroutine heartbeatCoroutine;

    void Start () {
        heartbeatWait = new WaitForSeconds (30f);
        heartbeatCoroutine = StartCoroutine (AppStillAliveCoroutine());
        TrackAction ("app_start", null);
    }

    /// <summary>
    /// Sends a heartbeat carrying the seconds since startup, then another every 30 seconds.
    /// </summary>
    IEnumerator AppStillAliveCoroutine () {
        while (true) {
            Dictionary<string, object> data = new Dictionary<string, object>(); 
            data.Add ("time_since_app_startup", Time.realtimeSinceStartup.ToString ());
            TrackAction ("app_heartbeat", data);
            yield return heartbeatWait;
        }
    }

    void OnDisable () {
        ADBMobile.PauseCollectingLifecycleData ();
        if (heartbeatCoroutine != null) {
            StopCoroutine (heartbeatCoroutine);
        }
    }

    void OnApplicationPause (bool pauseStatus) {
        if (pauseStatus) {
            ADBMobile.PauseCollectingLifecycleData ();
            if (heartbeatCoroutine != null) {
                StopCoroutine (heartbeatCoroutine);
            }
        }else {
            ADBMobile.CollectLifecycleData ();
            heartbeatCoroutine = StartCoroutine (AppStillAliveCoroutine());
        }
    }
    #endregion

    #region FUNCTIONALITY
    /// <summary>
    /// Adds tracking_id to the caller's own dictionary, so a dictionary that already holds that key
    /// makes Add throw. With null, a fresh dictionary is used.
    /// </summary>
    public static void TrackAction (string actionName, Dictionary<string, object> data = null) {
        if (data==null) {
            data = new Dictionary<string, object>();
        }
        data.Add ("tracking_id", SystemInfo.deviceUniqueIdentifier);
        Debug.LogSpam ("OMNITURE: "+actionName+" "+data.ToString ());
        ADBMobile.TrackAction (actionName, data);
    }
    #endregion
}
