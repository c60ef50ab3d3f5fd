/*
 * Action panel attached to a sequence button, offering edit, delete and playback. Opening a panel
 * raises the static e_rolledOut event, which hides every registered panel, before this one sets
 * its isOut flag, so the others fold in. Panels register in Initialise and leave in Deregister or
 * OnDestroy. Edit and playback act on the top bar's m_currentSelectionBtn, which the button's
 * click selects before toggling this panel.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * Handles the duplicate, delete, options buttons that appear when hitting a button. Not the best name
 * for the class since we're not showing these options when the buttons are rolled over but after
 * they've been pressed
 */
public class UI_SequenceSelectionRollout : MonoBehaviour
{
    public Button m_edit;
    public Button m_delete;
    public Button m_playback;
    private UI_FinishStoryPopup m_storyActions;
    private UI_SequenceSelectionButton m_button;
    private Animator m_anim;
    public Color m_btnStandard;
    public Color m_btnDisabled;
    public delegate void d_Rollout();
    public static event d_Rollout e_rolledOut;

    void Start(){
        m_anim = GetComponent<Animator>();
        m_playback.onClick.AddListener(()=> PlaybackSequence());

        m_edit.onClick.AddListener(()=> GoToEdit());

        m_delete.onClick.AddListener(()=> DeleteSequence());
    }

    void OnDestroy(){
        e_rolledOut -= HideRollout;
    }
    public void Initialise(UI_FinishStoryPopup storyActions, UI_SequenceSelectionButton button){
        // Starts inactive; ShowRollout activates it when first opened.
        gameObject.SetActive(false);
        e_rolledOut += HideRollout;
        m_anim = GetComponent<Animator>();
        m_storyActions = storyActions;
        m_button = button;
    }

    public void Deregister(){
        e_rolledOut -= HideRollout;
    }

    private void HideRollout(){
        Debug.LogSpam("Hiding Rollout");
        m_anim.SetBool("isOut", false);
    }

    //called by fake button from UI_SequenceSelectionButton.OpenSequence()
    public void ShowRollout(){
        gameObject.SetActive(true);
        Debug.LogSpam("Showing Rollout");
        // Raised before isOut is set, because this panel's own HideRollout also runs on this event
        // and would undo it.
        e_rolledOut?.Invoke();
        m_anim.SetBool("isOut", true);
        if (RecordSequence.Instance.IsCurrent(m_button.sequence)){
            SetEditButton(false);
        } else {
            SetEditButton(true);
        }

    }

    public void ToggleRollout(){
        Debug.LogSpam("Toggling Rollout");
        // The animator's isOut bool is the only record here of whether the panel is out.
        if (m_anim.GetBool("isOut")){
            HideRollout();
        } else {
            ShowRollout();
        }
    }

    private void SetEditButton(bool on){
        m_edit.interactable = true;
    }

    //called by rollout delete button
    private void DeleteSequence(){
        // Only opens the story screen's are-you-sure popup; nothing is removed here.
        m_storyActions.m_areYouSurePopup.Open();
    }

    //called by edit button
    public void GoToEdit(){
        CameraShake.Instance.SetGreyScale(false);
        Sequence nextSequence = UI_GameScreenHandler.Instance.m_topBarHandler.m_currentSelectionBtn.sequence;
        // The story is saved before the other sequence is loaded. The player then shows the frame
        // at sequenceLength before the edit screen opens.
        RecordSequence.Instance.SaveStory();
        RecordSequence.Instance.LoadSequence(nextSequence, true);
        RecordSequence.Instance.PlaySequenceFrame(nextSequence.sequenceLength);
        UI_GameScreenHandler.Instance.ShowEditScreen();
        UI_GameScreenHandler.Instance.m_topBarHandler.ShowBar();
    }

    //called by Playback button
    public void PlaybackSequence(){
        Sequence currentSequence = UI_GameScreenHandler.Instance
            .m_topBarHandler.m_currentSelectionBtn.sequence;

        // Save and load run only when a sequence other than the current one is selected.
        if (currentSequence != RecordSequence.Instance.currentSequence){
            RecordSequence.Instance.SaveStory();
            RecordSequence.Instance.LoadSequence(currentSequence, true);
        }
        RecordSequence.Instance.PlaybackSequence();
        m_storyActions.m_screen.Close();
        // CloseAndReturn removes itself when playback finishes, so the return to the add/finish
        // panel happens once per playback.
        RecordSequence.e_playbackFinished += CloseAndReturn;
        CameraShake.Instance.SetGreyScale(false);
    }

    //called by Recording finish so that we don't get confused.
    private void CloseAndReturn(){
        CameraShake.Instance.SetGreyScale(false);
        UI_GameScreenHandler.Instance.ShowAddFinishPanel(false);
        RecordSequence.e_playbackFinished -= CloseAndReturn;
    }
}
