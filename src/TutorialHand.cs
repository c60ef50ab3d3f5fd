/*
 * Plays tutorial hand animations on an animator for a given tutorial type.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialHand : MonoBehaviour
{
    public GameObject m_handDisplay;
    public Animator m_handAnim;
    TutorialUIHandler m_handler;

    public void Initialise(TutorialUIHandler handler)
    {
        m_handler = handler;
    }


    public void SetAnim(TutorialUIHandler.tutType type)
    {
        m_handAnim.SetTrigger("Start");
        Debug.Log("setting animation: " + type.ToString());
        // The trigger name is the enum member's name, so each tutType value needs a matching
        // animator trigger.
        m_handAnim.SetTrigger(type.ToString());
    }


}
