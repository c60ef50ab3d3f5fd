using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Singleton that keeps one screen from m_Screens shown at a time, animating the outgoing screen
/// out and turning it off once its Out animation ends.
/// </summary>
public class UI_ScreenHandler : Singleton<UI_ScreenHandler>
{
    public List<GameObject> m_Screens;          // Stores all screens
    public GameObject m_previousScreen;         // Previous top level screen
    public int m_firstScrren;                   // Shows screen by default

    private UI_SwitchableScreen m_current;      // Current active screen
    private UI_SwitchableScreen m_previous;     // Previously active screen
    public UI_TransitionHandler m_transitionHandler;
    public TutorialUIHandler m_tutorials;
    public UI_ShareScreen m_share;


    Coroutine c_switch;
    public UI_SettingsHelp m_help;

    [Range(0.2f, 1.6f)]
    public float m_animspeed = 1.0f;            // Controls anim speed only used for testing purposes.

    //------------------------------------------------------------
    // SETUP
    //------------------------------------------------------------
    public static event d_UIHandler e_screenChange;                 // Raised when a screen animation has finished

    /// <summary>
    /// Raises e_screenChange; called from UI_animScreenClear when a screen animation state exits.
    /// Does nothing when no one is subscribed.
    /// </summary>
    public static void ScreenChange()
    {
        if (e_screenChange != null)
        {
            e_screenChange();
        }
    }

    /// <summary>
    /// Subscribing here means SwitchOffPreviousScreen runs on every finished screen animation while
    /// this handler is enabled. m_firstScrren must be a valid index into m_Screens.
    /// </summary>
    void OnEnable()
    {
        e_screenChange += SwitchOffPreviousScreen;                  // Subscribe to screen change event
        ShowInitialScreen(m_Screens[m_firstScrren]);
        m_tutorials.Initialise();
    }

    /// <summary>
    /// Unsubscribes while disabled, so a later enable does not subscribe a second time.
    /// </summary>
    void OnDisable()
    {
        e_screenChange -= SwitchOffPreviousScreen;
    }

    /// <summary>
    /// The event is static, so without unsubscribing it would keep a reference to a destroyed
    /// handler.
    /// </summary>
    void OnDestroy()
    {
        e_screenChange -= SwitchOffPreviousScreen;                  // Unsubscribe when screen handler is destroyed                
    }


    //------------------------------------------------------------
    // SWITCH MECHANISM
    //------------------------------------------------------------
    public void SwitchTo(GameObject newScreen)
    {
        DoSwitch(newScreen);
    }

    /// <summary>
    /// Order matters: the screen that is active before the switch is recorded first, then every
    /// other screen is disabled, so the outgoing screen stays visible long enough to play its Out
    /// animation.
    /// </summary>
    void DoSwitch(GameObject newScreen)
    {
        // Check if previous screen
        if (m_current != null)
        {
            // Only overwritten when there is a current screen, so m_previous keeps its old value
            // on the first switch.
            m_previous = m_current;
        }

        // Set current screen
        m_current = newScreen.GetComponent<UI_SwitchableScreen>();

        // Search for current active screen and store it. Should be first time set to default
        foreach (GameObject screen in m_Screens)
        {
            // If several screens are active, the last one in the list wins; the new screen is never
            // the outgoing one, even while its own Out animation still runs.
            if (screen.activeInHierarchy && screen != newScreen)
            {
                m_previousScreen = screen;
            }
        }

        // Disable all screens except the new screen
        foreach (GameObject screen in m_Screens)
        {
            // The outgoing screen is left active here; SwitchOffPreviousScreen turns it off once
            // its animation has finished.
            if (screen != m_previousScreen)
            {
                screen.SetActive(false);
            }
        }

        // Activate the new screen
        newScreen.SetActive(true);

        // So we can animate each screen at the level above checking if it has the screen component
        var addScreenComp = newScreen.GetComponent<UI_SwitchableScreen>();
    

        // If we have anim play anim
        AnimateScreen(m_previousScreen, false);

        // Open the chosen screen and init screen.
        m_current.Open();
    }

    IEnumerator WaitforBG()
    {
        while(UI_BGAnimationHandler.s_isTransitioning)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator WaitForTransition()
    {
        while(UI_TransitionHandler.s_isTransitioning)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Fires the "In" or "Out" trigger on the screen's Animator. Does nothing if the screen is null
    /// or has no Animator.
    /// </summary>
    void AnimateScreen(GameObject screen, bool AnimIn)
    {
        if (screen)
        {
            var animComp = screen.GetComponent<Animator>();
            if (animComp)
            {
                if (AnimIn)
                {
                    animComp.SetTrigger("In");
                }
                else
                {
                    animComp.SetTrigger("Out");
                }
            }
        }
    }
    /// <summary>
    /// Runs on every e_screenChange event and hides the screen recorded as outgoing by DoSwitch.
    /// </summary>
    public void SwitchOffPreviousScreen()
    {
        if(m_previousScreen != null)
        {
            Debug.LogSpam("Switching off: <color=red> " + m_previousScreen.name + " </color>");
            m_previousScreen.SetActive(false);
        }
    }

    //------------------------------------------------------------
    // SIMPLE OVERRIDES FOR MANAGER
    //------------------------------------------------------------
    public void SwitchToPrevious()
    {
        // Needs at least two switches first, because m_previous is only set once a current screen
        // exists.
        SwitchTo(m_previous.gameObject);
    }

    public void ShowUIBackground()
    {
        Singleton<BackgroundManager>.Instance.SetBackground(Singleton<BackgroundManager>.Instance.m_defaultBackground, true);
    }

    /// <summary>
    /// Hides every screen, including ones that are already hidden, then shows initialScreen
    /// without animating it. It also resets the background to the default one.
    /// </summary>
    public void ShowInitialScreen(GameObject initialScreen)
    {
        // Get rid of all screens
        foreach(GameObject screen in m_Screens)
        {
            if(screen != null)
            {
                screen.SetActive(false);
            }
        }
        initialScreen.SetActive(true);
        ShowUIBackground();
        m_current = initialScreen.GetComponent<UI_SwitchableScreen>();
    }

    public void ShowPopup(GameObject popup)
    {
        popup.SetActive(true);
    }

    public delegate void d_UIHandler();
}
