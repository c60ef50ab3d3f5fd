using UnityEngine;

public class UI_BGAnimationHandler : MonoBehaviour {

    Animator m_transition;
    public static bool s_isTransitioning = false;

    private void OnEnable()
    {
        // The animator is looked up again on enable and before each trigger, so a reference is
        // always present.
        m_transition = GetComponent<Animator>();    //SUPREMELY annoying bug where first frame is sampled so telescopes with animator sprite
    }

        public void PlayIntro()
    {
        m_transition = GetComponent<Animator>();
        m_transition.SetTrigger("Intro");
    }

    public void PlayOutro()
    {
        m_transition = GetComponent<Animator>();
        // Set to true here and never cleared in this class.
        s_isTransitioning = true;
        m_transition.SetTrigger("Outro");
    }

}
