using System;
using UnityEngine;

public class LocalWebpage : MonoBehaviour
{
	public UniWebView webview;
	public string termsPath;
	public string privacyPath;
	
	public void ShowTerms()
	{
		Debug.Log("showing termz");
		if(termsPath != null)
		{
			// The field itself is changed, so the Contains check stops repeated calls from
			// appending the anchor a second time.
			if (!termsPath.Contains ("#textBox_tou")) {
				termsPath += "#textBox_tou";
			}
			LoadLocalWebpage (termsPath, false);
		}
		else
		{
			Debug.Log("termz path is NULL");
		}
	}

	public void ShowPrivacy()
	{
		if(privacyPath != null)
		{
			if(!privacyPath.Contains("#textBox_priv"))
			{
				privacyPath+="#textBox_priv";
			}
			LoadLocalWebpage(privacyPath, false);
		}
	}

	public void LoadLocalWebpage(string path, bool showOnLoad)
	{
		Debug.Log("load local webpage");
		Debug.Log("path for erbview = "+path);
		Debug.Log("webview = "+webview);
		if(webview!=null)
		{			
			Debug.Log("path for erbview = "+path);
			webview.url = "file://"+path;
			Debug.Log("path = "+webview.url);
			webview.Load();
			webview.autoShowWhenLoadComplete = showOnLoad;//maybe you only want to show once teh page has loaded....also bug - if you call show too soon,
			//it shows blank
		}
		else
		{
			Debug.Log("webview = null!");
		}
	}
   
	/// <summary>
	/// Reloads the current url, then animates the view in from the bottom over 0.6 seconds; webview
	/// must already be assigned.
	/// </summary>
	public void Show()
	{
	    Debug.Log("SHOW!");
	    webview.Reload();
        webview.Show(true, UniWebViewTransitionEdge.Bottom, 0.6f, null);
    }

	public void Hide()
	{
		webview.Reload();
		webview.Hide(true, UniWebViewTransitionEdge.Bottom, 0.6f, null);	
	}
}
