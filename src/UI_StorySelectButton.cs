/*
 * One saved-story button: it shows the story's name and preview background. It loads the story
 * through the select screen, or hands its path to the screen before opening the delete popup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_StorySelectButton : MonoBehaviour {

    public Button m_butt;
    public Button m_delete;
    public Text m_title;
    public Image m_bg;
    StoryMetadata m_storyMetadata;
    public string m_path;

    UI_StorySelect m_screen;

    public void Initialise(StoryMetadata storyMetadata, UI_StorySelect screen, string path)
    {
        m_delete.onClick.AddListener(() => DeleteCurrent());
        m_screen = screen;
        m_storyMetadata = storyMetadata;
        m_title.text = m_storyMetadata.name.ToUpper();
        m_title.GetComponent<LocalisedText>().Localise();
        m_path = path;

        m_butt.onClick.AddListener(()=>DoLoad());
        m_bg.sprite = Singleton<BackgroundManager>.Instance.GetPreviewImage(m_storyMetadata.previewBackgroundId);
    }

    public void DoLoad()
    {
        m_screen.SetPath(m_path);
    }

    public void DeleteCurrent()
    {
        // The path is set on the screen first, so the screen's m_path names this story when the
        // delete popup opens.
        m_screen.m_path = m_path;
        m_screen.m_deletePopup.Open();
    }

}
