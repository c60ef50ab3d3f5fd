/*
 * Plays transition animations through an animator. DoRandomTransition raises the static busy flag,
 * which UI_TransitionTimer clears on state exit, then picks a type from 0 to 3.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UI_TransitionHandler : MonoBehaviour {
    Animator m_transition;
    public static bool s_isTransitioning;
    // Use this for initialization
    void Start () {
        m_transition = GetComponent<Animator>();
	}
    [ContextMenu("GO")]
    public void DoRandomTransition()
    {
        s_isTransitioning = true;
        int randomindex = UnityEngine.Random.Range(0, 4);
        Transition(randomindex);
    }
    /// <summary>
    /// Called directly, this leaves s_isTransitioning unchanged.
    /// </summary>
    public void Transition(int transition)
    {
        m_transition.SetInteger("TransitionType", transition);
        m_transition.SetTrigger("Transition");
    }
}
