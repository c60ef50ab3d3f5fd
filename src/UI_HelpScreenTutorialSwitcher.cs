/*
 * When its animator state exits, hides the tutorial blocker and, if the help screen opened the
 * tutorials, returns to help.
 */
using UnityEngine;

public class UI_HelpScreenTutorialSwitcher : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (UI_SettingsHelp.s_showingTuts)
		{
			Singleton<UI_ScreenHandler>.Instance.m_help.ComeBackToHelp();
		}
		TutorialUIHandler.Instance.m_blocker.SetActive(false);
	}
}
