/*
 * Raises the static e_animDone event on entering any state that uses this behaviour; all instances
 * share the event.
 */
using UnityEngine;

public class UI_PulseDone : StateMachineBehaviour {


    public delegate void d_UIPulse ();
    public static event d_UIPulse e_animDone;

	 override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (e_animDone!=null) {
            e_animDone();
        }
	}
}
