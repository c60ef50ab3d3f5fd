// Help and tutorials: one tutorial per type the game shows (its background, under the blocker, and
// its helper text, shown 4 s before a state that raises UI_TutorialTrigger), the hand's "Start" and per-type
// states (each ends the tutorial: UI_HelpScreenTutorialSwitcher), the help screen (UI_SettingsHelp)
// and a help button on each settings screen.
using UnityEngine;

public partial class GameScene
{
    void BuildTutorials()
    {
        var hand = Tutorials.m_hand.m_handAnim;
        hand.AddState("Start", 0f);
        var types = new[] { TutorialUIHandler.tutType.backgrounds, TutorialUIHandler.tutType.addCharacters, TutorialUIHandler.tutType.record };
        foreach (var type in types)
        {
            var page = Img(type + "TutorialBackground", Tutorials.m_blocker).gameObject;
            page.SetActive(false);
            Tutorials.m_tutorials.Add(new TutorialData { m_background = page, m_animation = type + "Text", m_type = type });
            Tutorials.m_helperTextAnim.AddState(type + "Text", 4f);
            Tutorials.m_helperTextAnim.AddState(type + "Ready", 0f, ScriptableObject.CreateInstance<UI_TutorialTrigger>());
            Tutorials.m_helperTextAnim.AddExit(type + "Text", type + "Ready");
            hand.AddState(type.ToString(), 3f, ScriptableObject.CreateInstance<UI_HelpScreenTutorialSwitcher>());
        }

        var go = HelpScreen.gameObject;
        var help = Screens.m_help = go.AddComponent<UI_SettingsHelp>();
        help.m_backgrounds = Btn("HelpBackgroundsButton", go);
        help.m_assets = Btn("HelpAssetsButton", go);
        help.m_recording = Btn("HelpRecordingButton", go);
        help.m_backButton = Btn("HelpBackButton", go);
        help.m_homeSettings = HomeSettings.gameObject;
        help.m_gameSettings = GameSettings.gameObject;
    }
}
