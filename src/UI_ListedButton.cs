/*
 * Base for list buttons that subclasses set up through Initialise, and that zoom in from zero
 * width while playing a shared click sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_ListedButton: MonoBehaviour
{
    [HideInInspector]
    public Coroutine c_anim;
    public AudioClip m_clip;
    AudioSource m_source;
    //Needs to be overridable by each button type

    public virtual void Initialise()
    {

    }

   
    //Buttons animate as zoom in
    public IEnumerator ScaleIn()
    {
        m_source = Singleton<UI_Audio>.Instance.AddAudioSource(m_clip);
        m_source.Play();

        Vector3 currentScale = transform.localScale;

        Vector3 startScale = new Vector3(0, currentScale.y, currentScale.z);
        // With 5, the loop runs 6 steps at fractions 0, 0.2 and so on up to 1, about 0.01 s apart.
        float time = 5;

        for (int i = 0; i <= time; i++)
        {
            transform.localScale = Vector3.Lerp(startScale, currentScale, i / time);
            yield return new WaitForSeconds(0.01f);
        }
        // The original scale is set again so the button ends exactly at it.
        transform.localScale = currentScale;
        StopCoroutine(c_anim);
    }
}
