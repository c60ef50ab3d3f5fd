/*
 * Raises UI_ScreenHandler's screen-change event on state exit, deactivating the previous screen,
 * unless doesNotClear is set.
 */
using UnityEngine;

public class UI_animScreenClear : StateMachineBehaviour {
    public bool doesNotClear;
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!doesNotClear)
        {
            UI_ScreenHandler.ScreenChange();
        }
    }

}
