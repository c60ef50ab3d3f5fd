/*
 * Lists saved stories as buttons and fills the remaining slots, up to Config's m_maxStories, with
 * new-story buttons. Initialise destroys the old buttons and rebuilds them all from
 * StoryDataManager. SetPath stores a story's path and opens the popup, and LoadGame and
 * DeleteCurrent both act on that stored m_path.
 */
using UnityEngine; 
using System.Collections.Generic; 

public class UI_StorySelect : UI_SwitchableScreen 
{
    public UI_GameScreenHandler m_screenHandler;
    public GameObject m_storyButton; 
    public Transform m_storyHolder; 
    public GameObject m_newButton;
    public StoryDataManager m_manager;
    public List<GameObject> m_buttons;
    public string m_path;
    public UI_SwitchableScreen m_popup;
    public UI_SwitchableScreen m_deletePopup;
    public UI_IntroScreen m_intro;

    public override void Initialise()
    {
        // Clear runs before m_buttons is replaced so the previous buttons are destroyed; on the
        // first call m_buttons is null and Clear does nothing.
        Clear();
        m_buttons = new List<GameObject>();
        m_manager = new StoryDataManager();
        // Incomplete stories are removed before GetFiles is called.
        m_manager.RemoveIncompleteStories();
        
        List<string> filePaths = m_manager.GetFiles();
        for (int i = 0; i < filePaths.Count; i++)
        {
            string path = filePaths[i];
            SpawnStoryElement(path);
        }
        // Spawns max minus saved count buttons: with a maximum of 5 and 3 stories, i starts at 1
        // and runs 1, 0, giving 2 buttons. If there are more stories than the maximum, none are
        // spawned.
        for (int i = Singleton<Config>.Instance.m_maxStories - filePaths.Count - 1; i >= 0; i--)
        {
            SpawnNewStoryButton();
        }
    }

    public void NewStory()
    {
        m_intro.NewGame();
    }

    public void Clear()
    {
        if (m_buttons != null)
       {
            for (int i = 0; i < m_buttons.Count; i++)
            {
              GameObject button = m_buttons[i];
              Destroy(button);
            }
            m_buttons.Clear();
        }
    }

    private void SpawnNewStoryButton()
    {
        GameObject button = ObjectUtils.SpawnAndParentUI(m_newButton, m_storyHolder.gameObject);
        button.GetComponent<UI_StoryNewButton>().Initialise(this);
        m_buttons.Add(button);
    }

    public void SpawnStoryElement(string path)
    {
        StoryMetadata data = m_manager.LoadStoryMetadataForStorypath(path);

        GameObject btn = ObjectUtils.SpawnAndParentUI(m_storyButton, m_storyHolder.gameObject);
        UI_StorySelectButton storyButton = btn.GetComponent<UI_StorySelectButton>();
        storyButton.Initialise(data, this, path);
        m_buttons.Add(btn);
    }

    public void SetPath(string path)
    {
        m_path = path;
        m_popup.Open();
    }

    /// <summary>
    /// With transitions on, a random transition starts before the switch to the game screen.
    /// </summary>
    public void GoToGameScreen(bool transitions)
    {
        if (transitions)
        {
            Singleton<UI_ScreenHandler>.Instance.m_transitionHandler.DoRandomTransition();
        }
        m_screenHandler.m_screen.GoToScreen(m_screenHandler.gameObject);
    } 

    /// <summary>
    /// If several buttons match m_path, the loop keeps the last one. After the story is deleted,
    /// Initialise rebuilds every button from the stories that remain, so the list shows the
    /// deletion.
    /// </summary>
    public void DeleteCurrent()
    {   
        GameObject toDelete = null;
        for (int i = 0; i < m_buttons.Count; i++)
        {
            GameObject button = m_buttons[i];
            var storyButton = button.GetComponent<UI_StorySelectButton>();
            
            if (storyButton != null)
            {
                if (storyButton.m_path == m_path)
                {
                    toDelete = button;
                }
            }
            else
            {
                Debug.Log("No butts!");
            }

        }
        if (toDelete != null)
        {
            m_buttons.Remove(toDelete);
            Destroy(toDelete);
        }
        else
        {
            Debug.Log("huh no button to delete....");
        }
        m_manager.DeleteStory(m_path, true);
        Initialise();
        m_popup.Close();
    }

    /// <summary>
    /// Order: switch to the game screen, clear the scene, start loading the story at m_path, then
    /// initialise the game screen in load mode.
    /// </summary>
    public void LoadGame()
    {
        GoToGameScreen(true);
        Debug.Log("STORY SELECT ");
        Singleton<SceneObjectHandler>.Instance.ClearGame();
        Singleton<RecordSequence>.Instance.BeginStoryLoad(m_path, true);
        Singleton<UI_GameScreenHandler>.Instance.Initialise(UI_GameScreenHandler.LoadType.loadGame);
    }
}
