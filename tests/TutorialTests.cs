// First-use tutorials and their flags, and the help screen's replays, through the player's scene.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test reads the tutorial lines in the "look" output, the hand animator's triggers and the
/// per-tutorial PlayerPrefs flags.
/// </summary>
public class TutorialTests
{
    [Fact]
    public void FirstUseShowsTheHandAndHelpReplaysATutorialThenGoesBack()
    {
        var scene = TestScene.Start();
        // The screen is looked at twice, right after opening a new story and again 3.5 s later.
        string seen = TestScene.Do("tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 1", "look", "wait 3.5", "look");
        Assert.Contains("[tutorial] text backgroundsText\n", seen);
        Assert.Contains("[tutorial] hand backgrounds blocker\n", seen);
        // The hand animator received the Start trigger and then the backgrounds trigger.
        Assert.Equal(new[] { "Start", "backgrounds" }, scene.Tutorials.m_hand.m_handAnim.triggersSet);
        // Showing the backgrounds tutorial sets its flag to 1, while addCharacters stays 0.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("backgrounds"), PlayerPrefs.GetInt("addCharacters")));

        seen = TestScene.Do("wait 3", "tap GameHelpButton", "wait 1", "tap SettingsHelpButton", "wait 1", "tap HelpAssetsButton", "wait 4.5", "look");
        Assert.Contains("[tutorial] hand addCharacters blocker background addCharactersTutorialBackground\n", seen);
        // The flag stays true while help replays a tutorial, and going back from help clears it.
        Assert.True(UI_SettingsHelp.s_showingTuts);
        seen = TestScene.Do("wait 3", "look", "tap HelpBackButton", "wait 1", "look");
        Assert.False(UI_SettingsHelp.s_showingTuts);
        Assert.DoesNotContain("[tutorial]", seen);
        Assert.Contains("[GameSettingsScreen]", seen);
    }

    [Fact]
    public void HandShowsOnlyForUnseenTypesUntilTheTutorialsAreDoneButHelpReplaysAnyway()
    {
        var scene = TestScene.Start();
        var hand = scene.Tutorials.m_hand.m_handAnim;
        // Marking backgrounds as seen before the story opens keeps its text but sets no hand
        // triggers.
        PlayerPrefs.SetInt("backgrounds", 1);
        string seen = TestScene.Do("tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 1", "look");
        Assert.Contains("[tutorial] text backgroundsText\n", seen);
        Assert.Empty(hand.triggersSet);

        // With the tutorials marked done, the addCharacters text still shows, but its flag stays
        // 0.
        Startup.setTutState(true);
        seen = TestScene.Do("tap BackgroundButton(Clone)#2", "tap AcceptBackgroundButton", "wait 1", "look");
        Assert.Contains("[tutorial] text addCharactersText\n", seen);
        Assert.Equal(0, PlayerPrefs.GetInt("addCharacters"));

        // Help replays the backgrounds tutorial with the hand and the blocker, even though it is
        // marked as seen.
        TestScene.Do("tap GameHelpButton", "wait 1", "tap SettingsHelpButton", "wait 1", "tap HelpBackgroundsButton", "wait 4.5");
        Assert.Equal(new[] { "Start", "backgrounds" }, hand.triggersSet);
        Assert.True(scene.Tutorials.m_blocker.activeSelf);
    }
}
