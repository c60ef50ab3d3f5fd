/*
 * Singleton component holding tuning values set in the inspector. These cover asset caps, low-end
 * frame-rate and screen presets, sequence, stage, spawn, toolbar and audio settings, and the URLs
 * of downloadable data.
 */
using UnityEngine;

public class Config : Singleton<Config> {

    #region VARIABLES
    [Header ("AssetCaps")]
    public int m_maxCharacters;

    public int m_maxProps, m_maxEffects, m_maxFullScreenEffects;

    [Header ("LowEnd Presets")]
    public float m_screenPercentage;
    /// <summary>
    /// Range limits the inspector value to 1 through 60.
    /// </summary>
    [Range(1,60)]
    public int m_frameRate;
    public float m_recordingScreenPercentage;
    [Range(1,60)]
    public int m_recordingFrameRate;
    
    [Header ("Sequences")]
    public int m_maxSequences;
    public float m_maxSequenceTime;
    
    //age verify on videos
    public int m_minAge;
    
    public int m_maxStories = 8;
    
    public int m_maxNameLength = 70;


    [Header ("Stage Variables")]
    public Vector3 m_assetMaxDistance = new Vector3 (150,150,10);
    public float m_returnSpeed = 5;

    [Header ("Spawn Variables")]
    public float m_spawnOffset = 1;

    [Header ("StoreLink Controls")]
    public float m_timeToStore=3;

    [Header ("toolbar Presets")]
    public int m_maxYHeight = 6;
    public float m_autoScrollTime = 80f;
    public float m_minDragThreshold = 20;

    [Header ("AudioControls")]
    public float m_duckedMusicVolume = 0.4f;
    public float m_crossFadeTime = 0.2f;
    public float m_recordedAudioMultiplicationFactor = 15f;

    [Header ("URLs for updatable data")]
    public string m_localisationDataUrl = "http://cdn.example/app_dev/UI_Localisations.xml";
    /// <summary>
    /// StoreAndVideoLinkManager downloads this URL. It accepts a finished download only when the
    /// download's URL string equals this value exactly.
    /// </summary>
    public string m_storeLinkDataUrl = "http://cdn.example/app_dev/storymaker-config.xml";
    #endregion
}
