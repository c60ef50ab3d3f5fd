using UnityEngine;
using UnityEngine.UI;

/*
 * Handles the addition of new sequences from the add button button. Not a confusing
 * sentence at all, hopefully an easy class to keep track of
 */
public class UI_SequenceAddButton : MonoBehaviour
{
    public Button btn;
    public UI_GSTopBar m_sequenceHandler;
    bool hasListener;
	
    public void Initialise(UI_GSTopBar handler){
        m_sequenceHandler = handler;
        btn = GetComponent<Button>();
        // Initialise can be called again, so the flag stops a second click listener from being
        // added.
        if (!hasListener){
            btn.onClick.AddListener(() => AddNewSequence());
            hasListener = true;
        }

        // Low quality halves the limit. For example, a limit of 10 becomes 5, and an odd 9 becomes
        // 4 because of integer division.
        int maxSequences = Config.Instance.m_maxSequences;
        if (StartupQuality.m_lowQuality){
            maxSequences /= 2;
        }
        if (m_sequenceHandler.sequenceCount >= maxSequences){
            btn = GetComponent<Button>();
            btn.interactable = false;
        } else {
            btn = GetComponent<Button>();
            btn.interactable = true;
        }
    }

    //called by button action
    public void AddNewSequence(){
        Debug.LogSpam("Adding new sequence");
        UI_GameScreenHandler.Instance.m_addFinishPopup.Close();
        UI_GameScreenHandler.Instance.ShowBackgroundScreen();
        // The story is saved before a sequence is added. The old button is deselected before the
        // new sequence loads.
        RecordSequence.Instance.SaveStory();
        m_sequenceHandler.m_currentSelectionBtn.Deselect();
        Sequence newSequence = RecordSequence.Instance.AddNewStorySequence();
        RecordSequence.Instance.LoadSequence(newSequence, true);
        // Keeps the add button after every sequence button.
        transform.SetAsLastSibling();
        CameraShake.Instance.SetGreyScale(false);
    }
}
