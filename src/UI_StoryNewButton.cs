/*
 * Makes the button start a new story on the given story select screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StoryNewButton : MonoBehaviour 
{
    public Button m_button;
    public void Initialise(UI_StorySelect select)
    {
        m_button.onClick.AddListener(() => { select.NewStory(); });
    }
}
