// What talks to outside servers: the terms links per language, the advertising and store regions,
// and the web-view panel whose "In" state (UI_AnimTrigger) lets UI_WebviewHelper inset and show the view.
using System.Collections.Generic;
using UnityEngine;

public partial class GameScene
{
    /// <summary>
    /// Set by BuildOnline and read by BuildSettingsScreen for its terms and privacy buttons, so
    /// Start runs BuildOnline before BuildSettings.
    /// </summary>
    public UI_SwitchableScreen WebviewPanel;

    void BuildOnline()
    {
        // A fresh list replaces whatever the terms asset held, and gets one link per s_languages
        // entry, in that order.
        Startup.languageList.list = new List<TermsPrivacyLinkObject>();
        foreach (var (language, _) in s_languages)
        {
            var link = Asset<TermsPrivacyLinkObject>("Terms" + language);
            link.language = language;
            // The file name uses the lower-cased enum name, so SystemLanguage.French gives
            // terms_french.html.
            link.termsAndConditionsUrl = "http://cdn.example/legal/terms_" + language.ToString().ToLower() + ".html";
            Startup.languageList.list.Add(link);
        }

        AdRegion("AdUK", 30001, "united kingdom", "ireland");
        // "turkey" is listed here and again under AdMiddleEast, so one country can belong to two
        // advertising regions.
        AdRegion("AdEurope", 0, "france", "germany", "spain", "italy", "netherlands", "poland", "sweden", "denmark", "turkey");
        AdRegion("AdMiddleEast", 30002, "united arab emirates", "saudi arabia", "turkey");
        foreach (var (name, countries) in new[] { ("StoreUK", new[] { "united kingdom", "ireland" }),
            ("StoreEurope", new[] { "france", "germany", "spain", "italy" }) })
        {
            var store = Asset<StoreRegionDataObject>(name);
            store.countries = new List<string>(countries);
            Regional.storeSupportedRegions.Add(store);
        }

        var panel = Obj("WebviewPanel");
        var anim = panel.AddComponent<Animator>();
        anim.AddState("In", 0.5f, ScriptableObject.CreateInstance<UI_AnimTrigger>());
        anim.AddState("Out", 0.5f, ScriptableObject.CreateInstance<UI_animScreenClear>());
        panel.SetActive(false);
        WebviewPanel = panel.AddComponent<UI_SwitchableScreen>();
        var helper = panel.AddComponent<UI_WebviewHelper>();
        helper.panelRect = Obj("WebviewFrame", panel).GetComponent<RectTransform>();
        helper.panelRect.sizeDelta = new Vector2(1600, 900);
        // 10/1080 is about 0.00926, so the 900-pixel-high frame comes out about 8.33 world units
        // tall.
        helper.panelRect.localScale = Vector3.one * (10f / 1080); // canvas pixels to world units (camera canvas, 1080 high)
        // The close button hides the view through the helper first and then closes the panel's
        // screen.
        Btn("WebviewCloseButton", panel, () => { helper.Hide(); WebviewPanel.Close(); });
    }

    void AdRegion(string name, int placement, params string[] countries)
    {
        var region = Asset<AdvertisingRegionDataObject>(name);
        region.countries = new List<string>(countries);
        region.superAwesomePlacementNumber = placement;
        // Substring(2) drops the first two characters, so "AdUK" gives "uk" and "AdMiddleEast"
        // gives "middleeast". Each name passed here must therefore be at least two characters
        // long.
        region.adTechAlias = name.Substring(2).ToLower();
        region.adTechUrl = "http://ads.example/" + region.adTechAlias;
        Regional.supportedRegions.Add(region);
    }
}
