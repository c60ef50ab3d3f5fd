/*
 * Clears the chosen static busy flags when its animator state exits; UI_ScreenHandler's wait loops
 * poll these flags.
 */
using UnityEngine;

public class UI_TransitionTimer : StateMachineBehaviour
{
    public bool isTransition;
    public bool isBG;
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(isTransition)
        {
            UI_TransitionHandler.s_isTransitioning = false;
        }
        if(isBG)
        {
            UI_BGAnimationHandler.s_isTransitioning = false;
        }
    }
}
