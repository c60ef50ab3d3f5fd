/*
 * Connects a popup's play, continue and delete buttons, each optional, to the game screen handler,
 * and carries out a confirmed scene deletion. Each action first re-reads the UI_GameScreenHandler
 * singleton, which GetHandler leaves unchanged while it is null, and switches grey-scale off.
 * ReturnToBackgrounds closes the story actions screen, then either resets the only scene or
 * deletes the selected one and returns to editing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ConfirmPopup : MonoBehaviour
{
    public Button m_playScene;
    public Button m_continue;
    public Button m_deleteScene;
    private UI_GameScreenHandler m_handler;

    public void Start(){
        GetHandler();
        if (m_playScene != null){
            m_playScene.onClick.AddListener(() => PlaybackSequence());
        }

        if (m_continue != null){
            m_continue.onClick.AddListener(() => ShowAddFinishPanel());
        }

        if (m_deleteScene != null){
            m_deleteScene.onClick.AddListener(() => ShowAreYouSure());
        }
        
    }

    private void GetHandler(){
        if (UI_GameScreenHandler.Instance != null){
            m_handler = UI_GameScreenHandler.Instance;
        }
    }

    private void ShowAddFinishPanel(){
        GetHandler();
        CameraShake.Instance.SetGreyScale(false);
        m_handler.ShowAddFinishPanel(false); 
    }

    private void ShowAreYouSure(){
        GetHandler();
        CameraShake.Instance.SetGreyScale(false);
        m_handler.m_areyousurePopup.Open();
        m_handler.m_areyousurePopup.GetComponent<UI_ReturnHomePopup>().Initialise(UI_ReturnHomePopup.destination.editMode);
    }

    //Called by button over foreground
    private void PlaybackSequence(){
        GetHandler();
        CameraShake.Instance.SetGreyScale(false);
        GetComponent<UI_SwitchableScreen>().Close();
        m_handler.StartPlayback();
    }

    //Called by are you sure popup.
    public void ReturnToBackgrounds(){
        GetHandler();
        CameraShake.Instance.SetGreyScale(false);

        m_handler.m_topBarHandler.m_storyActionsScreen.m_screen.ForceClose();

        // A story with exactly one sequence keeps it: the sequence is marked unrecorded, the
        // background screen is shown and the scene is cleared. With more, the selected button's
        // DeleteSequence removes the sequence and loads a neighbour.
        if (RecordSequence.Instance.currentStory.objects.Count == 1){
            RecordSequence.Instance.currentSequence.hasBeenRecorded = false;
            m_handler.ShowBackgroundScreen();
            Debug.Log("CONFIRM POPUP");
            SceneObjectHandler.Instance.ClearGame();
        } else {
            Debug.LogCheck("Deleting sequence");
            m_handler.m_topBarHandler.m_currentSelectionBtn.DeleteSequence();
            UI_GameScreenHandler.Instance.ShowEditScreen();
        }


    }
}
