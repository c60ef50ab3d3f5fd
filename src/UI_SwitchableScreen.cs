/*
 * Base behaviour for UI screens. Open marks the screen open, cancels any pending close, applies
 * its background and activates it. It then fires the animator's "In" trigger, runs the overridable
 * Initialise and plays a transition sound. Close fires "Out" and, when m_doesCloseTimeout is set,
 * deactivates the object one second later. The navigation helpers route through UI_ScreenHandler
 * or open another screen directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parent class for Screens. Provides default implementations for initialisation and deinitialisation, and manages animating screens off and on.
/// </summary>
public class UI_SwitchableScreen : MonoBehaviour
{
    // Transitions on each screen should be handled by the UI_ScreenHandler
    public BackgroundObject m_background;
    Coroutine c_timeout;
    public AudioLib m_transSounds;
    AudioSource m_source;

    public bool m_doesCloseTimeout = true;

    public bool m_isOpen { get;private set;}
    void Start()
    {
        m_isOpen = false;
        if (m_transSounds != null)
        {
            // The audio source is made only when transition sounds are assigned; without one, Open
            // plays nothing.
            m_source = Singleton<UI_Audio>.Instance.AddAudioSource(m_transSounds.m_randomClip);
        }
        else
        {
            Debug.LogWarning("panel: " + gameObject + " has no transition sounds!");
        }
    }

    public virtual void Initialise()
    {

    }
    public void Open()
    {
        if(!m_isOpen)
        {
            m_isOpen = true;
        }
        // Stopping the pending close keeps a screen that is reopened within the timeout from being
        // deactivated by the earlier Close.
        if(c_timeout != null)
        {
            StopCoroutine(c_timeout);
        }
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        if (m_background != null)
        {
            Singleton<BackgroundManager>.Instance.SetBackground(m_background,true);
        }
        gameObject.SetActive(true);
       
        Animator animComp = GetComponent<Animator>();
        if (animComp)
        {
            animComp.SetTrigger("In");
        }
        
        Initialise();


        if(m_source != null)
        {
            m_source.Play();
        }
        
    }
    public void Close()
    {
        if(m_isOpen)
        {
            m_isOpen = false;
        }
        Debug.LogSpam("CLOSING SCREEN!: " + gameObject.name);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        // Coroutines cannot start on an inactive object, so an already hidden screen just stays
        // hidden.
        if(!gameObject.activeInHierarchy)
        {
            return;
        }
        // Get animator component
        Animator animComp = GetComponent<Animator>();
        if (animComp)
        {
            animComp.SetTrigger("Out");
        }
        c_timeout = StartCoroutine(CloseTimeOut());
    }
    /// <summary>
    /// Deactivates at once, without the Out animation or the timeout.
    /// </summary>
    public void ForceClose()
    {
        m_isOpen = false;
        gameObject.SetActive(false);
    }
    IEnumerator CloseTimeOut()
    {
        if (m_doesCloseTimeout)
        {
            int i = 0;
            // The loop runs once, so the wait is one second in total.
            while (i < 1)
            {
                yield return new WaitForSeconds(1.0f);
                i++;
            }
            gameObject.SetActive(false);
        }

    }
    public virtual void ReturnToPrevious()
    {
        Singleton<UI_ScreenHandler>.Instance.SwitchToPrevious();
    }
    /// <summary>
    /// Goes through UI_ScreenHandler.SwitchTo, which deactivates the other screens, while
    /// OpenScreen only opens the given screen on top.
    /// </summary>
    public virtual void GoToScreen(GameObject screen)
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        Singleton<UI_ScreenHandler>.Instance.SwitchTo(screen);
    }
    public virtual void OpenScreen(UI_SwitchableScreen screen)
    {
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        Debug.LogSpam(this.ToString());
        Debug.LogSpam(screen.ToString());
        screen.Open();
    }
}
