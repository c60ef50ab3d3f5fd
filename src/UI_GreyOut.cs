using UnityEngine;

/// <summary>
/// Attach to an animator state so the screen is greyed for exactly as long as that state runs.
/// </summary>
public class UI_GreyOut : StateMachineBehaviour {

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        Singleton<CameraShake>.Instance.SetGreyScale(true);
	}

	//OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
    {
        // Turns greyscale off on exit. If the object is destroyed mid-state, exit may not run and
        // the grey can remain.
        Singleton<CameraShake>.Instance.SetGreyScale(false);
	}
}
