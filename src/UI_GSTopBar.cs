/*
 * Runs the in-game top bar: its stop, hide, home, stories and help buttons, and a strip holding
 * one selection button per recorded sequence of the current story, plus an add button kept last.
 * LoadButtonList rebuilds the strip from scratch whenever the bar is shown, and ClearAllSequences
 * destroys it when the bar is hidden or initialised, leaving m_spawnedButtons null in between.
 * Each sequence button increments sequenceCount, which the add button reads to limit new
 * sequences. m_isShown, from UI_GSBar, records whether the In or Out trigger was last sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
 * Handles the bars seen when your're in the Game Scene (Hide, home, record stop); possibly
 * come up with another name so the two don't get confused
 */
public class UI_GSTopBar : UI_GSBar
{
    #region fields
    public Button m_recordButton;
    public Button m_hideButton;
    public Button m_homeButton;
    public Button m_backStories;
    public Button m_helpButton;

    private Animator m_hideAnimator;

    public GameObject buttonPrefab;

    public GameObject m_placeholder;

    public UI_SwitchableScreen m_gameplaySettings;

    private UI_GameScreenHandler m_handler;

    public UI_FinishStoryPopup m_storyActionsScreen;

    [Header("Sequence holder refs")]
    public Transform holder;

    private GameObject m_spawnedAddButton;

    public UI_SequenceSelectionButton m_currentSelectionBtn;
    public List<UI_SequenceSelectionButton> m_spawnedButtons;

    [HideInInspector]
    public int sequenceCount;

    public bool m_showAssets;
    #endregion

    #region Initialisation
    void Start () {
        m_backStories.onClick.AddListener(() => {GoToStories();});
        m_recordButton.onClick.AddListener(() => {StopRecording();});
        m_homeButton.onClick.AddListener(() => {GoHome();});
        m_hideButton.onClick.AddListener(() => {ToggleBarAndAnimate();});
        m_helpButton.onClick.AddListener(() => {ShowSettings();});
    }

    //Initialise the GS bar
    public void Initialise(UI_GameScreenHandler handler){
        // With m_isShown false, the HideBar below sends no Out trigger.
        m_isShown = false;
        m_handler = handler;
        
        ToggleRecordButton(false);
        ToggleHideButton(true);
        
        // Must be fetched before AnimateHideButtonOut, which uses it.
        m_hideAnimator = m_hideButton.GetComponent<Animator>();
        AnimateHideButtonOut();
        
        HideBar();
        ClearAllSequences();
    }
    #endregion

    #region Button Functions
    /// <summary>
    /// The In trigger fires only on a change from hidden to shown, but the button list is reloaded
    /// on every call.
    /// </summary>
    public override void ShowBar(){
        m_panel.gameObject.SetActive(true);
        if (!m_isShown){
            m_isShown = true;
            m_panel.SetTrigger("In");
        }
        LoadButtonList();
    }

    public override void HideBar(){
        m_panel.gameObject.SetActive(false);
        if (m_isShown){
            m_isShown = false;
            m_panel.SetTrigger("Out");
        }

        ClearAllSequences();
    }

    //called by the stop button in the top bar
    private void StopRecording(){
        m_handler.StopActiveRecording();

        if (m_showAssets){
            m_handler.ShowEditScreen();
        }
    }

    //called by home button
    private void GoHome(){
        m_handler.ShowReturnPopup(UI_ReturnHomePopup.destination.home);
        // The current story file is deleted only when the popup's confirm is pressed, so cancel keeps it.
        m_handler.m_returnPopup.GetComponent<UI_ReturnHomePopup>().m_confirm.onClick.AddListener(() => RecordSequence.Instance.dataManager.DeleteStory(RecordSequence.Instance.currentStoryFilepath, false));
    }

    private void GoToStories(){
        m_handler.ShowReturnPopup(UI_ReturnHomePopup.destination.mystories);
    }

    //toggle hide button
    public void ToggleBarAndAnimate(){
        // The analytics value reports the state after toggling: true when the bar is now shown.
        ToggleBar();
        //Log hide button press
        Dictionary<string,object> eventData = new Dictionary<string, object>(){
            {"displaying", true}
        };

        if (m_isShown){
            AnimateHideButtonIn();
            eventData["displaying"] = true;
            Analytics.TrackAction("pull_out_menu_button_tapped", eventData );
        }
        else{
            AnimateHideButtonOut();
            eventData["displaying"] = false;
            Analytics.TrackAction("pull_out_menu_button_tapped", eventData );
        }
    }

    private void AnimateHideButtonIn(){
        m_hideAnimator.SetTrigger("In");
    }

    private void AnimateHideButtonOut(){
        m_hideAnimator.SetTrigger("Out");
    }

    public void ShowSettings(){
        m_gameplaySettings.Open();
    }
    #endregion

