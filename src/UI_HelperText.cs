/*
 * Hides the panel by deactivating each direct child first, then the panel itself.
 */
using UnityEngine;

public class UI_HelperText : MonoBehaviour
{

    public void setHelperPanelInActive()
    {
 
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
        this.gameObject.SetActive(false);
    }
}
