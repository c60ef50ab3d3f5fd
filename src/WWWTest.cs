/*
 * Sends a request to a fixed URL with the legacy WWW class, then a coroutine logs the response
 * text or the error and disposes the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.AccessControl;


public class WWWTest : MonoBehaviour
{
    public void TestCall()
    {
        string url = "https://staging.example/user/listnewtrialpatients";
        WWW req = new WWW(url);

        StartCoroutine(WaitForRequest(req));
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return www;

        // check for errors
        if (www.error == null)
        {
            Debug.Log("WWW OK!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
        www.Dispose();
    }
}
