/*
 * Drives the game screen through its phases: choosing a background, placing objects, the record
 * panel, recording, and confirming the take. Each Show method sets the bars, popups and phase for
 * one step, and MoveToNext moves on from the current phase. Recording runs as a chain:
 * InitialiseRecording checks the microphone, DoRecordTimer plays the countdown, waits until
 * UI_GSAnimTimer clears s_PlayingCountdown, records for a set time and calls StopRecording.
 * StopRecording then hooks ShowPostRecordScreen to the end of playback. Initialise must run before
 * recording, since it builds the wait used by the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//Deals with the heiarchy of the UI for the game screen
public class UI_GameScreenHandler : Singleton<UI_GameScreenHandler>
{
    /// <summary>
    /// Chooses which branch of Initialise runs; newGame and viewMovie take the same path.
    /// </summary>
    public enum LoadType
    {
        newGame,
        loadGame,
        viewMovie
    }
    public Animator m_panel;
    public currentPhase m_phase;
    public LoadType m_type;

    [Space(12)]
    public UI_GSBackgroundHandler m_bgHandler;    
    public UI_GSTopBar m_topBarHandler;
    public UI_GSBottomBar m_bottomBarHandler;
    public UI_GSRecordingLine m_recordLine;
    public Animator m_countDownAnim;

    public UI_SwitchableScreen m_returnPopup;
    public UI_SwitchableScreen m_confirmPopup;
    public UI_SwitchableScreen m_recordPopup;
    public UI_FinishStoryPopup m_addFinishPopup;
    public UI_SwitchableScreen m_areyousurePopup;
    

    public ImageSequencePlayer m_videoPlayer;
    [Space(12)]
    public UI_SwitchableScreen m_screen;

    public UI_SwitchableScreen audioPermissionErrorPopup;

    [Space(12)]
    public GameObject m_namePanel;
    public GameObject m_homePanel;
    public GameObject m_myStoriesPanel;

    /// <summary>
    /// MoveToNext reads this, and the Show methods set it.
    /// </summary>
    public enum currentPhase
    {
        backgrounds,
        objects,
        recordPanel,
        advertising,
        recording,
        confirm
    }

    /// <summary>
    /// Static so that UI_GSAnimTimer, an animator state behaviour, can clear it when the countdown
    /// state exits.
    /// </summary>
    public static bool s_PlayingCountdown = false;

    

    /// <summary>
    /// One frame at the recording rate, for example 1/25 = 0.04 s at 25 fps; PerformCountdown
    /// reuses it for every poll.
    /// </summary>
    WaitForSeconds wait;

    //INIT

    public void Initialise(LoadType type)
    {
        
        m_bgHandler.gameObject.SetActive(true);  //Forcing all this to get activate, allows setting the inactive state in the editor
        m_recordLine.gameObject.SetActive(true);
        m_videoPlayer.gameObject.SetActive(false);
        m_topBarHandler.Initialise(this);
        m_bottomBarHandler.Initialise(this, type);
        m_bgHandler.Initialise(this);
        m_recordLine.Initialise(this);
 
        // The player is initialised here but kept hidden; PlayTop and PlayTail show it.
        m_videoPlayer.Initialise(false);

        if (type  == LoadType.newGame) //Initialise for a new story (not save load)
        {           
            ShowBackgroundScreen();
            m_topBarHandler.ToggleStoryButton(false);
            m_topBarHandler.ToggleHomeButton(true);
          
            m_type = type;
        }

        if (type == LoadType.viewMovie)
        {
            ShowBackgroundScreen();
            m_topBarHandler.ToggleStoryButton(false);
            m_topBarHandler.ToggleHomeButton(true);

            m_type = type;
        }

        // Hidden for every load type; the loadGame branch below reopens it.
        m_addFinishPopup.gameObject.SetActive(false);
        
        // A loaded story skips the background and object steps and opens straight at the finish
        // popup with the top bar shown.
        if (type == LoadType.loadGame) //Initialise for a save load
        {
            m_recordLine.Stop();
            m_topBarHandler.ToggleHomeButton(false);
            m_topBarHandler.ToggleStoryButton(true);
            m_bgHandler.Hide();
            ShowAddFinishPanel(true);
            m_addFinishPopup.ForceOpen();
            m_type = type;
            m_topBarHandler.ShowBar();
        }


        // These popups start closed whatever the load type.
        m_returnPopup.gameObject.SetActive(false);
        m_confirmPopup.gameObject.SetActive(false);
        m_recordPopup.gameObject.SetActive(false);
        m_countDownAnim.gameObject.SetActive(false);
        m_areyousurePopup.gameObject.SetActive(false);

        wait = new WaitForSeconds(1f / RecordSequence.Instance.fps);

    }

    //Animate the game UI in
    public void ShowBar()
    {       
        m_panel.gameObject.SetActive(true);
        m_panel.SetTrigger("In");
    }

    //Animate the game UI out
    public void HideBar()
    {
        m_panel.SetTrigger("Out");
    }
    
    //Show the background screen
    public void ShowBackgroundScreen()
    {
        m_bottomBarHandler.ToggleBin(false);
        m_bottomBarHandler.ToggleFilter(false);
        m_returnPopup.gameObject.SetActive(false);               //Switch these off just in case they are mid tween
        m_bottomBarHandler.HideBar();
        m_bottomBarHandler.ToggleBar(false);
        m_bottomBarHandler.ClearList();
        m_confirmPopup.Close();
        m_topBarHandler.ToggleHideButton(true);
        m_topBarHandler.HideBar();
        m_bgHandler.Populate();
        // Setting this phase makes the next MoveToNext open the edit screen.
        m_phase = UI_GameScreenHandler.currentPhase.backgrounds;
        m_bottomBarHandler.ToggleCompleteButton(true);
        Singleton<UI_ScreenHandler>.Instance.m_tutorials.ShowTutorial(TutorialUIHandler.tutType.backgrounds);
    }

    //Show the edit screen
    public void ShowEditScreen()
    {
        m_recordPopup.Close();
        m_addFinishPopup.Close();
        m_confirmPopup.Close();
        m_recordPopup.Close();
        m_returnPopup.Close();
        m_returnPopup.gameObject.SetActive(false);
        m_recordLine.gameObject.SetActive(false);
        m_bottomBarHandler.ToggleBar(true);
        m_bottomBarHandler.ShowBar();
        m_bgHandler.ClearList();
        // The bottom bar lists the objects of the scene handler's current list.
        m_bottomBarHandler.Populate(SceneObjectHandler.Instance.m_currentList.m_objects);
        m_bottomBarHandler.ToggleBin(true);
        m_bottomBarHandler.ToggleFilter(true);
        m_topBarHandler.ToggleHideButton(true);
        m_topBarHandler.HideBar();
        m_phase = UI_GameScreenHandler.currentPhase.objects;    
        m_bottomBarHandler.AnimFilterOut();
        m_bottomBarHandler.ToggleCompleteButton(true);
        Singleton<UI_ScreenHandler>.Instance.m_tutorials.ShowTutorial(TutorialUIHandler.tutType.addCharacters);
    }

    //Leave the game and return to home
    public void CloseAndSwitch(GameObject screen)
    {
        m_returnPopup.gameObject.SetActive(false);
        // Clearing the pointer's targets before ClearGame leaves it holding nothing from the game
        // that is being torn down.
        Pointer.Instance.m_moveable = null;
        Pointer.Instance.m_rotateable = null;
        Pointer.Instance.m_scaleable = null;
        SceneObjectHandler.Instance.ClearGame();
        Singleton<UI_ScreenHandler>.Instance.ShowUIBackground();
        CameraShake.Instance.SetGreyScale(false);
        m_screen.GoToScreen(screen);
    }

    //Deletion of objects
    public void DeleteAsset()
    {
        SceneObjectHandler.Instance.DeleteAsset();
    }

    //Move to the next stage in the game
    public void MoveToNext()
    {
        // Phases other than these three fall through and do nothing; from recordPanel the record
        // panel simply opens again.
        if (m_phase == UI_GameScreenHandler.currentPhase.backgrounds)
        {
            ShowEditScreen();
        }
        else if (m_phase == UI_GameScreenHandler.currentPhase.objects)
        {
            ShowRecordPanel();
        }
        else if (m_phase == UI_GameScreenHandler.currentPhase.recordPanel)
        {
            ShowRecordPanel();
        }
    }

    //Show the pre-record panel
    public void ShowRecordPanel()
    {
        m_recordLine.ShowLine();
        m_bottomBarHandler.HideBar();
        m_topBarHandler.HideBar();
        m_topBarHandler.ToggleHideButton(false);
        m_bottomBarHandler.ToggleCompleteButton(true);
        m_recordPopup.Open();
        m_phase = UI_GameScreenHandler.currentPhase.recordPanel;
        m_bottomBarHandler.ClearList();
        Singleton<UI_ScreenHandler>.Instance.m_tutorials.ShowTutorial(TutorialUIHandler.tutType.record);
    }

    //Show the confirmation panel
    public void ShowPostRecordScreen()
    {
        // Music comes back to full volume here after being ducked for playback.
        Singleton<UI_Audio>.Instance.DuckMusic(false);

        Debug.Log("Showing post recording screen");
        m_bottomBarHandler.ToggleFilter(false);
        m_confirmPopup.Open();
        m_phase = currentPhase.confirm;
        m_topBarHandler.HideBar();
        m_bottomBarHandler.HideBar();      
        m_bottomBarHandler.ToggleCompleteButton(false);
        m_bottomBarHandler.ClearList();
        CameraShake.Instance.SetGreyScale(true);
        // Unsubscribing here makes each subscription from StopRecording or StartPlayback fire only
        // once.
        RecordSequence.e_playbackFinished -= ShowPostRecordScreen;
    }

    //Show the story finish popup
    public void ShowAddFinishPanel(bool fromEdit)
    {
        CameraShake.Instance.SetGreyScale(true);
        m_bottomBarHandler.HideBar();
        m_topBarHandler.ShowBar();    
        m_bottomBarHandler.ClearList();
        m_topBarHandler.ToggleHideButton(true);
        m_confirmPopup.Close();
        // From edit the popup is forced open; otherwise it is opened normally with all its content
        // shown and the complete button hidden.
        if (fromEdit)
        {
            m_addFinishPopup.ForceOpen();
        }
        else
        {
            m_addFinishPopup.Open();
            m_addFinishPopup.ShowEverything();
            m_bottomBarHandler.ToggleCompleteButton(false);
        }      
    }

    //Show a return home popup
    public void ShowReturnPopup(UI_ReturnHomePopup.destination target)
    {
        m_returnPopup.Open();
        // Initialise replaces the confirm button's listeners, so the most recent target is the
        // only one that runs.
        m_returnPopup.GetComponent<UI_ReturnHomePopup>().Initialise(target);
    }

    //Start naming the final video
    public void CompleteStory()
    {   
        // The game is cleared and the screen switched before the naming panel is initialised.
        CloseAndSwitch(m_namePanel);
        m_namePanel.GetComponent<UI_NameStory>().Initialise();
    }

    //Return to the my stories screen
    public void GoToMyStories()
    {
        CloseAndSwitch(m_myStoriesPanel);
    }

    //Hide all the UI bars and panels
    public void HideAllUI()
    {
        m_bottomBarHandler.ToggleFilter(false);
        m_bottomBarHandler.HideBar();
        m_topBarHandler.HideBar();
        m_topBarHandler.ToggleHideButton(false);
        m_recordPopup.Close();
        m_addFinishPopup.Close();
        m_confirmPopup.Close();
        m_recordLine.gameObject.SetActive(false);
        m_bottomBarHandler.ToggleCompleteButton(false);
        m_bgHandler.Hide();
    }

    //Play the top part of the video
    public void PlayTop()
    {
        // Music stops for the top section and resumes through ResumeMusic once the tail sequence
        // completes.
        Singleton<UI_Audio>.Instance.StopMusic();
        m_videoPlayer.gameObject.SetActive(true);
        m_videoPlayer.SetCurrent(m_videoPlayer.m_top);
        m_videoPlayer.Play(true);
    }

    //Play the tail part of the video
    public void PlayTail()
    {
        m_videoPlayer.gameObject.SetActive(true);
        m_videoPlayer.SetCurrent(m_videoPlayer.m_tail);
        m_videoPlayer.Play(false);
        // ResumeMusic removes itself, so the music restarts only once per tail playback.
        ImageSequencePlayer.e_seqComplete += ResumeMusic;
        Startup.setTutState(true);
        Debug.Log("<color=yellow>TODO:</color> find a better spot to set tutorials as done");
    }

    void ResumeMusic()
    {
        // The music object is reactivated first, because StartMusic cannot play a source on an
        // inactive object.
        Singleton<UI_Audio>.Instance.ForceMusicOn();
        Singleton<UI_Audio>.Instance.StartMusic();
        Singleton<UI_Audio>.Instance.DuckMusic(false);
        ImageSequencePlayer.e_seqComplete -= ResumeMusic;
    }

    //This is a coroutine, a helper timer
    Coroutine c_recording;
    /// <summary>
    /// Kept so that StopRecording can cut the timeline short when the user stops early.
    /// </summary>
    Coroutine c_line;

    //Helper timer for the recording, this prevents frame drop impacting the timer)
    IEnumerator DoRecordTimer(float time)
    {
        m_bottomBarHandler.HideBar();
        m_topBarHandler.ToggleRecordButton(true);
        m_countDownAnim.SetTrigger("Go");
        m_topBarHandler.ToggleHideButton(false);
        // Raised before the countdown so PerformCountdown waits until the countdown animation
        // state exits.
        s_PlayingCountdown = true;
        // True only for the length of the countdown; it is set back to false after the wait.
        m_topBarHandler.m_showAssets = true;

        //Wait for the countdown to complete
        yield return StartCoroutine(PerformCountdown());

        m_topBarHandler.m_showAssets = false;

        //Started the recording
        StartRecording();

        //Set the timer to desired length of record time
        c_line = StartCoroutine(AnimateRecordingTimeline(time));
        // Waits for the timeline to finish. An early stop halts this coroutine as well, so the
        // call below runs only when the full time runs out.
        yield return c_line;

        //Stop the recording
        StopRecording();
    }

    IEnumerator PerformCountdown()
    {
        // Polls once per wait until the flag is cleared; if it is never cleared, recording never
        // starts.
        while (s_PlayingCountdown)    //Updated via an animation event on the countdown
        {
            yield return wait;
        }
    }

    public void StartRecording()
    {
        // The countdown object is hidden before recording begins, and the music object is switched
        // off for the take.
        m_countDownAnim.gameObject.SetActive(false);
        RecordSequence.Instance.Record();
        Singleton<UI_Audio>.Instance.ForceMusicOff();
    }

    //Stop the timers and playback as initiated by either user or expired time
    public void StopRecording()
    {
        // Either handle may be null if no timer has run yet, so each is checked before it is
        // stopped.
        if (c_recording != null) StopCoroutine(c_recording);
        if (c_line != null) StopCoroutine(c_line);

        Debug.LogCheck("Starting Playback");
        Singleton<UI_Audio>.Instance.ForceMusicOn();
        Singleton<UI_Audio>.Instance.DuckMusic(true);  
        m_topBarHandler.ToggleRecordButton(false);
        m_topBarHandler.ToggleHideButton(true);
        m_bottomBarHandler.HideBar();    
        RecordFullStory.Instance.StopPlaying();
        RecordSequence.Instance.StopRecord();
        m_recordLine.Stop();
        HideAllUI();
        Singleton<UI_ScreenHandler>.Instance.m_transitionHandler.DoRandomTransition();
        // ShowPostRecordScreen runs when playback ends and then unsubscribes itself.
        RecordSequence.e_playbackFinished += ShowPostRecordScreen;
    }

    //Playback the actors motions
    public void StartPlayback()
    {
        Singleton<UI_Audio>.Instance.DuckMusic(true);
        Pointer.Instance.CancelEmoteUI();
        // This is the same one-shot hook as in StopRecording, so a replay also ends on the confirm
        // screen.
        RecordSequence.e_playbackFinished += ShowPostRecordScreen;
        HideAllUI();
        RecordSequence.Instance.PlaybackSequence();
    }

    //Animate the record line
    IEnumerator AnimateRecordingTimeline(float time)
    {
        float fps = RecordSequence.Instance.fps;
        float timeElapsed = 0;
        m_recordLine.Begin();

        // The percentage is elapsed over total, for example 5 s of 20 gives 0.25; the last step
        // can pass 1 slightly.
        while (timeElapsed < time)
        {
            timeElapsed += Time.deltaTime;
            m_recordLine.SetPercentage(timeElapsed / time);
            yield return new WaitForFixedUpdate();
        }     
    }

    //Stop recording as user has clamped the red ring button
    public void StopActiveRecording()
    {
        m_countDownAnim.SetTrigger("Stop");
        StopRecording();
        // A stopped take sends the phase back to objects.
        m_phase = currentPhase.objects;
    }

    //Prepare the scene and start the record countdown
    public void InitialiseRecording()
    {
        // The phase is set before the permission check, so it stays at recording even when the
        // popup is shown.
        m_phase = currentPhase.recording;
        m_recordPopup.Close();
        Pointer.Instance.CancelEmoteUI();
        ClearEmotes();        
        SceneObjectHandler.Instance.DeselectObject();
        m_countDownAnim.gameObject.SetActive(true);

        
        // Without microphone permission the error popup is shown and the countdown never starts.
        if (!AudioPermission.HasMicrophonePermission())
        {
            audioPermissionErrorPopup.Open();
            Analytics.TrackAction("microphone_permission_not_granted_popup", null);

        }
        else
        {
        StartCountdownTimer();
        }
    }

    public void ClearEmotes()
    {
        // This finds only active UI_Emotion objects, so inactive ones keep their UI.
        UI_Emotion[] emotes = FindObjectsOfType(typeof(UI_Emotion)) as UI_Emotion[];
        foreach (UI_Emotion e in emotes)
        {
            e.ClearUI();
        }
    }

    //Start the record countdown timer
    public void StartCountdownTimer()
    {
        AudioPermission.RequestMicrophonePermission();

        // StartCoroutine fails on an inactive object, so nothing starts while the screen is
        // hidden.
        if (gameObject.activeInHierarchy)
        {
            float time = Config.Instance.m_maxSequenceTime;
            // Low quality halves the length of the take, for example 30 s becomes 15 s.
            if (StartupQuality.m_lowQuality) time = time / 2;
            c_recording = StartCoroutine(DoRecordTimer(time));
        }
    }

    //Public function to button of newly recorded record only
    public void DoRecording()
    {
        ClearEmotes();
        m_topBarHandler.HideBar();
        m_topBarHandler.ToggleHideButton(false);
        m_confirmPopup.Close();
        m_addFinishPopup.Close();
        Singleton<UI_Audio>.Instance.DuckMusic(true);
        // Replays the whole story with the music ducked, after the popups and top bar are cleared
        // away.
        RecordFullStory.Instance.PlayBackEntireStory(true, RecordFullStory.dest.name);
    }

    void AddFinishPopupClosed()
    {
        //Doesnt call show post record popup as doesnt need to....;
    }
}