    //Sequencing
    #region Buttons
    //Load sequence buttons based on current story
    public void LoadButtonList(){
        Debug.LogSpam("Reloading Buttons");
        ClearAddButton();
        ClearAllSequences();
        if (m_spawnedButtons == null){
            m_spawnedButtons = new List<UI_SequenceSelectionButton>();
        }
        
        // Buttons are spawned and selected with the panel active, and its previous active state is
        // restored afterwards.
        bool cachedState = m_panel.gameObject.activeInHierarchy;
        m_panel.gameObject.SetActive(true);
        for (int i = 0; i < RecordSequence.Instance.currentStory.objects.Count; i++){
            Sequence currentSeq = RecordSequence.Instance.currentStory.objects[i];
            // Only recorded sequences get a button. A button matching the current sequence is
            // selected, which also stores it as m_currentSelectionBtn.
            if (currentSeq.hasBeenRecorded){
                UI_SequenceSelectionButton button = AddSequence(currentSeq, false);

                //this one is selected if it's the same thing as currentseq
                if (currentSeq == RecordSequence.Instance.currentSequence){
                    button.Select();
                }

                button.DisplayButton();
            }
        }

        HighlightCurrentSceneButton();
        m_panel.gameObject.SetActive(cachedState);

        // Sorting after the loop sets each button's sibling position from its sequence's
        // sequenceIndex rather than its order in the story list, and refreshes the selected
        // thumbnail.
        SortSequenceSelectionButtons();
        ShowAddButton();
    }

    /// <summary>
    /// Falls back to the first spawned button when no selection is stored. With no buttons, nothing
    /// is selected.
    /// </summary>
    private void HighlightCurrentSceneButton(){
        if (m_currentSelectionBtn == null){
            if (m_spawnedButtons.Count > 0){
                Debug.Log("red", "oh boy!", "No button currently selected.");
                m_spawnedButtons[0].Select();
            }
        } else {
            m_currentSelectionBtn.Select();
        }
    }
    #endregion
    #region Sequence Selection
    public UI_SequenceSelectionButton AddSequence(Sequence sequence, bool select){
        // Appends to m_spawnedButtons, so the list must exist; LoadButtonList recreates it after
        // ClearAllSequences sets it to null.
        GameObject buttonObject = ObjectUtils.SpawnAndParentUI(buttonPrefab, holder.gameObject);
        UI_SequenceSelectionButton button = buttonObject.GetComponent<UI_SequenceSelectionButton>();
        button.Initialise(sequence, this, select);
        m_spawnedButtons.Add(button);
        ArrangeAddButton();
        return button;
    }
    
    private void SortSequenceSelectionButtons(){
        for (int i = 0; i < m_spawnedButtons.Count; i++){
            UI_SequenceSelectionButton button = m_spawnedButtons[i];
            button.transform.SetSiblingIndex(button.sequence.sequenceIndex);
            //check for updated thumbnail
            button.UpdateCurrentImage();
        }

        ArrangeAddButton();
    }

    //clear all sequences
    private void ClearAllSequences(){
        // Reset to 0 because each button's Initialise increments it. Rollout handlers are
        // deregistered before destruction, so the static e_rolledOut keeps no handlers of
        // destroyed rollouts.
        sequenceCount = 0;
        if (m_spawnedButtons != null) {
            for (int i = 0; i < m_spawnedButtons.Count; i++){
                UI_SequenceSelectionButton button = m_spawnedButtons[i];
                button.m_rollout.Deregister();
                Destroy(button.gameObject);
            }
            m_spawnedButtons.Clear();
            m_spawnedButtons = null;
        }
    }

    //toggle add button on/off
    private void ClearAddButton(){
        if (m_spawnedAddButton != null){
            Destroy(m_spawnedAddButton);
            m_spawnedAddButton = null;
        }
    }

    /// <summary>
    /// Keeps the add button after every sequence button. While LoadButtonList adds buttons,
    /// ClearAddButton has already run, so this logs the warning branch.
    /// </summary>
    private void ArrangeAddButton(){
        if (m_spawnedAddButton != null) {
            m_spawnedAddButton.transform.SetAsLastSibling();
        } else {
            Debug.LogWarning("No add button available");
        }
    }

    //spawn the add button
    private void ShowAddButton(){
        // No add button appears when the story already has m_maxStories sequences or more, or
        // while the current sequence is unrecorded. For example, with a limit of 5 and 5
        // sequences, the strip ends at the last scene button.
        if (RecordSequence.Instance.currentStory.objects.Count >= Config.Instance.m_maxStories){
            return;
        }
        if (!RecordSequence.Instance.currentSequence.hasBeenRecorded){
            return;
        }
        GameObject addButtonObject = ObjectUtils.SpawnAndParentUI(m_placeholder, holder.gameObject);
        m_spawnedAddButton = addButtonObject;
        ArrangeAddButton();
        UI_SequenceAddButton addButton = addButtonObject.GetComponent<UI_SequenceAddButton>();
        addButton.Initialise(this);
    }
    #endregion
    #region Toggle Visibility
    public void ToggleRecordButton (bool toggle){
        m_recordButton.gameObject.SetActive(toggle);
    }
    public void ToggleStoryButton (bool toggle){
        m_backStories.gameObject.SetActive(toggle);
    }

    public void ToggleHideButton (bool toggle){
        m_hideButton.gameObject.SetActive(toggle);
    }

    public void ToggleHomeButton (bool toggle){
        m_homeButton.gameObject.SetActive(toggle);
    }
    #endregion
}
