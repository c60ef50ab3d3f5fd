/*
 * Raises the static e_ready event when a state using this behaviour is entered; all instances
 * share the event.
 */
using UnityEngine;

public class UI_TutorialTrigger : StateMachineBehaviour {

    public delegate void d_tutTrigger ();
    public static event d_tutTrigger e_ready;

	 override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (e_ready!=null) {
            e_ready();
        }
	}

  	/// <summary>
  	/// Leaving the state raises nothing.
  	/// </summary>
  	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

	}
}
