/*
 * Cycles a list of heart objects through the front of their sibling order, where later siblings
 * draw on top in Unity UI. OnEnable restores a fixed order, then each shiftHeartsForward call
 * moves the next heart last, wrapping around the list.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class HeartEffect : MonoBehaviour {

    public List<GameObject> heartList;

    private int currentIndex = 1;
    
    // Use this for initialization
    void Start()
    {
        
    }

    private void OnEnable()
    {
        resetHeartPosition();
    }

    // Update is called once per frame
    void Update () {
        
    }

    public void sendToBack(int index)
    {
        heartList[index].transform.SetAsFirstSibling();
    }

    public void shiftHeartsForward()
    {
        heartList[currentIndex].transform.SetAsLastSibling();
        if (currentIndex == heartList.Count-1)
        {            
            currentIndex = 0;
        }
        else
        {
            currentIndex++;
        }
    }

    public void resetHeartPosition()
    {
        // With hearts 0, 1 and 2 this leaves 1 and 2 first and 0 last, so the next shift starts at
        // index 1.
        for (int i = heartList.Count-1; i >= 0; i--)
        {
            if (i == 0)
            {
                heartList[i].transform.SetAsLastSibling();
            }
            else
            {
                heartList[i].transform.SetAsFirstSibling();
            }
        }
        currentIndex = 1;
    }
}
