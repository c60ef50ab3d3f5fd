using UnityEngine;

public class BGRemover : StateMachineBehaviour
{
	// Called when a state exits for the animator state machines
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
        // Destroys the whole object carrying the animator as soon as any state this behaviour sits
        // on is left.
        Destroy(animator.gameObject);
    }
}
