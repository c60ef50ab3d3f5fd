/*
 * Action popup for the story selected in m_load, whose path each action uses or hands off to.
 * Start attaches the play, edit and delete handlers to their buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LoadStoryPopup : UI_SwitchableScreen
{
    public Button m_play;
    public Button m_edit;
    public Button m_share;
    public Button m_delete;
    public UI_StorySelect m_load;
    public GameObject m_shareScreen;

	// Use this for initialization
	public void Start () 
    {
        m_play.onClick.AddListener(() => OpenPlay());
        m_edit.onClick.AddListener(() => OpenEdit());
        m_delete.onClick.AddListener(() => DeleteStory());
	}
	

    private void OpenPlay()
    {
        // Switches to the game screen first, then plays the story back in view-only mode with all
        // UI hidden and music forced off.
        m_load.GoToGameScreen(false);
       Singleton<RecordSequence>.Instance.BeginStoryLoad(m_load.m_path,false);
       m_load.m_screenHandler.m_type = UI_GameScreenHandler.LoadType.viewMovie;
       m_load.m_screenHandler.HideAllUI();
       Singleton<RecordFullStory>.Instance.PlayBackEntireStory(false,RecordFullStory.dest.stories);
       Singleton<UI_GameScreenHandler>.Instance.m_videoPlayer.Initialise(true);
       Singleton<UI_Audio>.Instance.ForceMusicOff();
        m_play.GetComponent<ButtonEX>().ButtonAnalytic("story_viewed"); 
    }

    private void OpenEdit()
    {
        m_load.LoadGame();
       Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.CheckNewSceneButtonValidity();
         m_edit.GetComponent<ButtonEX>().ButtonAnalytic("story_opened_for_editing");
    }

    private void OpenShare()
    {
        StoryDataManager manager = new StoryDataManager();
        // Metadata for the selected path is set on the share screen before it is shown.
        Singleton<UI_ScreenHandler>.Instance.m_share.m_currentStoryMetadata = manager.LoadStoryMetadataForStorypath(m_load.m_path);
        GoToScreen(m_shareScreen);

        m_share.GetComponent<ButtonEX>().ButtonAnalytic("share_button_pressed");
    }
    private void DeleteStory()
    { 
        // Only opens the delete popup held by m_load.
        m_load.m_deletePopup.Open();
    }

}
