/*
 * Animates an eye by swapping the sprite from EyeballList about every 70 frames, with index 0 used
 * as a brief blink. The timer coroutine waits, picks the next index, and setNewSprite shows it and
 * restarts the timer with the next wait, playing a squeak when the look changes and an eyelid
 * sound on a blink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SettingsPage_Eyeballs : MonoBehaviour {

    public List<Sprite> EyeballList;
    Coroutine m_timer;
    public AudioSource m_eyeLids;
    public AudioSource m_eyeSqueak;
    bool blinking = false;

    void OnEnable()
    {
        m_timer = StartCoroutine(timer(70));

    }


    // Update is called once per frame
    void Update()
    {

    }

    public IEnumerator timer(int time)
    {

        for (int i = 0; i < time; i++)
        {
            // WaitForSeconds(0) resumes on the next frame, so the count is in frames rather than
            // seconds.
            yield return new WaitForSeconds(0f);
        }

        

        if (blinking)
        {
            // The upper bound is exclusive, so after a blink the pick runs from 1 to Count-1 and
            // never blinks twice.
            int randomnumber = Random.Range(1, EyeballList.Count);
            blinking = false;
            setNewSprite(randomnumber, 70);
        }
        else
        {
            // With 4 sprites, 0 comes up one time in four, giving a blink held for only 5 frames.
            int randomNumber = Random.Range(0, EyeballList.Count);
            if(randomNumber == 0)
            {
                blinking = true;
                m_eyeLids.pitch = Random.Range(0.9f,1.1f);
                m_eyeLids.Play();
                setNewSprite(randomNumber, 5);
            }
            else
            {
                setNewSprite(randomNumber, 70);
            }
        }
    }

    

    void setNewSprite(int i, int time)
    {
        
        Sprite currentSprite = GetComponent<SpriteRenderer>().sprite;
        GetComponent<SpriteRenderer>().sprite = EyeballList[i];
        StopCoroutine(m_timer);
        // No squeak while the blink sprite is shown, and none when the same sprite is picked
        // again.
        if (currentSprite != GetComponent<SpriteRenderer>().sprite &&!blinking )
        {
            m_eyeSqueak.pitch = Random.Range(0.6f, 0.9f);
            m_eyeSqueak.Play();
        }
        m_timer = StartCoroutine(timer(time));

    }








}
