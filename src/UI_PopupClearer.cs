/*
 * Deactivates the animated GameObject whenever the animator leaves the state carrying this
 * behaviour.
 */
using UnityEngine;

public class UI_PopupClearer : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SetActive(false);
    }
}
