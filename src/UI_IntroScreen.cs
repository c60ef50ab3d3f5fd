/*
 * Main menu screen. On enable it resets the camera, logs the menu load and decides whether to show
 * the toy button, waiting for the region lookup if that has not finished. The toy button appears
 * only when the internet is reachable, an advertising region is supported and a download of the
 * toy video URL succeeds. NewGame, LoadGame and ShopButton are menu actions that hand control to
 * the game screen handler, the story recorder and the video player.
 */
using UnityEngine;
using System.Collections;

public class UI_IntroScreen : UI_SwitchableScreen
{
    public UI_GameScreenHandler m_screenHandler;
    public UI_SwitchableScreen m_tooManyStories;

    public RegionalCheck regional;
    public GameObject m_toyButton;
    public GameObject m_buyPanel;
    static public bool s_isTransitioning = false;

    Coroutine m_urlTestCoroutine;
    /// <summary>
    /// Kept so OnDisable can dispose a download that is still in flight.
    /// </summary>
    WWW m_toyRequest;


    void OnEnable()
    {
        CameraHandler.Move(Vector2.zero);

        Analytics.TrackAction("main_menu_loaded", null);

        m_toyButton.SetActive(false);
        // If the region is not known yet, the check runs when RegionalCheck raises its event.
        if(regional.regionData == null)
        {
            RegionalCheck.e_RegionAcquired += CheckToy;
        }
        else
        {
            CheckToy();
        }

        Singleton<UI_Audio>.Instance.DuckMusic(false);
    }

    void OnDisable()
    {
        RegionalCheck.e_RegionAcquired -= CheckToy;
        // A toy check cut short by the disable releases its request; the next enable checks again.
        if (m_toyRequest != null)
        {
            m_toyRequest.Dispose();
        }
    }

    public void CheckToy()
    {
        // Unsubscribing first means one region event runs the check once; removing a handler that
        // was never added does nothing.
        RegionalCheck.e_RegionAcquired -= CheckToy;
        m_toyButton.SetActive(false);

        // Each guard returns with the toy button still hidden: no network, no supported region, or
        // no toy video URL.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        
        AdvertisingRegionDataObject regionData = regional.currentAdvertisingSupportedRegion;
        if(regionData == null)
        {
            return;
        }

        if(string.IsNullOrEmpty(Singleton<StoreAndVideoLinkManager>.Instance.m_toyVideoUrl))
        {
            return;
        }
        
        
        m_urlTestCoroutine = StartCoroutine(CheckURLForToy());
    }

    IEnumerator CheckURLForToy()
    {
        string url = Singleton<StoreAndVideoLinkManager>.Instance.m_toyVideoUrl;
        WWW request = m_toyRequest = new WWW(url);
        // Waits until the download finishes or fails.
        yield return request;

        // Downloaded bytes without an error count as proof that the video exists.
        if(request.error == null && request.bytesDownloaded > 0)
        {
            m_toyButton.SetActive(true);
        }
        if(m_urlTestCoroutine != null)
        {
            StopCoroutine(m_urlTestCoroutine);
        }

        request.Dispose();
    }

    bool CheckStories()
    {
        StoryDataManager dataManager = new StoryDataManager();
        // The too-many-stories screen opens and the new game is refused only when no empty save
        // slot is left.
        if (dataManager.EmptySaveSlotExists() == false)
        {
            Debug.Log("Oh No!");

            m_tooManyStories.Open();
            return false;

        }
        
        return true;
    }

    public void NewGame()
    {
        if (CheckStories())
        {
            // Order: transition, switch to the game screen, initialise it as a new game, clear the
            // scene, then start a fresh story.
            Singleton<UI_ScreenHandler>.Instance.m_transitionHandler.DoRandomTransition();
            m_screenHandler.m_screen.GoToScreen(m_screenHandler.gameObject);
            m_screenHandler.Initialise(UI_GameScreenHandler.LoadType.newGame);
            Debug.Log("INTRO SCREEN");
            Singleton<SceneObjectHandler>.Instance.ClearGame();
            Singleton<RecordSequence>.Instance.CreateNewStory();
        }

        
    }

    public void LoadGame()
    {
        Singleton<UI_ScreenHandler>.Instance.m_transitionHandler.DoRandomTransition();
      m_screenHandler.m_screen.GoToScreen(m_screenHandler.gameObject);
      Debug.Log("INTRO SCREE _ LOAD GAME");
      Singleton<SceneObjectHandler>.Instance.ClearGame();
      // The story path is fixed to story_0.story under persistentDataPath.
      Singleton<RecordSequence>.Instance.BeginStoryLoad(Application.persistentDataPath + "/story_0.story", true);
      Singleton<UI_GameScreenHandler>.Instance.Initialise(UI_GameScreenHandler.LoadType.loadGame);
        Debug.Log("PINGPING");
      Singleton<UI_GameScreenHandler>.Instance.m_bottomBarHandler.CheckNewSceneButtonValidity();

        
    }

    public void ShopButton()
    {
        FullScreenVideoPlayer.PlayOnlineVideo(Singleton<StoreAndVideoLinkManager>.Instance.m_toyVideoUrl);
        // The video plays in every case; the buy panel opens only when a store link is set and the
        // panel is assigned.
        if (!string.IsNullOrEmpty(Singleton<StoreAndVideoLinkManager>.Instance.m_toyStoreLinkUrl) && m_buyPanel != null)
        {
            GoToScreen(m_buyPanel);
        }
    }

}
