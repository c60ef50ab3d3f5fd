/*
 * Drives the story actions screen: it opens and closes its UI_SwitchableScreen, shows Continue
 * once a pulse animation finishes, and reloads the top bar's sequence buttons. ShowEverything
 * opens the screen and reloads the list. It shows the preview when no buttons exist or the current
 * sequence is unrecorded, then raises e_popupShown. Showing the preview marks the current sequence
 * recorded, so a second ShowEverything on the same sequence skips it. Record and Continue hand
 * control back to UI_GameScreenHandler.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_FinishStoryPopup : MonoBehaviour
{
    public Button m_continueButton;
    private UI_GSTopBar m_topBarHandler;
    public GameObject m_previewImage;
    public UI_SwitchableScreen m_screen {get; private set;}
    public UI_SwitchableScreen m_areYouSurePopup;
    public UI_SwitchableScreen m_readyPopup;
    public delegate void d_finishPopup();
    public static event d_finishPopup e_popupShown;
    private Coroutine m_ohBoy;
    public void Start(){
        m_continueButton.onClick.AddListener(() => ShowReadyPopup());
        m_screen = GetComponent<UI_SwitchableScreen>();
        // The static event keeps this handler until OnDestroy removes it.
        UI_PreviewDone.e_animDone += LoadButtonList;
    }

    /// <summary>
    /// Every enable hides Continue until ShowContinue runs, and the ready and are-you-sure popups.
    /// </summary>
    void OnEnable(){
        m_continueButton.gameObject.SetActive(false);
        Initialise();
    }

    void OnDestroy(){
        UI_PreviewDone.e_animDone -= LoadButtonList;
        UI_PulseDone.e_animDone -= ShowContinue;
    }
    
    public void Initialise(){
        GetTopBar();
        m_readyPopup.gameObject.SetActive(false);
        m_areYouSurePopup.gameObject.SetActive(false);
    }

    private void GetTopBar(){
        if (UI_GameScreenHandler.Instance != null){
            m_topBarHandler = UI_GameScreenHandler.Instance.m_topBarHandler;
        }
    }

    /// <summary>
    /// ShowContinue unsubscribes itself, so each Open subscribes again. Removing first keeps a
    /// single subscription if Open runs twice before the pulse ends.
    /// </summary>
    public void Open(){
        UI_PulseDone.e_animDone -= ShowContinue;
        m_screen = GetComponent<UI_SwitchableScreen>();
        UI_PulseDone.e_animDone += ShowContinue;
        m_screen.Open();
    }

    /// <summary>
    /// Skips the pulse wait: Continue is shown at once.
    /// </summary>
    public void ForceOpen(){
        gameObject.SetActive(true);
        ShowContinue();
        Debug.LogCheck("Force opening Story Action Screen: " + gameObject.activeInHierarchy);
    }

    public void Close(){
        m_screen = GetComponent<UI_SwitchableScreen>();
        m_screen.Close();
    }

    //refreshes story
    public void ShowEverything(){
        m_screen = GetComponent<UI_SwitchableScreen>();
        GetTopBar();
        m_screen.Open();
        if (m_topBarHandler.m_spawnedButtons.Count == 0){
            ShowPreview();
        } else {
            m_topBarHandler.LoadButtonList();
            if (!RecordSequence.Instance.currentSequence.hasBeenRecorded){
                ShowPreview();
            }
        }
        
        e_popupShown?.Invoke();
    }

    private void ShowContinue(){
        UI_PulseDone.e_animDone -= ShowContinue;
        m_continueButton.gameObject.SetActive(true);
    }
    
    public void LoadButtonList(){
        m_topBarHandler.LoadButtonList();
    }

    public void ShowPreview(){
        m_previewImage.SetActive(true);
        m_previewImage.GetComponent<UI_StoryActionScreenPreview>().Initialise();
        RecordSequence.Instance.currentSequence.hasBeenRecorded = true;
    }

    public void ShowReadyPopup(){
        m_readyPopup.Open();
    }

    //Recording finish so that we don't get confused.
    private void CloseAndReturn(){
        CameraShake.Instance.SetGreyScale(false);
        UI_GameScreenHandler.Instance.ShowAddFinishPanel(false);
        RecordSequence.e_playbackFinished -= CloseAndReturn;
    }

    public void Record(){
        CameraShake.Instance.SetGreyScale(false);
        UI_GameScreenHandler.Instance.DoRecording();
        GetComponent<UI_SwitchableScreen>().Close();

    }
}
