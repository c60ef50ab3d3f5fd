/*
 * Animator state behaviour that darkens the Text and Image colours of a button's direct children
 * by darkenPercentage, then restores them. The animator's isPressed bool records whether the
 * colours are currently darkened. Because of that flag, darkening and lightening each run only
 * from the opposite state and cannot stack. States marked m_doesDarken darken on enter and lighten
 * on exit; other states lighten on enter and do nothing on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Button_Darken : StateMachineBehaviour {

    /// <summary>
    /// Expected to be below 100, since Lighten divides by 100 minus this value.
    /// </summary>
    public int darkenPercentage;



    public bool m_doesDarken;

    List<Text> m_textFields;
    List<Image> m_imageFields;

    /// <summary>
    /// Finds the children once per behaviour instance and caches them, so children added later are
    /// not picked up. Only direct children are searched, not deeper descendants.
    /// </summary>
    void PopuplateFields (Animator animator) {
        if (m_textFields==null) {
            m_textFields = new List<Text>();
            for (int i=0; i<animator.transform.childCount; i++) {
                Transform temp = animator.transform.GetChild (i);
                if (temp.GetComponent<Text>()) {
                    m_textFields.Add (temp.GetComponent<Text>());
                }
            }
        }
        if (m_imageFields==null) {
            m_imageFields = new List<Image>();
            for (int i=0; i<animator.transform.childCount; i++) {
                Transform temp = animator.transform.GetChild (i);
                if (temp.GetComponent<Image>()) {
                    m_imageFields.Add (temp.GetComponent<Image>());
                }
            }
        }
    }

    /// <summary>
    /// Scales each RGB channel by (100 - darkenPercentage)/100 and keeps alpha. With 20, a red of
    /// 0.5 becomes 0.4.
    /// </summary>
    Color Darken (Color col) {
        return new Color ((col.r/100)*(100-darkenPercentage), (col.g/100)*(100-darkenPercentage), (col.b/100)*(100-darkenPercentage), col.a);
    }

    /// <summary>
    /// Inverse of Darken: with 20, a red of 0.4 becomes 0.4/80*100 = 0.5.
    /// </summary>
    Color Lighten (Color col) {
        return new Color ((col.r/(100-darkenPercentage))*100, (col.g/(100- darkenPercentage))*100, (col.b/(100-darkenPercentage))*100, col.a);
    }

    void DoLighten (Animator animator) {
        bool isPressed = animator.GetBool ("isPressed");
        PopuplateFields(animator);
        // Only undoes a darken that actually happened, then clears the flag.
        if (isPressed) {
            for (int i=0; i<m_textFields.Count; i++) {
                Text temp = m_textFields [i];
                temp.color = Lighten (temp.color);
            }

            for (int i=0; i<m_imageFields.Count; i++) {
                Image temp = m_imageFields [i];
                temp.color = Lighten (temp.color);
            }
            isPressed = false;
            animator.SetBool ("isPressed", isPressed);
        }
    }

    void DoDarken (Animator animator) {
        bool isPressed = animator.GetBool ("isPressed");
        PopuplateFields(animator);
        // Skips when already darkened, so entering a darkening state again does not darken twice.
        if (isPressed==false) {
            for (int i=0; i<m_textFields.Count; i++) {
                Text temp = m_textFields [i];
                temp.color = Darken (temp.color);
            }

            for (int i=0; i<m_imageFields.Count; i++) {
                Image temp = m_imageFields [i];
                temp.color = Darken (temp.color);
            }
            isPressed = true;
            animator.SetBool ("isPressed", isPressed);
        }
    }

    public bool getPressed (Animator animator) {
        return animator.GetBool ("isPressed");
    }

    void setPressed (Animator animator, bool isPressed) {
        animator.SetBool ("isPressed", isPressed);
    }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (m_doesDarken){
            DoDarken(animator);
        }else{
            DoLighten(animator); 
        }

    }

    //OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (m_doesDarken){
            DoLighten(animator); 
        }
    }
}
