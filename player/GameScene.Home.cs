// The home screen, its popups and the buy panel, and the terms popup of the first launch.
using UnityEngine;

public partial class GameScene
{
    /// <summary>
    /// This is the same object as Home.m_tooManyStories, set below.
    /// </summary>
    public UI_SwitchableScreen TooManyStories;

    void BuildHome()
    {
        var home = Home.gameObject;
        Home.m_screenHandler = Game;
        Home.regional = Regional;
        Btn("NewStoryButton", home, Home.NewGame);
        Btn("LoadButton", home, Home.LoadGame);
        // Screens are passed to GoToScreen as their GameObjects.
        Btn("MyStoriesButton", home, () => Home.GoToScreen(MyStories.gameObject));
        Btn("SettingsButton", home, () => Home.GoToScreen(HomeSettings.gameObject));
        Home.m_toyButton = Btn("ToyButton", home, Home.ShopButton).gameObject;

        Home.m_tooManyStories = TooManyStories = Popup("TooManyStories", home);

        var link = BuyPanel.gameObject.AddComponent<UI_WebLink>();
        // The buy panel's link fires as soon as the panel opens, with home as its return screen.
        link.m_firesOnOpen = true;
        link.m_autoReturnScreen = home;
        Home.m_buyPanel = BuyPanel.gameObject;

        var terms = TermsPopup.gameObject.AddComponent<UI_TermsPopup>();
        terms.m_terms = Btn("TermsButton", TermsPopup.gameObject, WebviewPanel.Open);
        // Terms and privacy both open the same WebviewPanel.
        terms.m_privacy = Btn("PrivacyButton", TermsPopup.gameObject, WebviewPanel.Open);
        // Preferences are saved before the popup closes.
        Btn("AcceptTermsButton", TermsPopup.gameObject, () => { terms.SetPrefs(); TermsPopup.Close(); });
    }
}
