/*
 * Fetches the toy video and store links for the player's region. Once RegionalCheck reports a
 * region, GetUrlLinks starts downloading the store-link XML. UrlDataArrived then picks out that
 * region's video and storelink text. A found video link makes the intro screen recheck the toy,
 * and a found store link is saved in PlayerPrefs. Both handlers unsubscribe themselves, so each
 * runs for one region result and one matching download.
 */
using UnityEngine;
using System.IO;
 using System.Xml;
public class StoreAndVideoLinkManager : Singleton<StoreAndVideoLinkManager> {

#region VARIABLES
    public string m_toyVideoUrl;
    public string m_toyStoreLinkUrl;

    public RegionalCheck regional;

    string videoUrlKey = "video_url";
    string storeUrlKey = "store_url";
    #endregion

    #region INIT
    void Start () {
        if (regional != null) {
            // Subscribes only when a RegionalCheck is assigned, since GetUrlLinks reads it without
            // a null check.
            RegionalCheck.e_RegionAcquired+=GetUrlLinks;
        }
    }
    #endregion

    #region STORE && VIDEO LINKS
    public void GetUrlLinks () {
        RegionalCheck.e_RegionAcquired-=GetUrlLinks;
        if (regional.currentStoreSupportedRegion == null) {
            return;
        }
        // default to the downloaded media page
        Singleton<DownloadXML>.Instance.StartDownload (Singleton<Config>.Instance.m_storeLinkDataUrl);
        DownloadXML.DownloadEvent += UrlDataArrived;
    }

    /// <summary>
    /// Other downloads raise this same event, so data for any other URL is ignored and null is
    /// returned.
    /// </summary>
    string UrlDataArrived (string downloadedData, string downloadedUrl) {
        if (downloadedUrl != Singleton<Config>.Instance.m_storeLinkDataUrl) {
            return null;
        }
        DownloadXML.DownloadEvent-=UrlDataArrived;
        StringReader sr = new StringReader (downloadedData);
        XmlReader textReader = XmlReader.Create (sr);
        bool isOurRegion = false;
        string element = null;

        while (textReader.Read()) {
            switch (textReader.NodeType) {

            // An element with a name attribute starts or ends our region's section by matching the
            // region asset's name. Elements without that attribute keep the flag, so children such
            // as video inherit it.
            case XmlNodeType.Element:

                if (textReader ["name"] != null) {
                    if (textReader ["name"] == regional.currentStoreSupportedRegion.name) {
                        Debug.Log ("OUR REGION!");
                        isOurRegion = true;
                    }else {
                        isOurRegion = false;
                    }
                }
            element = textReader.Name;
            break;

            // Example: for <region name="X"><video>v</video></region> with region X, the region
            // element sets the flag, video becomes the element, and v is stored.
            case XmlNodeType.Text:
            if (isOurRegion) {
                    if (element == "video") {
                        m_toyVideoUrl = textReader.Value;
                    }else if (element == "storelink") {
                        m_toyStoreLinkUrl = textReader.Value;
                    }
                }
                break;

            case XmlNodeType.EndElement:
            element = null;
            break;
        }
        }
        
        if (!string.IsNullOrEmpty (m_toyVideoUrl)) {
            UI_IntroScreen introScreen = GameObject.FindObjectOfType<UI_IntroScreen>();
            if (introScreen != null) {
                introScreen.CheckToy();
            }
        }
        if (!string.IsNullOrEmpty (m_toyStoreLinkUrl)) {
            PlayerPrefs.SetString(storeUrlKey, m_toyStoreLinkUrl);
        }
        return downloadedData;
    }
    #endregion
}
