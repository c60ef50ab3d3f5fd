using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens web, mail and store links. With m_firesOnOpen set, it opens the saved store link (else url)
/// automatically after Config.m_timeToStore seconds and then switches to m_autoReturnScreen.
/// </summary>
public class UI_WebLink : MonoBehaviour {
    public string url;
    public string mailToReciever;
    public LocalisedAsset mailToSubject;
    public string mailToBody;
    public bool m_firesOnOpen;
    Coroutine c_storeLink;

    public GameObject m_autoReturnScreen;
    void OnEnable()
    {
        if(m_firesOnOpen)
        {
            FireAutoLink();
        }
    }

    public void FireAutoLink()
    {
        c_storeLink = StartCoroutine(DoAutoLink());
    }

    IEnumerator DoAutoLink()
    {
        yield return new WaitForSeconds(Singleton<Config>.Instance.m_timeToStore);
        url = PlayerPrefs.GetString("store_url", url); // the store link that StoreAndVideoLinkManager saved
        openLink();
        StopCoroutine(c_storeLink);
        // Requires a UI_SwitchableScreen on the same object.
        GetComponent<UI_SwitchableScreen>().GoToScreen(m_autoReturnScreen);
    }

    public void openLink()
    {
		Application.OpenURL(url);
    }
    public void openMailToLink()
    {
        // Both parts are escaped so spaces and symbols such as & in the subject or body don't
        // break the mailto query.
        string subject = Uri.EscapeDataString(mailToSubject.m_data.getString());
        string body = Uri.EscapeDataString(mailToBody);
        Application.OpenURL("mailto:" + mailToReciever + "?subject=" + subject  + "&body=" + body );
        Debug.Log("Email Time");
    }
    public void OpenRateLink()
    {
        // Devices whose model contains "Amazon" get the Amazon store scheme; all others get the
        // Google Play market scheme. Both use the app's bundle identifier.
        if (SystemInfo.deviceModel.Contains("Amazon"))
        {
            url = "amzn://apps/android?asin=" + Application.bundleIdentifier;
        }
        else
        {
            url = "market://details?id=" + Application.bundleIdentifier;
        }
        openLink();
    }

}
