using UnityEngine;

public class UI_GSAnimTimer : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Leaving the countdown state releases the recording coroutine's wait loop.
        UI_GameScreenHandler.s_PlayingCountdown = false;
    }





}
