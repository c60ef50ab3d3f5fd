/*
 * Gives a UI Button or Toggle on the same object a click sound, using an AudioSource that UI_Audio
 * shares per clip, and can lock a Button for a while after each click. On first enable it builds
 * the source and listeners, and each Button click plays the sound and starts the lock coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


[DisallowMultipleComponent]
public class ButtonEX : MonoBehaviour
{

    public AudioLib m_clip;
    AudioSource m_source;
    Button m_button;
    Toggle m_toggle;
    Coroutine m_timer;
    /// <summary>
    /// Seconds per lock step; the lock waits 15 steps, so 0.2 keeps the button disabled for about 3
    /// seconds.
    /// </summary>
    public float m_timeout;
    public bool m_usesTimer = true;

    void OnEnable()
    {
        // Listeners are added once, when the click source is made, so repeated enables play the
        // click once.
        if (!m_source) InitialiseButton();
        //Stop button click blocked by the timer out not called on pause
        if (m_button && !m_button.interactable) m_button.interactable = true;
    }

    public void InitialiseButton()
    {
        // Without a clip nothing is set up, so there is no source or listener and Play stays
        // silent.
        if (m_clip)
        {
            if (!m_source) m_source = Singleton<UI_Audio>.Instance.AddAudioSource(m_clip.m_randomClip);

            m_button = GetComponent<Button>();
            if (m_button)
            {
                m_button.onClick.AddListener(() => m_source.Play());
                m_button.onClick.AddListener(() => DoButtonTimer());
            }

            m_toggle = GetComponent<Toggle>();
            if (m_toggle)
            {
                m_toggle.onValueChanged.AddListener((bool on) => m_source.Play());
                m_toggle.onValueChanged.AddListener((bool off) => m_source.Play());
            }

        }
    }

    void DoButtonTimer()
    {
        if (m_usesTimer)
        {
            // StartCoroutine fails on an inactive object, so a click that deactivates the button
            // skips the lock.
            if (gameObject.activeInHierarchy) m_timer = StartCoroutine(timer(15));
        }
    }

    public IEnumerator timer(int time)
    {
        m_button.interactable = false;

        for (int i = 0; i < time; i++)
        {
            yield return new WaitForSeconds(m_timeout);
        }

        // Reached only while the object stays active; a disable stops the coroutine with the
        // button still locked.
        m_button.interactable = true;
        StopCoroutine(m_timer);
    }

    public void ButtonAnalytic(string actionName)
    {
        Analytics.TrackAction(actionName, null);
    }
    
    public void Play()
    {
        if(m_source != null) m_source.Play();
    }

}
