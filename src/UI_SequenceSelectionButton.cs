/*
 * Shows one thumbnail button per recorded sequence in the top bar strip. Select raises the static
 * e_selected event, which buttons subscribed in Start answer by deselecting. It then marks this
 * button selected and stores it as the bar's m_currentSelectionBtn. The thumbnail is the
 * background preview for the sequence's backgroundId and refreshes when a background update button
 * is pressed. DeleteSequence removes the sequence, loads a neighbour, destroys this button and
 * renumbers the remaining sequences and their audio files.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SequenceSelectionButton : MonoBehaviour
{
    public Sequence sequence;
    public Button btn;
    public Image image;
    public Mask borderMask;
    public UI_GSTopBar m_selectionHandler {get; private set;}
    public bool m_isSelected {get; private set;}
    private Animator m_anim;
    public UI_SequenceSelectionRollout m_rollout;
    public delegate void d_seqBtn();
    public static event d_seqBtn e_selected;

    void Start(){
        e_selected += Deselect;
    }
    
    public void Initialise(Sequence sequence, UI_GSTopBar handler, bool doesSelect){
        this.sequence = sequence;
        m_selectionHandler = handler;
        m_anim = GetComponent<Animator>();
        btn = GetComponent<Button>();
        btn.onClick.AddListener(()=>OpenSequence());

        UI_BackgroundUpdateButton.e_buttonPressed += UpdateButtonImage;

        UpdateButtonImage();
        if (doesSelect){
            Select();
            // A button created already selected is shown when the preview animation ends;
            // ShowButton then unsubscribes itself.
            UI_PreviewDone.e_animDone +=  ShowButton;
        } else {
            Deselect();
        }
        // Adds to the count the add button checks against its limit. ClearAllSequences resets it
        // and DeleteSequence decrements it.
        m_selectionHandler.sequenceCount ++;
        m_rollout.Initialise(m_selectionHandler.m_storyActionsScreen, this);
    }

    void OnDestroy(){
        UI_BackgroundUpdateButton.e_buttonPressed -= UpdateButtonImage;
        UI_PreviewDone.e_animDone -=  ShowButton;
        e_selected -= Deselect;
    }

    public void HideButton(){
        m_anim.SetTrigger("Hide");
    }
    
    private void ShowButton(){
        m_anim.SetTrigger("Show");
        UI_PreviewDone.e_animDone -=  ShowButton;
    }

    public void DisplayButton(){
        m_anim.SetTrigger("Display");
    }

    public void Select(){
        e_selected?.Invoke();
        m_isSelected = true;
        image.color = Color.white;
        borderMask.enabled = true;
        m_selectionHandler.m_currentSelectionBtn = this;
    }

    public void Deselect(){
        m_isSelected = false;
        borderMask.enabled = false;
        image.color = new Color(0.25f,0.25f,0.25f,0.85f);
    }

    public void UpdateButtonImage(){
        Sprite tempSprite = BackgroundManager.Instance.GetPreviewImage(sequence.backgroundId);
        image.sprite = tempSprite;
    }

    public void UpdateCurrentImage(){
        if (m_isSelected){
            UpdateButtonImage();
        }
    }

    /*---------------------------------------------------
    * CALLED BY: UI_ConfirmPopup.ReturnToBackgrounds
    * Removes sequence from story and destroys sequence button
    *
    ---------------------------------------------------*/
    public void DeleteSequence(){
        //find sequence index the current story - sorted in Ascending order

        Sequence tempSeq = null;
        // Ends as the sequence's position in the story list, or the list length if it is absent.
        // For example, deleting the third of four sequences gives 2.
        int tempIndex = 0;
        for(int i = 0; i < RecordSequence.Instance.currentStory.objects.Count; i++){
            Sequence seq = RecordSequence.Instance.currentStory.objects[i];
            if (seq == sequence){
                tempSeq = seq;
                break;
            }
            tempIndex++;
        }

        if (RecordSequence.Instance.currentStory.objects.Contains(tempSeq)){
            Debug.LogSpam("Sequence Deleted: " + tempSeq.sequenceIndex);
            RecordSequence.Instance.currentStory.objects.Remove(tempSeq);
        }
        else
            Debug.LogError("No Sequence Deleted!. " + sequence.sequenceIndex);

        m_selectionHandler.sequenceCount--;
        RecordSequence.Instance.SaveStory();
        
        //then load the selection below. If tempIndex == 0
        //load the one below it, else load the one above
        Sequence sequenceToLoad = null;
        // After removal, index 0 holds the sequence that followed a deleted first one; otherwise
        // the one before is loaded. With four sequences and tempIndex 2, objects[1] is loaded.
        if (tempIndex == 0){
            sequenceToLoad = RecordSequence.Instance.currentStory.objects[tempIndex];
        } else {
            sequenceToLoad = RecordSequence.Instance.currentStory.objects[tempIndex-1];
        }
        RecordSequence.Instance.LoadSequence(sequenceToLoad, true);

        //Destroy button then reorganise buttons
        m_selectionHandler.m_spawnedButtons.Remove(this);
        Destroy(gameObject);

        Story tempStory = RecordSequence.Instance.currentStory;
        //Reorganise assets in story, place them in rough order of object indexes
        for(int i = 0; i < tempStory.objects.Count; i++){
            Sequence seq = tempStory.objects[i];
            seq.sequenceIndex = i;
            // The voice file takes the new index too, so a scene added later at the old index does not overwrite it.
            string fn = StoryDataManager.GetFilenameForPath(RecordSequence.Instance.currentStoryFilepath) + "_audio_" + i + ".wav";
            // Sequences without audio, or whose name already matches, are skipped.
            if (seq.audioFilename != null && seq.audioFilename != fn){
                System.IO.File.Move(System.IO.Path.Combine(Application.persistentDataPath, seq.audioFilename), System.IO.Path.Combine(Application.persistentDataPath, fn), true);
                seq.audioFilename = fn;
            }
        }
        // Saves again so the new indices and audio names are stored; the earlier save held only
        // the removal.
        RecordSequence.Instance.SaveStory();
    }
    
    private void OpenSequence() {
        m_selectionHandler.m_currentSelectionBtn = this;
        Select();
        m_rollout.ToggleRollout();
    }

}
