// Terms download and web view, region, ads, store links, toy button and analytics, against a server on 127.0.0.1.
using System.IO;
using System.Linq;
using com.adobe.mobile;
using SuperAwesome;
using UnityEngine;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// Path on the local web server where the store XML is served; the region test later checks
    /// that this path was never requested.
    /// </summary>
    const string XmlPath = "/app_dev/storymaker-config.xml";
    /// <summary>
    /// Three store regions; StoreEurope and StoreUK have both a toy video and a store link, while
    /// StoreUS has only a video.
    /// </summary>
    const string Xml = "<links><region name=\"StoreEurope\"><video>http://cdn.example/toy/eu.mp4</video><storelink>http://shop.example/eu</storelink></region>"
        + "<region name=\"StoreUK\"><video>http://cdn.example/toy/uk.mp4</video><storelink>http://shop.example/uk</storelink></region>"
        + "<region name=\"StoreUS\"><video>http://cdn.example/toy/us.mp4</video></region></links>";

    /// <summary>
    /// Starts a local web server whose "/json/" answer names the given country; the tests read only
    /// the country, so countryCode is a fixed value. Callers dispose the server through using.
    /// </summary>
    static Loopback Web(string country)
    {
        var web = new Loopback();
        web.Files["/json/"] = "{\"country\":\"" + country + "\",\"countryCode\":\"XX\"}";
        return web;
    }

    /// <summary>
    /// Reads a page the app wrote into persistentDataPath; File.ReadAllText throws if the app never
    /// wrote it.
    /// </summary>
    static string Page(string file) => File.ReadAllText(Path.Combine(Application.persistentDataPath, file));

    [Fact]
    public void TermsAreDownloadedForTheLanguageAndShownInTheWebView()
    {
        // With the system language French, the app requests terms_french.html, which is the only
        // page this server holds.
        using var web = Web("France");
        web.Files["/legal/terms_french.html"] = "<p id=\"textBox_tou\">conditions</p>";
        // The callback runs before the scene starts, so the web address and language are in place
        // for the startup downloads.
        var scene = TestScene.Start(() => { Settings.WebAddress = web.Address; Settings.SystemLanguage = SystemLanguage.French; });
        var view = scene.Webpage.webview;

        TestScene.Do("tap TermsButton", "wait 1");
        // The web view opens the downloaded local file at the #textBox_tou anchor, which is the id
        // of the element in the served page.
        Assert.Equal("file://" + scene.Startup.termsAndConditionsFilepath + "#textBox_tou", view.url);
        Assert.True(view.shown);
        // With the panel in its default place, the web view is inset 190 from the left and 120
        // from the top.
        Assert.Equal(190, view.insets.left);
        Assert.Equal(120, view.insets.top);
        // The 1.5 s wait lets the close finish before shown is checked.
        TestScene.Do("tap WebviewCloseButton", "wait 1.5");
        Assert.False(view.shown);
        scene.WebviewPanel.GetComponent<UI_WebviewHelper>().panelRect.position += new Vector3(0, 0.5f); // 54 pixels above the middle
        TestScene.Do("tap PrivacyButton", "wait 1");
        Assert.Equal("file://" + scene.Startup.privacyPolicyFilepath + "#textBox_priv", view.url);
        Assert.True(view.shown);
        // The 54 pixels come off the top inset (120 − 54 = 66) and are added to the bottom inset
        // (174).
        Assert.Equal((66, 174), (view.insets.top, view.insets.bottom));
        // Even with the first-use key cleared before Accept is tapped, s_firstUse reads true
        // afterwards.
        PlayerPrefs.SetString(Startup.firstUseKey, "");
        TestScene.Do("tap AcceptTermsButton");
        Assert.True(Startup.s_firstUse);

        TestScene.Relaunch(); // the first run's bundled copy came after the download; now the download stays
        Assert.Equal("<p id=\"textBox_tou\">conditions</p>", Page("t&c.html"));
        // Only the terms page is served, and both local files end up holding that one downloaded
        // page.
        Assert.Equal(Page("t&c.html"), Page("privacy.html"));

        web.Files.Remove("/legal/terms_french.html"); // a failed download leaves the bundled page
        TestScene.Relaunch();
        // The bundled French copies are recognisable by lang="fr".
        Assert.Contains("lang=\"fr\"", Page("t&c.html"));
        Assert.Contains("lang=\"fr\"", Page("privacy.html"));
    }

    [Fact]
    public void RegionSetsUpAdsAndStoreLinksAndTheToyButtonLeadsToTheStore()
    {
        using var web = Web("United Kingdom");
        web.Files[XmlPath] = Xml;
        // The UK toy video is served, so the app's request for it succeeds and the toy button
        // appears.
        web.Files["/toy/uk.mp4"] = "video";
        var scene = TestScene.Start(() => Settings.WebAddress = web.Address);
        var ads = scene.Manager.GetComponent<SuperAwesomeAds>();

        // The country "United Kingdom" selects the AdUK advertising region.
        Assert.Equal("AdUK", scene.Regional.currentAdvertisingSupportedRegion.name);
        Assert.True(SAVideoAd.TestMode && SAVideoAd.CloseAtEnd && !SAVideoAd.ParentalGate);
        // The fake ad SDK plays a placement only after it is marked available; Played records what
        // was shown.
        SAVideoAd.SetAdAvailable(30001, true);
        ads.PlayVideoAd();
        Assert.Equal(new[] { 30001 }, SAVideoAd.Played);
        // The store link of StoreUK from the XML is saved in PlayerPrefs under "store_url".
        Assert.Equal("http://shop.example/uk", PlayerPrefs.GetString("store_url"));

        Assert.Contains("button ToyButton", TestScene.Do("look"));
        // At 2.9 s the toy video has played and the buy panel is open, but no URL has been opened
        // yet.
        TestScene.Do("tap ToyButton", "wait 2.9");
        Assert.Equal("http://cdn.example/toy/uk.mp4", Handheld.playedMovies.Last());
        Assert.True(scene.BuyPanel.gameObject.activeSelf);
        Assert.Empty(Application.openedUrls);
        TestScene.Do("wait 0.2");
        // By 3.1 s the store link has opened exactly once and the home panel is open.
        Assert.Equal(new[] { "http://shop.example/uk" }, Application.openedUrls);
        Assert.True(scene.Home.m_isOpen);
    }

    [Fact]
    public void TheFirstRegionHoldingTheLowerCasedCountryWinsAndAnUnknownCountryLeavesBothEmpty()
    {
        using var web = Web("TURKEY"); // in AdEurope (no placement) and, later, AdMiddleEast; in no store region
        var scene = TestScene.Start(() => Settings.WebAddress = web.Address);
        // "TURKEY" is matched in lower case, so the earlier AdEurope wins over AdMiddleEast.
        Assert.Equal("AdEurope", scene.Regional.currentAdvertisingSupportedRegion.name);
        Assert.Null(scene.Regional.currentStoreSupportedRegion);
        SAVideoAd.SetAdAvailable(0, true);
        SAVideoAd.SetAdAvailable(30002, true);
        scene.Manager.GetComponent<SuperAwesomeAds>().PlayVideoAd();
        // Both placements are available, yet nothing plays because AdEurope has no placement; test
        // mode stays off.
        Assert.Empty(SAVideoAd.Played);
        Assert.False(SAVideoAd.TestMode);

        // A country that is in no region: both regions stay null, and the store XML is never
        // fetched even though it is served.
        web.Files["/json/"] = "{\"country\":\"Atlantis\"}";
        web.Files[XmlPath] = Xml;
        scene = TestScene.Relaunch();
        Assert.Equal("Atlantis", scene.Regional.regionData.country);
        Assert.Null(scene.Regional.currentAdvertisingSupportedRegion);
        Assert.Null(scene.Regional.currentStoreSupportedRegion);
        Assert.DoesNotContain(XmlPath, web.Asked);
        // Without a store region, the toy button stays hidden.
        Assert.False(scene.Home.m_toyButton.activeSelf);

        web.Files["/json/"] = "{\"status\":\"fail\"}"; // a lookup without a country, then a failed one: no region, no crash
        scene = TestScene.Relaunch();
        TestScene.Do();
        Assert.Null(scene.Regional.currentAdvertisingSupportedRegion);
        web.Files.Remove("/json/");
        scene = TestScene.Relaunch();
        TestScene.Do();
        // When the lookup file is missing, the region data itself stays null and nothing fails.
        Assert.Null(scene.Regional.regionData);
    }

    [Fact]
    public void StoreLinksComeFromOurRegionInTheStoreXmlOnlyAndAMissingToyVideoHidesTheButton()
    {
        using var web = Web("Ireland"); // the store XML is missing at first: no event, the manager keeps waiting
        var scene = TestScene.Start(() => Settings.WebAddress = web.Address);
        var links = scene.Manager.GetComponent<StoreAndVideoLinkManager>();
        // The XML is now served both at the configured path and at another path.
        web.Files["/other.xml"] = Xml;
        web.Files[XmlPath] = Xml;

        // A download from a different URL does not fill the link manager, so the toy video URL
        // stays empty.
        scene.Manager.GetComponent<DownloadXML>().StartDownload("http://cdn.example/other.xml");
        TestScene.Do("wait 0.1");
        Assert.True(string.IsNullOrEmpty(links.m_toyVideoUrl));
        // Only a download from the configured store-link URL fills the links.
        scene.Manager.GetComponent<DownloadXML>().StartDownload(scene.Config.m_storeLinkDataUrl);
        TestScene.Do("wait 0.1");

        // The country "Ireland" resolves to StoreUK's video.
        Assert.Equal("http://cdn.example/toy/uk.mp4", links.m_toyVideoUrl);
        Assert.Contains("/toy/uk.mp4", web.Asked);
        // The video was requested, but the server has no /toy/uk.mp4, so the failed check hides
        // the toy button.
        Assert.False(scene.Home.m_toyButton.activeSelf);
    }

    [Fact]
    public void OfflineNothingIsDownloadedAndNoRegionIsLookedFor()
    {
        // No web address is set, so the app runs offline.
        TestScene.Start();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "t&c.html"), "kept");

        var scene = TestScene.Relaunch();
        // Offline, the relaunch writes neither a download nor the bundled copy over the existing
        // page.
        Assert.Equal("kept", Page("t&c.html"));
        Assert.Null(scene.Regional.regionData);
        Assert.DoesNotContain("button ToyButton", TestScene.Do("look"));
        Assert.False(SAVideoAd.TestMode);
    }

    [Fact]
    public void AnalyticsTrackStartHeartbeatAndLifecycleWithTheTrackingId()
    {
        TestScene.Start();
        // Startup logs app_start and exactly one heartbeat. After 30 s a second heartbeat has been
        // logged.
        Assert.Contains(ADBMobile.Actions, a => a.name == "app_start");
        Assert.Single(ADBMobile.Actions, a => a.name == "app_heartbeat");
        TestScene.Do("wait 30");
        Assert.Equal(2, ADBMobile.Actions.Count(a => a.name == "app_heartbeat"));

        TestScene.Do("pause");
        // Pausing stops collection. Resuming restarts it and logs exactly one new action, a
        // heartbeat.
        Assert.False(ADBMobile.Collecting);
        int count = ADBMobile.Actions.Count;
        TestScene.Do("wait 1", "resume");
        Assert.True(ADBMobile.Collecting);
        Assert.Equal("app_heartbeat", ADBMobile.Actions.Skip(count).Single().name);
        // Every logged action carries the device's unique identifier as tracking_id.
        Assert.All(ADBMobile.Actions, a => Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)a.data["tracking_id"]));
    }
}
