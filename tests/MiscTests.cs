// Screens and popups, links, the video picker, the carousel, small behaviours, and the editor and test tools.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MiscTests
{
    /// <summary>
    /// Expected log fragments are joined with the platform line ending, so the Contains checks
    /// match the logged text line for line.
    /// </summary>
    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// Greyscale flag on the shared camera shake instance; the popup tests read it to see whether
    /// the stage is greyed behind a return popup.
    /// </summary>
    static bool Grey => CameraShake.Instance.m_greyScale;

    [Fact]
    public void ScreensSwitchAfterTheOldOnesOutAReopenedOneStaysAndTheReturnPopupGreysUntilItLeavesACleanStage()
    {
        var scene = TestScene.Start();
        // After the first 0.3 s both Home and MyStories are active: the old screen stays on while
        // the new one comes in. Home is switched off only after a further 0.3 s (checked two lines
        // below).
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap MyStoriesButton", "wait 0.3");
        Assert.True(scene.Home.gameObject.activeSelf && scene.MyStories.gameObject.activeSelf);
        // The stage background already shows the stories image while both screens are still
        // active.
        Assert.Equal("StoriesBackgroundImage", scene.Stage.GetComponent<SpriteRenderer>().sprite.name);
        TestScene.Do("wait 0.3");
        Assert.False(scene.Home.gameObject.activeSelf);
        // ReturnToPrevious leads back to the home screen, and the stage background goes back to
        // BackgroundImage0.
        scene.MyStories.ReturnToPrevious();
        Assert.StartsWith("[HomeScreen]", TestScene.Do("wait 1", "look"));
        Assert.Equal("BackgroundImage0", scene.Stage.GetComponent<SpriteRenderer>().sprite.name);

        TestScene.Do("tap NewStoryButton");
        // The transition flag is set as soon as the new-story tap lands. It is still cleared once
        // the following waits, about seven seconds in all, have run.
        Assert.True(UI_TransitionHandler.s_isTransitioning);
        TestScene.Do("wait 2", "tap BackgroundButton(Clone)#2", "tap AcceptBackgroundButton", "wait 4", "tap AssetButton(Clone)#1", "wait 1");
        Assert.False(UI_TransitionHandler.s_isTransitioning);
        var record = RecordSequence.Instance;
        string path = record.currentStoryFilepath;
        // The story is saved here so its file exists. Cancelling the return popup must keep this
        // file, and confirming must delete it.
        record.dataManager.SaveStoryForFilepath(record.currentStory, record.currentStoryMetadata, path);
        TestScene.Do("tap GameHomeButton", "wait 1");
        // Tapping home while editing opens the return popup, which greys the camera. Cancelling
        // clears the grey and leaves the single spawned asset in place.
        Assert.True(Grey);
        TestScene.Do("tap ReturnPopupCancel", "wait 1");
        Assert.False(Grey);
        Assert.True(File.Exists(path));
        Assert.Single(Object.FindObjectsOfType<SpawnableAsset>());
        // Confirming goes home, deletes the saved story file and removes every spawned asset, with
        // the grey cleared.
        Assert.StartsWith("[HomeScreen]", TestScene.Do("tap GameHomeButton", "wait 1", "tap ReturnPopupConfirm", "wait 1", "look"));
        Assert.False(File.Exists(path));
        Assert.Empty(Object.FindObjectsOfType<SpawnableAsset>());
        Assert.False(Grey);
        // Leaving My Stories after only 0.2 s and reopening it still ends on MyStoriesScreen, so a
        // screen reopened during an unfinished switch stays shown.
        Assert.StartsWith("[MyStoriesScreen]", TestScene.Do("tap MyStoriesButton", "wait 1", "tap StoriesHomeButton", "wait 0.2", "tap MyStoriesButton", "wait 2", "look"));
    }

    [Fact]
    public void AReopenedReturnPopupHasOnlyItsNewDestinationAndAreYouSureGoesBackToEditing()
    {
        var scene = TestScene.Start();
        TestScene.Do(TestScene.EditScreen);
        // The confirm popup is opened directly. The scene is then deleted through the are-you-sure
        // popup, and the look shows the edit screen's BinButton with no popup left and no grey.
        scene.ConfirmPopup.Open();
        string look = TestScene.Do("wait 1", "tap DeleteSceneButton", "wait 1", "tap AreYouSurePopupConfirm", "wait 1.5", "look");
        Assert.Contains("button BinButton", look);
        Assert.DoesNotContain("[AreYouSurePopup]", look);
        Assert.False(Grey);

        // A return popup aimed at home is cancelled, then reopened aimed at My Stories. Confirming
        // lands on MyStoriesScreen, so only the new destination is kept, and the spawned asset is
        // cleared.
        TestScene.Do("tap AssetButton(Clone)#1", "tap GameHomeButton", "wait 1", "tap ReturnPopupCancel");
        scene.Game.ShowReturnPopup(UI_ReturnHomePopup.destination.mystories);
        Assert.StartsWith("[MyStoriesScreen]", TestScene.Do("wait 1", "tap ReturnPopupConfirm", "wait 1", "look"));
        Assert.Empty(Object.FindObjectsOfType<SpawnableAsset>());
    }

    [Fact]
    public void APopupClosesASecondAfterCloseUnlessReopenedForceCloseIsAtOnceAndTheClearerEndsItWithItsOut()
    {
        var scene = TestScene.Start();
        var popup = scene.TooManyStories;
        TestScene.Do("tap AcceptTermsButton", "wait 1");
        popup.Open();
        // Close is tapped at t = 0. The popup is still active at 0.9 s and gone by 1.1 s, so it
        // closes about one second after the tap.
        TestScene.Do("wait 1", "tap TooManyStoriesClose", "wait 0.9");
        Assert.True(popup.gameObject.activeSelf);
        TestScene.Do("wait 0.2");
        Assert.False(popup.gameObject.activeSelf);
        popup.Open();
        // Reopening 0.5 s into a close cancels it: a full second later the popup is still open.
        TestScene.Do("tap TooManyStoriesClose", "wait 0.5");
        popup.Open();
        TestScene.Do("wait 1");
        Assert.True(popup.gameObject.activeSelf);
        // ForceClose deactivates the popup in the same frame, with no wait.
        popup.ForceClose();
        Assert.False(popup.gameObject.activeSelf);

        // Dev tools are still active 0.4 s after their close tap and gone by 0.6 s.
        TestScene.Do("tap SettingsButton", "wait 1", "tap DevToolsButton", "wait 1", "tap DevToolsClose", "wait 0.4");
        Assert.True(scene.DevTools.gameObject.activeSelf);
        TestScene.Do("wait 0.2");
        Assert.False(scene.DevTools.gameObject.activeSelf);
    }

    [Fact]
    public void SettingsLinksOpenTheWebTheMailWithItsLocalisedSubjectAndTheStoreOfTheDevice()
    {
        // The callback sets the language and device model before the scene starts. French chooses
        // the localised mail subject, and the device model chooses the first store link.
        TestScene.Start(() => { Settings.SystemLanguage = SystemLanguage.French; Settings.DeviceModel = "Amazon KFTT"; });
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap SettingsButton", "wait 1", "tap WebsiteButton", "tap ContactButton", "tap RateButton");
        Assert.Equal(new[] { "http://www.example.com/", "mailto:hello@example.com?subject=Histoires%20%26%20id%C3%A9es&body=Hello%2C%20here%20is%20my%20idea%3A",
            "amzn://apps/android?asin=com.example.app" }, Application.openedUrls);
        Settings.Reset();
        TestScene.Do("wait 2", "tap RateButton");
        Assert.Equal("market://details?id=com.example.app", Application.openedUrls.Last());
    }

    [Fact]
    public void TheVideoPickerAnswersThroughTheNativeLibraryWithThePickedPath()
    {
        // PickedVideo is the path the stubbed picker hands back. Logged returns the log output of
        // the steps, where the answer shows as the VideoPicked line followed by that path.
        TestScene.Start(() => Settings.PickedVideo = "/sdcard/Movies/trip.mp4");
        Assert.Contains("---->VideoPicked" + NL + "/sdcard/Movies/trip.mp4" + NL,
            TestScene.Logged("tap AcceptTermsButton", "wait 1", "tap SettingsButton", "wait 1", "tap DevToolsButton", "wait 1", "tap PickVideoButton"));
    }

    [Fact]
    public void CarouselPagesSnapToTheNearestAfterADragArrowsHideAtTheEndsAndDotsJumpAndGrow()
    {
        var scene = TestScene.Start();
        // The age gate state is set directly and the share screen is opened without the home flow.
        Startup.setAgeGateState(true);
        scene.Home.GoToScreen(scene.Share.gameObject);
        var pages = scene.Carousel.m_PanelScroll.transform;
        var dots = scene.Carousel.m_carouselButtons;
        // Look appends a one-second wait and a look to the given steps, so each snap has settled
        // before the asserts.
        string Look(params string[] lines) => TestScene.Do(lines.Append("wait 1").Append("look").ToArray());

        // On the first page the left arrow is hidden and the first dot has the full width of 80.
        string look = Look("wait 1", "tap InstructionsButton");
        Assert.DoesNotContain("button HowToLeft", look);
        Assert.Contains("button HowToRight", look);
        Assert.Equal(80, dots[0].GetComponent<RectTransform>().sizeDelta.x);
        // A 410 px drag is past half of an 800 px page, so it snaps to the second page. The panel
        // sits at -800 and that page's child lands at 0, while the middle dot grows to 80 and the
        // others stay at 60.
        look = Look("scroll HowToCarousel -410 0");
        Assert.Equal((-800, 0), (pages.localPosition.x, pages.localPosition.x + pages.GetChild(1).localPosition.x));
        Assert.Equal(new[] { 60f, 80f, 60f }, dots.Select(d => d.GetComponent<RectTransform>().sizeDelta.x));
        Assert.Contains("button HowToLeft", look);
        // A 20 px drag back is too short and snaps back to -800.
        Look("scroll HowToCarousel 20 0");
        Assert.Equal(-800, pages.localPosition.x);
        // The right arrow moves one page on, to -1600, the last page, where the right arrow hides.
        look = Look("tap HowToRight");
        Assert.Equal(-1600, pages.localPosition.x);
        Assert.DoesNotContain("button HowToRight", look);
        // Dragging 2000 px past the last page still stops at -1600, and the 300 px drag further
        // down stays at 0 on the first page.
        Look("scroll HowToCarousel -2000 0");
        Assert.Equal(-1600, pages.localPosition.x);
        Look("tap HowToDot1");
        Assert.Equal(0, pages.localPosition.x);
        Look("scroll HowToCarousel 300 0");
        Assert.Equal(0, pages.localPosition.x);
        // Two quick arrow taps: the second snap wins over the first.
        Look("tap HowToRight", "tap HowToRight");
        // Ending at -1600, two pages from 0, shows that both taps took effect.
        Assert.Equal(-1600, pages.localPosition.x);
    }

    [Fact]
    public void LinkButtonsShareOneClickSourceLockForFifteenStepsDarkenWhilePressedAndTheRateLabelIsCapitals()
    {
        var scene = TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap SettingsButton", "wait 1");
        var label = GameObject.Find("RateButtonLabel").GetComponent<UnityEngine.UI.Text>();
        // The rate button's label is shown in capitals.
        Assert.Equal("RATE US", label.text);
        // Exactly one audio source holds the click clip, and all the link buttons share it.
        Assert.Single(UI_Audio.Instance.m_sources, s => s.clip.name == "ButtonClick");
        TestScene.Do("press RateButton", "wait 0.1");
        // While pressed, the label's red channel darkens to 0.6. It goes back to 1 after the
        // pointer exits.
        Assert.Equal(0.6f, label.color.r, 3);
        TestScene.Do("exit RateButton", "wait 0.1");
        Assert.Equal(1f, label.color.r, 3);

        var rate = GameObject.Find("RateButton").GetComponent<UnityEngine.UI.Button>();
        // After two quick taps the click is playing, but only one URL has been opened after 1.3 s.
        // The button is locked until somewhere between 1.3 and 1.8 s after the taps.
        TestScene.Do("tap RateButton", "tap RateButton");
        Assert.True(UI_Audio.Instance.m_sources.Single(s => s.clip.name == "ButtonClick").isPlaying);
        TestScene.Do("wait 1.3");
        Assert.Single(Application.openedUrls);
        Assert.False(rate.interactable);
        TestScene.Do("wait 0.5");
        Assert.True(rate.interactable);

        // Shown again: the hearts start in their order with the first on top, each beat brings the next forward; the eyes look again.
        var hearts = scene.Hearts.transform;
        TestScene.Do("tap SettingsBackButton", "wait 1", "tap SettingsButton");
        var eyes = GameObject.Find("Eyeballs").GetComponent<SpriteRenderer>();
        // The eye sprite is cleared so that its later value must have been set again from
        // EyeballList.
        eyes.sprite = null;
        TestScene.Do("wait 0.5");
        // Child index 2 is the last sibling, the one drawn on top. It holds Heart1 at 0.5 s and
        // Heart2 one second later.
        Assert.Equal("Heart1", hearts.GetChild(2).name);
        TestScene.Do("wait 1");
        Assert.Equal("Heart2", hearts.GetChild(2).name);
        TestScene.Do("wait 1");
        Assert.Contains(eyes.sprite, eyes.GetComponent<SettingsPage_Eyeballs>().EyeballList);
    }

    [Fact]
    public void TheEffectBurstsAsItAppearsShowsItsOutlineWhileSelectedAndAssetButtonsShrinkPastTheBarsEnds()
    {
        var scene = TestScene.Start();
        TestScene.Do(TestScene.EditScreen);
        // AssetButton #5 spawns an effect with two particle systems. None is playing at 0.3 s, and
        // all are playing by 0.6 s.
        TestScene.Do("tap AssetButton(Clone)#5", "wait 0.3");
        var effect = Object.FindObjectOfType<SpawnableAsset>();
        var particles = effect.GetComponentsInChildren<ParticleSystem>();
        Assert.Equal(2, particles.Length);
        Assert.DoesNotContain(particles, p => p.isPlaying);
        TestScene.Do("wait 0.3");
        Assert.All(particles, p => Assert.True(p.isPlaying));

        var body = effect.GetComponentsInChildren<SpriteRenderer>().First(r => r.name == "Body");
        // Reads _Outline from the body renderer's property block, so the per-renderer override is
        // seen rather than the shared material value.
        float Outline() { var block = new MaterialPropertyBlock(); body.GetPropertyBlock(block); return block.GetFloat("_Outline"); }
        Assert.Equal(0, Outline());
        // Pressing at 960 540 selects the effect and its outline goes to 10. Releasing sets it
        // back to 0.
        TestScene.Do("down 960 540", "wait 0.1");
        Assert.Equal(10, Outline());
        TestScene.Do("up 960 540", "wait 0.1");
        Assert.Equal(0, Outline());

        // The buttons, 300 px apart, come to 10, 310 ... 1510 px; markers 500 px either side of the bar's centre (960);
        // 0.002 smaller per pixel past one, never under 0.15.
        TestScene.Do("scroll AssetScroll -500 0");
        var items = scene.Game.m_bottomBarHandler.m_spawnedItems;
        // Worked numbers: the markers sit at 460 and 1460. The button at 10 is 450 px past, giving
        // 1 - 0.9 = 0.1, clamped to 0.15. The button at 310 is 150 px past, giving 0.7. The one at
        // 1510 is 50 px past, giving 0.9. Rounding to two places absorbs float error.
        Assert.Equal(new[] { 0.15f, 0.7f, 1, 1, 1, 0.9f }, items.Select(b => (float)Math.Round(b.GetComponent<UI_AssetAddButton>().m_iconSlot.transform.localScale.x, 2)));
    }

    [Fact]
    public void TheNameFieldMovesTheScreenUpOnceAndBackAndATappedHelperTextStaysEmptyWhenShownAgain()
    {
        var scene = TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 1");
        // CompleteStory opens the name screen without playing a movie.
        scene.Game.CompleteStory();
        var anim = scene.NameScreen.GetComponent<Animator>();
        // Despite two taps and two typed values, the name-screen triggers recorded are exactly one
        // MoveUp followed by one MoveDown.
        TestScene.Do("wait 1", "tap NameInput", "tap NameInput", "type NameInput Tale", "type NameInput Tales");
        Assert.Equal(new[] { "NameStory_MoveUp", "NameStory_MoveDown" }, anim.triggersSet.Where(t => t.StartsWith("NameStory")));

        var helper = scene.Tutorials.m_helperTextAnim.gameObject;
        scene.Tutorials.ShowHelperText(scene.Tutorials.m_tutorials[0]);
        // A tapped helper text hides. When shown again it is active, but its first child stays
        // inactive.
        TestScene.Do("tap HelperText");
        Assert.False(helper.activeSelf);
        scene.Tutorials.ShowHelperText(scene.Tutorials.m_tutorials[0]);
        Assert.True(helper.activeSelf);
        Assert.False(helper.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void TestToolsLogPointerEventsFetchFromTheWebAndRunTheEditorMenus()
    {
        // Serves on a free loopback port and is disposed at the end of the test.
        using var web = new Loopback();
        web.Files["/user/listnewtrialpatients"] = "[]";
        web.Files["/json/"] = "{\"country\":\"United Kingdom\"}";
        // WebAddress points the app's web requests at the loopback server.
        var scene = TestScene.Start(() => Settings.WebAddress = web.Address);
        // Both lists are reversed first, so that assigning IDs and sorting frames have visible
        // work to do.
        scene.SceneAssets.m_objects.Reverse();
        scene.VideoPlayer.m_top.m_sprites.Reverse();
        // Verbose logging is on only around the TestButton enter, tap and exit, so those pointer
        // events reach the log.
        string log = TestScene.Logged("tap AcceptTermsButton", "wait 1", "tap SettingsButton", "wait 1", "tap DevToolsButton", "wait 1",
            "tap VerboseLogToggle", "enter TestButton", "tap TestButton", "exit TestButton", "tap VerboseLogToggle",
            "tap WWWTestButton", "wait 1", "tap AssignIDsButton", "tap SortFramesButton", "tap LoadBlacklistButton");
        Assert.Contains(string.Join(NL, "entering button", "button Down", "Pointer Up", "Clicking button", "Exiting button") + NL, log);
        // The body [] is the text registered for /user/listnewtrialpatients.
        Assert.Contains("WWW OK!: []", log);
        // After the reverse, IDs follow the new list order from 0, and the frames end up in
        // ordinal name order.
        Assert.Contains("Rain id: 0" + NL + "Sparkles id: 1", log);
        Assert.Equal(0, scene.SceneAssets.m_objects[0].m_id);
        var frames = scene.VideoPlayer.m_top.m_sprites.Select(s => s.name).ToList();
        Assert.Equal(frames.OrderBy(n => n, StringComparer.Ordinal), frames);
        // Loading the blacklist fills each name-check list to its stated count.
        Assert.All(scene.NameStory.m_lists, l => Assert.Equal(l.m_count, l.m_list.Count));

        // With no files registered every request gets a 404, which the WWW test logs as an error.
        web.Files.Clear();
        Assert.Contains("WWW Error: ", TestScene.Logged("tap WWWTestButton", "wait 1"));
    }

    [Fact]
    public void RecordTestMovesItsObjectForThreeHundredFramesAndScreenshotsAreTakenListedAndCleanedUp()
    {
        TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap SettingsButton", "wait 1", "tap DevToolsButton", "wait 1");
        var mover = GameObject.Find("RecordTestObject").transform;
        // The record test sets 30 fps with vsync off and moves the object about 0.5 per second: x
        // = 2.5 at 5 s. Three hundred frames at 30 fps take 10 s, so at 11 s x has stopped just
        // short of 5.
        TestScene.Logged("tap RecordTestButton", "wait 5");
        Assert.Equal(2.5f, mover.position.x, 1);
        Assert.Equal((30, 0), (Application.targetFrameRate, QualitySettings.vSyncCount));
        TestScene.Logged("wait 6");
        Assert.InRange(mover.position.x, 4.9f, 4.99f);

        // A scale of 0.5 halves the screen to 960×540. One second of capture at 10 fps leaves 6 to
        // 10 png files in persistent data, and cleanup deletes them all.
        TestScene.Do("type ScreenshotScale 0.5", "type ScreenshotFps 10", "tap ScreenshotToggle", "wait 1", "tap ScreenshotToggle", "wait 1");
        Assert.Equal((960, 540), (Screen.width, Screen.height));
        Assert.InRange(Directory.GetFiles(Application.persistentDataPath, "*.png").Length, 6, 10);
        TestScene.Do("tap ScreenshotCleanup");
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "*.png"));
    }
}
