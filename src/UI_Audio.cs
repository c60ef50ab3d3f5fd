/*
 * Central UI sound: gives out one AudioSource per clip under this object, routed to a shared mixer
 * group, switches the mixer's exposed Volume between muted and full in step with the "Audio"
 * preference, and starts, stops, ducks and force-toggles the music source.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;


public class UI_Audio : Singleton<UI_Audio> {

    public List<AudioSource> m_sources;
    public AudioMixerGroup m_mixer;

    public AudioSource m_music;
	
    public AudioSource AddAudioSource(AudioClip clip)
    {
        //Check if exists
        foreach(AudioSource s in m_sources)
        {
            // Sources are shared, so every caller with the same clip gets and plays the same
            // AudioSource.
            if (s.clip == clip) return s;      
        }

        //It doesnt so make it
        GameObject sourceObject = ObjectUtils.SpawnAndParent(new GameObject(), gameObject);
        sourceObject.AddComponent<AudioSource>();
        sourceObject.name = "UIAudioAsset " + clip.name;
        AudioSource source = sourceObject.GetComponent<AudioSource>();
        source.outputAudioMixerGroup = m_mixer;
        source.clip = clip;
        source.volume = 0.5f;
        m_sources.Add(source);
        return source;
    }

    //Adding for options instead ===========================================
    public void ToggleAudio()
    {
        // GetInt returns 0 when the key has never been saved, so the first toggle turns audio on.
        int audioSetting = PlayerPrefs.GetInt("Audio");

        if(audioSetting == 1)
        {
            // -100 dB on the exposed parameter leaves the mixer group inaudible; 0 dB is full
            // level.
            m_mixer.audioMixer.SetFloat("Volume", -100);
            PlayerPrefs.SetInt("Audio", 0);
        }
        else if(audioSetting == 0)
        {
            m_mixer.audioMixer.SetFloat("Volume", 0);
            PlayerPrefs.SetInt("Audio", 1);
        }

    }

    public int GetAudio()
    {
        return PlayerPrefs.GetInt("Audio");
    }

    public void SetAudio(int audio)
    {
        PlayerPrefs.SetInt("Audio", audio);
   
        // Values other than 0 and 1 are still saved, but leave the mixer level unchanged.
        if(audio ==0)
        {
            m_mixer.audioMixer.SetFloat("Volume", -100);
        }
        else if(audio == 1)
        {
            m_mixer.audioMixer.SetFloat("Volume", 0);
        }
    }

    public void StopMusic()
    {
        Debug.LogSpam("Stopping music");
        m_music.Stop();
    }

    public void DuckMusic(bool toggle)
    {
        if (toggle)
        {
            Debug.LogSpam("Ducking music volume");
            m_music.volume = Singleton<Config>.Instance.m_duckedMusicVolume;
        }
        else
        {
            Debug.LogSpam("Resuming full music volume");
            m_music.volume = 1;
        }
    }

    public void StartMusic()
    {
        Debug.LogSpam("Starting music");
        m_music.Play();
    }

    public void ForceMusicOff()
    {
        // Deactivating the music object stops its playback, so ForceMusicOn has to call Play
        // again.
        m_music.gameObject.SetActive(false);
    }

    public void ForceMusicOn()
    {
        m_music.gameObject.SetActive(true);
        m_music.Play();
    }

}
