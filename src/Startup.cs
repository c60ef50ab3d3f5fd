/*
 * Drives the app's launch sequence. It sets the local terms and privacy file paths, applies the
 * quality and audio settings and starts localisation. It then runs a coroutine that plays the
 * intro video, does Android-version-specific setup and finally the first-run check. Completion
 * flags are stored in PlayerPrefs as the string "done" under fixed keys and read back by the
 * static properties. Each time a language is applied, the bundled terms page for that language is
 * written locally and fresh copies are downloaded over it.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class Startup : MonoBehaviour
{
    public static string firstUseKey = "first_use";
    public static string completeFlowKey = "tutorial_completed";
    public static string completeAgeGateKey = "ageGate_Passed";
    public static string languageSet = "language_Set";

    /// <summary>
    /// The single value every flag is compared against; any other stored string, or a missing key,
    /// reads as false.
    /// </summary>
    public static string completeKey = "done";

    public static bool s_tutorialDone
    {
        get
        {
            if (PlayerPrefs.GetString(completeFlowKey) == completeKey)
                return true;
            return false;
        }
    }

    public static bool s_ageGatePassed
    {
        get
        {
            if (PlayerPrefs.GetString(completeAgeGateKey) == completeKey)
                return true;
            return false;
        }
    }

    /// <summary>
    /// True once the first-run branch of DoFirstRunCheck has completed, so false means this is the
    /// first launch.
    /// </summary>
    public static bool s_firstUse
    {
        get
        {
            if (PlayerPrefs.GetString(firstUseKey) == completeKey)
                return true;
            return false;
        }
    }

    public string termsAndConditionsFilepath;
    public string privacyPolicyFilepath;

    public RegionalCheck regional;
    public LocalWebpage webpage;

    Coroutine termsDownload;
    Coroutine privacyDownload;

    public TermsLanguageList languageList;
    
    public GameObject termsAndConditionsPopup;

    void Start()
    {
        // Paths are set first because the language event handler and the first-run check both
        // write to these files.
        SetPaths();
        StartupQuality.DoQuality();

        // Re-applies the audio setting that UI_Audio already holds.
        Singleton<UI_Audio>.Instance.SetAudio (Singleton<UI_Audio>.Instance.GetAudio());
        // Subscribing before Initialise means a language applied during initialisation still
        // triggers the download.
        LocalisationManager.languageApplied += DownloadTermsAndConditions;
        //when the language has been applied to the obj's text, 

        Singleton<LocalisationManager>.Instance.Initialise();
        
        StartCoroutine(DoStartupRoutine());
         // The startup coroutine stops at its first WaitForEndOfFrame, so this cleanup runs before
         // the intro video starts.
         StoryDataManager data = new StoryDataManager();
        data.RemoveIncompleteStories();
    }

    /// <summary>
    /// Each nested yield waits for the inner routine to finish, so the three steps run strictly one
    /// after another.
    /// </summary>
    IEnumerator DoStartupRoutine()
    {
        yield return WaitAndPlayStartupVideo();
        yield return DoAndroidStartup();
       yield return DoFirstRunCheck();
    }

    IEnumerator WaitAndPlayStartupVideo()
    {
        yield return new WaitForEndOfFrame();
        FullScreenVideoPlayer.PlayIntroVideo();
    }

    //set these paths to the persistent data path, which exists for both editor and player
    void SetPaths()
    {
        termsAndConditionsFilepath = Path.Combine(Application.persistentDataPath, "t&c.html");
        privacyPolicyFilepath = Path.Combine(Application.persistentDataPath, "privacy.html");

        // The webpage component receives the same paths, so it shows whatever was last written to
        // them.
        webpage.termsPath = termsAndConditionsFilepath;
        webpage.privacyPath = privacyPolicyFilepath;
    }
    
    //if the player hasn't played the game before, lets just change things up!
    public IEnumerator DoFirstRunCheck()
    {
        yield return new WaitForSeconds(0.5f); //wait for a sec to make sure everything has initialised
        
        // On first launch the sound is switched off, the terms popup is shown, tutorial flags are
        // reset and bundled terms are written, and only then is the flag saved. Later launches
        // take the other branch and turn sound and music on.
        if (!s_firstUse)
        {
            Debug.LogSpam(PlayerPrefs.GetString(firstUseKey));
            Debug.LogSpam("First Use Applied");
            Singleton<UI_Audio>.Instance.SetAudio(0);
            Singleton<UI_ScreenHandler>.Instance.ShowPopup(termsAndConditionsPopup);
           Singleton<UI_ScreenHandler>.Instance.m_tutorials.InitialiseTutorialFlags();
            CopyStartingTerms();
            PlayerPrefs.SetString(firstUseKey, completeKey);

            yield return new WaitForSeconds(0.1f);
            //open t&c's web page for first time, as well as turn music and sfx off
        }
        else
        {
           TurnSoundOn();
           StartMusic();
            Debug.LogSpam( PlayerPrefs.GetString(firstUseKey));
            Debug.LogSpam("First Use Already Applied");
            //everything is set and within playerprefs - do stuff
        }
    }

    private void CopyStartingTerms()
    {
        SystemLanguage currentLanguage = Singleton<LocalisationManager>.Instance.m_currentLanguage;
        string fileName = "uk";
        // Maps the current language to a bundled TextAsset name: German loads "germany", and any
        // language not listed loads "uk".
        switch (currentLanguage)
        {
            case SystemLanguage.Turkish:
                fileName = "turkey";
                break;
            case SystemLanguage.Spanish:
                fileName = "spain";
                break;
            case SystemLanguage.Russian:
                fileName = "russia";
                break;
            case SystemLanguage.Arabic:
                fileName = "middle_east";
                break;
            case SystemLanguage.Italian:
                fileName = "italy";
                break;
            case SystemLanguage.German:
                fileName = "germany";
                break;
            case SystemLanguage.Polish:
                fileName = "poland";
                break;
            case SystemLanguage.Dutch:
                fileName = "netherlands";
                break;
            case SystemLanguage.Swedish:
                fileName = "sweden";
                break;
            case SystemLanguage.Danish:
                fileName = "denmark";
                break;
            case SystemLanguage.French:
                fileName = "france";
                break;
            default:
                fileName = "uk";
                break;
        }
        var html = (Resources.Load(fileName) as TextAsset).text;
        Debug.LogSpam("html = " + html);
        // The same HTML is written to both files, so until a download replaces them the privacy
        // page shows the terms text.
        File.WriteAllText(privacyPolicyFilepath, html);
        File.WriteAllText(termsAndConditionsFilepath, html);
    }

    void OnDisable()
    {
        RegionalCheck.e_RegionAcquired -= DownloadTermsAndConditions;
    }

    /// <summary>
    /// Passing false leaves the stored flag unchanged; only Clear removes it.
    /// </summary>
    public static void setTutState(bool good)
    {
        if (good)
            PlayerPrefs.SetString(completeFlowKey, completeKey);

        Debug.LogSpam("setting tutorial state");
    }

    public static void setAgeGateState(bool good)
    {
        if (good)
            PlayerPrefs.SetString(completeAgeGateKey, completeKey);

        Debug.LogSpam("setting Age Gate state");
    }
    
    public void TurnSoundOn()
    {
        Singleton<UI_Audio>.Instance.SetAudio(1);
    }

    public void StartMusic()
    {
        Singleton<UI_Audio>.Instance.StartMusic();
    }

    /// <summary>
    /// Deleting every key also resets the first-run flag, so the next launch repeats the first-run
    /// branch.
    /// </summary>
    public void Clear()
    {
        PlayerPrefs.DeleteAll();
    }
 
    /// <summary>
    /// Before the tutorial is done on the newer Android platform, starts a native recording, lets
    /// ten frames render, then stops it with a callback that deletes the resulting file.
    /// </summary>
    IEnumerator RecordCheckRoutine()
    {
        if (!s_tutorialDone)
        {
            var currentOS = UnityEngine.SystemInfo.operatingSystem;
            var plat = AndroidPlatformCheck.GetPlatform(currentOS);

            if (plat == AndroidPlatformCheck.Platform.post_5)
            {
                AndroidJavaObject currentActivity = null;
                using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                {
                    currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");
                    Debug.LogSpam("Checking Pre Init Callback");
                    currentActivity.Call("startNativeRecording");
                    Debug.LogSpam("Checking Post Init Callback");
                }
            }

         
            for (int i = 0; i < 10; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            if (plat == AndroidPlatformCheck.Platform.post_5)
            {
                AndroidJavaObject currentActivity = null;

                using (var pluginActivityClass = new AndroidJavaClass("com.milazo.android.ppg.PluginActivity"))
                {
                    currentActivity = pluginActivityClass.CallStatic<AndroidJavaObject>("getInstance");

                    currentActivity.Call("stopNativeRecording", new AndroidPluginPostFiveInitialRecordCallback());
                }
            }
        }
    }

    IEnumerator DoAndroidStartup()
    {
        var currentOS = UnityEngine.SystemInfo.operatingSystem; //we want to check which version of android it is
        var plat = AndroidPlatformCheck.GetPlatform(currentOS);
        // The platform is decided from the operating system string; the two branches are
        // exclusive, and any other value skips both.
        if (plat == AndroidPlatformCheck.Platform.post_5)
        {
           yield return RecordCheckRoutine();
        }


        // On the older platform only, the intro and outro WAVs are copied from streaming assets to
        // the persistent data path, where BuildAudioListFile expects them. An existing copy is
        // kept, so each copy happens once.
        if (plat == AndroidPlatformCheck.Platform.pre_5)
        {
            // This is where we copy intro and outro to persistent data path
            Debug.LogSpam("copying");
            //this is for ios - ios requires WWW calls to do this, on Android we can actually just do a normal file move

            string introPathFinal = Path.Combine(Application.persistentDataPath, "Intro_01.wav");
            
            if (!File.Exists(introPathFinal))
            {
                string introPathInitial = Application.streamingAssetsPath + "/Intro_01.wav";

                Debug.LogSpam("intropathinitial = " + introPathInitial);
                WWW w = new WWW(introPathInitial);
                // The loop holds the coroutine in the current frame until the request is done, so
                // the clip is read only once loaded.
                while (!w.isDone)
                {
                    Debug.LogSpam("wait");
                }

                // On error nothing is saved, so the file stays absent and the next launch tries
                // again.
                if (w.error == null)
                {
                    SavWav.Save(introPathFinal, w.audioClip); // convert wwww file to clip, then save it. WWW!
                }
                w.Dispose(); //avoiding any possible memory leaks (from WWW anyway)
                Debug.LogSpam("this is where we did the copy thing");
                yield return new WaitForSeconds(0.1f);
            }

            string outroPathFinal = Path.Combine(Application.persistentDataPath, "Outro_01.wav");
            
            if (!File.Exists(outroPathFinal))
            {
                string outroPathInitial = Application.streamingAssetsPath + "/Outro_01.wav";

                Debug.LogSpam("outroPathInitial = " + outroPathInitial);
                WWW w = new WWW(outroPathInitial);
                while (!w.isDone)
                {
                    Debug.LogSpam("wait");
                }

                if (w.error == null)
                {
                    SavWav.Save(outroPathFinal, w.audioClip); // convert wwww file to clip, then save it. WWW!
                }
                w.Dispose(); //avoiding any possible memory leaks (from WWW anyway)
                Debug.LogSpam("this is where we did the copy thing");
                yield return new WaitForSeconds(0.1f);
            }

        }
        yield return new WaitForSeconds(0.5f);
    }
   
    /// <summary>
    /// Runs each time LocalisationManager reports an applied language. Earlier downloads are
    /// stopped first, so a slower response for a previous language cannot overwrite files for the
    /// new one.
    /// </summary>
    void DownloadTermsAndConditions()
    {
        UnityEngine.Debug.Log("download t&cs begun");
       
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        if (termsDownload != null)
        {
            StopCoroutine(termsDownload);
            termsDownload = null;
        }

        if (privacyDownload != null)
        {
            StopCoroutine(privacyDownload);
            privacyDownload = null;
        }

        if (languageList != null)
        {
            // Writes the bundled page first, so a local file exists even when the download fails.
            CopyStartingTerms(); // make sure we have a version of the terms and conditions avaliable, even if for some reason the link breaks

            TermsPrivacyLinkObject links = languageList.GetLanguage(Singleton<LocalisationManager>.Instance.m_currentLanguage);
            string termsUrl = links.termsAndConditionsUrl;
            WWW termsData = new WWW(termsUrl);

            termsDownload = StartCoroutine(WaitForData(termsData, termsAndConditionsFilepath));

            string privacyUrl = links.termsAndConditionsUrl;
            WWW privacyData = new WWW(privacyUrl);

            privacyDownload = StartCoroutine(WaitForData(privacyData, privacyPolicyFilepath));
        }
    }

    /// <summary>
    /// A failed download (an error, or an error page) leaves the bundled copy in place.
    /// </summary>
    IEnumerator WaitForData(WWW data, string filepath)
    {
        yield return data;
        if (data.error == null && data.text != null)
        {
            UnityEngine.Debug.Log("the download happened, filepath = " + filepath);
            UnityEngine.Debug.Log("termspath = " + termsAndConditionsFilepath + " and privacy path = " + privacyPolicyFilepath);

            File.WriteAllText(filepath, data.text);

            // The target path tells which download finished, so only that coroutine handle is
            // cleared and only that webpage path refreshed.
            if (filepath == termsAndConditionsFilepath && webpage != null)
            {
                UnityEngine.Debug.Log("termz");
                webpage.termsPath = filepath;
                termsDownload = null;
            }

            else if(filepath == privacyPolicyFilepath && webpage != null)
            {
                UnityEngine.Debug.Log("privacy");
                webpage.privacyPath = privacyPolicyFilepath;
                privacyDownload = null;
            }
            data.Dispose(); // dispose of the data variable so we avoid any leaks
            yield return new WaitForSeconds(2);
          
        }
    }

    void OnDestroy()
    {
        // Unsubscribing from the static event keeps it from calling into a destroyed component.
        LocalisationManager.languageApplied -= DownloadTermsAndConditions;
    }
}
