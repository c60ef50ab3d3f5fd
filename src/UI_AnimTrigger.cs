/*
 * Raises a static event whenever an animator state using this behaviour is entered, so listeners
 * need no reference to the animator.
 */
using UnityEngine;

public class UI_AnimTrigger : StateMachineBehaviour {

    public delegate void AnimTrigger();
    public static event AnimTrigger triggerEvent;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (triggerEvent != null) {
            triggerEvent();
        }
    }
}
