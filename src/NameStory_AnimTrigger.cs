/*
 * Fires move triggers only on a change of position, so repeated calls queue no extra animator
 * triggers.
 */
using UnityEngine;

public class NameStory_AnimTrigger : MonoBehaviour {

    public Animator m_anim;
    bool centered = true;
	

    public void moveUp()
    {
        if(centered)
        {
            m_anim.SetTrigger("NameStory_MoveUp");
            centered = false;
        }
    }

    public void moveDown()
    {
        if (!centered)
        {
            m_anim.SetTrigger("NameStory_MoveDown");
            centered = true;
        }
    }
}
