using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class ImageSequencePlayer : MonoBehaviour {    

    // Reference to event for when the video is done
    public delegate void d_imageSeq();
    /// <summary>
    /// Static, so subscribers hear when any player instance finishes a sequence.
    /// </summary>
    public static event d_imageSeq e_seqComplete;

    public Button m_stopButton;
    public Button m_pauseButton;
    public ImageSequenceObject m_top;
    public ImageSequenceObject m_tail;
    public ImageSequenceObject m_current;
    public Image m_image;
    public Animator m_transition;
    public AudioSource m_audio;
    public Coroutine m_routine;
    public Sprite m_pause;
    public Sprite m_play;
    public Image m_pauseImage;

    private bool m_buttonsSubscribed;

    // Initialise the player
    public void Initialise(bool showControls){
        ToggleControls(showControls);
        m_pauseImage.sprite = m_pause;
        // Undoes any pause left over from an earlier playback, which set timeScale to 0.
        Time.timeScale = 1f;
    }

    // Set the current active object
    public void SetCurrent(ImageSequenceObject obj){
        m_current = obj;
        m_audio.clip = m_current.m_clip;
    }

    // Play the current video in the player
    // Take a bool to decide if we should be transitioning out after the intro is played
    public void Play(bool transIn){

        // Check to see if we're viewing stories, if so we need to show controls
        bool isHidden = false;
        UI_GameScreenHandler.LoadType view = Singleton<UI_GameScreenHandler>.Instance.m_type;

        if (view ==  UI_GameScreenHandler.LoadType.viewMovie){
            Debug.Log("turning on button");
            isHidden = false;
        }
        else{
            Debug.Log("turning off button");
            isHidden = true;
        }

        // With no transition in, controls stay hidden whatever the screen mode.
        if (!transIn)
            isHidden = true;

        // Only subscribe to the controls on first run
        if(!m_buttonsSubscribed){
            m_stopButton.onClick.AddListener( () => StopPlayer() );
            m_pauseButton.onClick.AddListener( () => PausePlayer());
            m_buttonsSubscribed = true;
        }  
        
        // Use method to load buttons for controls
        ToggleControls(!isHidden);

        // Play in coroutine
        m_routine = StartCoroutine(DoPlay(transIn));
    }

    // Show buttons for STOP + PAUSE
    public void ToggleControls(bool active){   
            m_stopButton.gameObject.SetActive(active);
            m_pauseButton.gameObject.SetActive(active);
    }

    //Coroutine to give the illusion of a video being played back
    private IEnumerator DoPlay(bool transIn) {
        m_audio.Play();
        Debug.Log("Playing video");        

        int i = 0;
        while(i < m_current.m_sprites.Count){            

                m_audio.volume = 1;

            m_image.sprite = m_current.m_sprites[i];
            // Shows about 30 frames per second; scaled time stops while timeScale is 0, so pausing
            // freezes the frames.
            yield return new WaitForSeconds(1f/30);
            i++;
        }
        // End playback of video
        m_current = null;
        // Transition out the popup, but transition in when in circular

        if (!transIn)
           TransitionOut();

        if (transIn)
            TransitionIn();

        // Send event when done
        if(e_seqComplete != null){
            e_seqComplete();
        }
    }

    public void PausePlayer()
    {
        // Pausing is done by setting the global timeScale, so it affects everything in the game
        // that uses scaled time.
        if (Time.timeScale == 0)
        {
            m_pauseImage.sprite = m_pause;
            m_audio.Play();
            Time.timeScale = 1;
        }
        else
        {
            m_pauseImage.sprite = m_play;
            m_audio.Pause();
            Time.timeScale = 0;
        }               
    }

    public void StopPlayer()
    {
        // Stop all components in the player
        Time.timeScale = 1f;
        m_stopButton.gameObject.SetActive(false);
        m_pauseButton.gameObject.SetActive(false);
        StopAllCoroutines();
        m_audio.Stop();
        m_current = null;
        // Close the popup
        gameObject.SetActive(false);
        Singleton<UI_Audio>.Instance.ForceMusicOn();
        Singleton<UI_Audio>.Instance.StartMusic();        
        Singleton<UI_GameScreenHandler>.Instance.CloseAndSwitch(Singleton<UI_GameScreenHandler>.Instance.m_myStoriesPanel);
    }

    // Transition the player in according to UX.
    public void TransitionIn(){
        m_transition.SetTrigger("In");
    }

    // Transition the player out according to UX.
    public void TransitionOut(){
        m_transition.SetTrigger("Out");
    }

    // Sort the iamge sprites in the sequence object for playback (for debugging)
    [ContextMenu("Sort")]
    public void Sort() {
        // Orders frames by sprite name, which is ordinal only when names are zero-padded.
        m_current.m_sprites.Sort((Sprite a, Sprite b) => a.name.CompareTo(b.name));
    }
}
