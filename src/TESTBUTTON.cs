/*
 * Logs one line for each pointer or submit event it is wired to, with one public method per event
 * so each can serve as a UI event target.
 */
using UnityEngine;

public class TestButton : MonoBehaviour
{
    public void Enter()
    {
        Debug.LogSpam("entering button");
    }

    public void Submit()
    {
        Debug.LogSpam("Submitting button");
    }

    public void Down()
    {
        Debug.LogSpam("button Down");
    }

    public void Exit()
    {
        Debug.LogSpam("Exiting button");
    }

    public void PointerUP()
    {
        Debug.LogSpam("Pointer Up");
    }

    public void Click()
    {
        Debug.LogSpam("Clicking button");
    }
}
