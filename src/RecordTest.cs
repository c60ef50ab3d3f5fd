/*
 * Moves one object toward a target while the frame rate is pinned at 30 fps, then restores the
 * previous settings. TestRecord saves vSyncCount and targetFrameRate, overrides them and resets
 * the counters. LateUpdate then lerps the object over 10 seconds of accumulated delta time until
 * 300 frames have passed.
 */
using UnityEngine;

public class RecordTest : MonoBehaviour {

    public GameObject objectToMove;
    Vector2 originalPosition;
    public Vector2 targetPosition;
    float timePassed;
    int vSyncCount, frameTarget;
    int currentFrame;
    bool recording = false;

    public void TestRecord()
    {
        // The old values are kept so LateUpdate can restore them when the run ends.
        vSyncCount = QualitySettings.vSyncCount;
        frameTarget = Application.targetFrameRate;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 30;
        currentFrame = 0;
        timePassed = 0;
        originalPosition = objectToMove.transform.position;        
        recording = true;        
    }
    
	void LateUpdate ()
    {
        if (recording)
        {
            var filename = currentFrame.ToString() + ".png";           
            timePassed += Time.deltaTime;
            currentFrame++;
            Debug.Log(currentFrame);
            // The counter is checked after it is incremented, so the object moves on 299 frames.
            // At 30 fps that is about 10 s, which matches the division by 10 in the lerp.
            if (currentFrame < 300)
            {                
                Debug.Log("timepassed " + timePassed);
                objectToMove.transform.position = Vector3.Lerp(originalPosition, targetPosition, timePassed / 10);
            }
            
            else
            {
                recording = false;
                QualitySettings.vSyncCount = vSyncCount;
                Application.targetFrameRate = frameTarget;
                Debug.Log(Application.persistentDataPath);
                return;
            }
        }
    }
}
