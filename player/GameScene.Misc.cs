// Screens, links, the video picker, the carousel, small behaviours and the editor and test tools:
// My Stories' own background; the home settings screen's web, mail and rate links (click sound,
// lock, pressed tint, capitals), hearts and eyeballs; the carousel of the share instructions; the
// name field moving the name screen up; the effect that bursts as it appears; the asset bar's
// scaling; and the settings screen's developer tools popup (video picker, test recording, test
// button, web test, video ad, screenshots, editor menus).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameScene
{
    public UI_Carousel Carousel;
    public UI_SwitchableScreen DevTools;
    public HeartEffect Hearts;

    void BuildMisc()
    {
        // My Stories has a background of its own; the home screen brings back the menu's.
        MyStories.m_background = Asset<BackgroundObject>("StoriesBackground");
        MyStories.m_background.m_fullImage = Blank("StoriesBackgroundImage");
        Home.m_background = Backgrounds.m_lib[0];
        BuildLinks(HomeSettings.gameObject);
        BuildCarousel(ShareInstructions.gameObject);
        BuildBehaviours();
        BuildDevTools(HomeSettings.gameObject);
    }

    void BuildLinks(GameObject settings)
    {
        var click = Sounds("ButtonClick");
        Link("WebsiteButton", settings, click, "Our website", l => l.openLink).url = "http://www.example.com/";
        var mail = Link("ContactButton", settings, click, "Contact us", l => l.openMailToLink);
        mail.mailToReciever = "hello@example.com";
        mail.mailToSubject = Localised("MailSubject", "Stories & ideas", "Histoires & idées");
        mail.mailToBody = "Hello, here is my idea:";
        var rate = Link("RateButton", settings, click, "Rate us", l => l.OpenRateLink);
        rate.GetComponentInChildren<Text>(true).gameObject.AddComponent<UI_TextHandler>().m_type = UI_TextHandler.textType.allCaps;

        // Hearts beside the rate button: each beat of their animation (a state that starts again as it
        // ends) brings the next one to the front.
        var hearts = Obj("RateHearts", settings);
        Hearts = hearts.AddComponent<HeartEffect>();
        Hearts.heartList = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
            Hearts.heartList.Add(Img("Heart" + i, hearts).gameObject);
        var beat = hearts.AddComponent<Animator>();
        beat.AddState("Beat", 1f, Event("shiftHeartsForward"));
        beat.AddExit("Beat", "Beat");
        hearts.AddComponent<EntryState>().m_state = "Beat";

        var eyes = Obj("Eyeballs", settings);
        eyes.AddComponent<SpriteRenderer>();
        var look = eyes.AddComponent<SettingsPage_Eyeballs>();
        look.EyeballList = new List<Sprite> { Blank("EyesShut"), Blank("EyesLeft"), Blank("EyesRight"), Blank("EyesUp") };
        look.m_eyeLids = Obj("EyeLids", eyes).AddComponent<AudioSource>();
        look.m_eyeSqueak = Obj("EyeSqueak", eyes).AddComponent<AudioSource>();
    }

    /// <summary>A link button: click sound and 1.5 s lock (ButtonEX), darker while pressed (Button_Darken).</summary>
    UI_WebLink Link(string name, GameObject parent, AudioLib click, string label, System.Func<UI_WebLink, UnityEngine.Events.UnityAction> call)
    {
        var button = Btn(name, parent, null, label);
        var link = button.gameObject.AddComponent<UI_WebLink>();
        button.onClick.AddPersistentListener(call(link));
        var ex = button.gameObject.AddComponent<ButtonEX>();
        ex.m_clip = click;
        ex.m_timeout = 0.1f;
        var anim = button.gameObject.AddComponent<Animator>();
        var darken = ScriptableObject.CreateInstance<Button_Darken>();
        darken.darkenPercentage = 40;
        darken.m_doesDarken = true;
        anim.AddState("Pressed", 0f, darken);
        anim.AddState("Normal", 0f, ScriptableObject.CreateInstance<Button_Darken>());
        return link;
    }

    /// <summary>Pages that snap after a drag, arrows and one button per page.</summary>
    void BuildCarousel(GameObject popup)
    {
        var go = Obj("HowToCarousel", popup);
        ((RectTransform)go.transform).sizeDelta = new Vector2(800, 400);
        go.AddComponent<Mask>();
        // Pages start at the panel's left edge plus the padding (-800 + 400), so page i is in view at
        // UI_Carousel's snap point x = 400 - 400 - 800 i.
        var pages = Obj("HowToPages", go);
        ((RectTransform)pages.transform).sizeDelta = new Vector2(1600, 400);
        pages.AddComponent<HorizontalLayoutGroup>().padding = new RectOffset(400, 400, 0, 0);
        var scroll = go.AddComponent<ScrollRect>();
        scroll.content = (RectTransform)pages.transform;
        scroll.vertical = false;
        Carousel = go.AddComponent<UI_Carousel>();
        Carousel.m_PanelScroll = pages;
        Carousel.zeroToPositive = false;
        Carousel.snapTime = 10;
        Carousel.m_carouselButtons = new List<UI_CarouselButton>();
        string[] steps = { "Save your story to your videos", "Open your videos", "Show it to your family" };
        for (int i = 0; i < steps.Length; i++)
        {
            Txt("HowToPage" + (i + 1), pages, steps[i]).rectTransform.sizeDelta = new Vector2(800, 400);
            var dot = Btn("HowToDot" + (i + 1), popup).gameObject.AddComponent<UI_CarouselButton>();
            dot.myCarousel = Carousel;
            dot.index = i;
            dot.GetComponent<Button>().onClick.AddPersistentListener(dot.changeCarouselPage);
            Carousel.m_carouselButtons.Add(dot);
        }
        Carousel.m_leftButton = Btn("HowToLeft", popup, Carousel.shiftLeft).gameObject;
        Carousel.m_rightButton = Btn("HowToRight", popup, Carousel.shiftRight).gameObject;
        On(go, EventTriggerType.EndDrag, Carousel.checkPosition);
    }

    void BuildBehaviours()
    {
        // The name screen moves up while the name is typed (the keyboard is up) and back after.
        var move = NameScreen.gameObject.AddComponent<NameStory_AnimTrigger>();
        move.m_anim = NameScreen.GetComponent<Animator>();
        move.m_anim.AddState("NameStory_MoveUp", 0.5f);
        move.m_anim.AddState("NameStory_MoveDown", 0.5f);
        On(NameStory.m_inputField.gameObject, EventTriggerType.PointerClick, move.moveUp);
        NameStory.m_inputField.onEndEdit.AddPersistentListener(_ => move.moveDown());

        // The effect bursts as it appears: its clip's event (Explode) plays its Explosion's particles.
        var sparkles = SceneAssets.m_objects.Find(a => a.name == "Sparkles").m_prefab;
        var burst = Part("Explosion", sparkles, 0, 0);
        var explosion = burst.AddComponent<Explosion>();
        explosion.particleSystemsList = new List<GameObject> { Part("Burst", burst, 0, 0), Part("Glitter", burst, 0, 0) };
        explosion.particleSystemsList.ForEach(p => p.AddComponent<ParticleSystem>());
        sparkles.AddComponent<CallExplosionFromParent>().explosionParticles = burst;
        var appear = sparkles.AddComponent<Animator>();
        appear.AddState("Appear", 0.5f, Event("Explode"));
        sparkles.AddComponent<EntryState>().m_state = "Appear";

        // Asset buttons shrink as the asset bar's scroll takes them past either end of the bar.
        var bar = Game.m_bottomBarHandler;
        var scaler = bar.gameObject.AddComponent<AssetBarScaler>();
        scaler.leftPosition = Obj("AssetBarLeft", bar.gameObject).transform;
        scaler.leftPosition.localPosition = new Vector3(-500, 0, 0);
        scaler.rightPosition = Obj("AssetBarRight", bar.gameObject).transform;
        scaler.rightPosition.localPosition = new Vector3(500, 0, 0);
        scaler.scaleModifier = 0.002f;
        bar.m_bottomScroll.onValueChanged.AddPersistentListener(_ => scaler.scaleAllAssets());
        bar.m_buttonPrefab.AddComponent<AssetBarScaleElement>();
    }

    /// <summary>The settings screen's developer tools, closed at the end of their "Out" state (UI_PopupClearer).</summary>
    void BuildDevTools(GameObject settings)
    {
        var tools = Obj("DevToolsPopup", settings);
        var anim = tools.AddComponent<Animator>();
        anim.AddState("In", 0.5f);
        anim.AddState("Out", 0.5f, ScriptableObject.CreateInstance<UI_PopupClearer>());
        tools.SetActive(false);
        DevTools = tools.AddComponent<UI_SwitchableScreen>();
        DevTools.m_doesCloseTimeout = false;
        Btn("DevToolsButton", settings, DevTools.Open);
        Btn("DevToolsClose", tools, DevTools.Close);

        // The phone's video picker answers this object's VideoPicked through the native library.
        new GameObject("VideoPicker").AddComponent<VideoPicker>();
        Btn("PickVideoButton", tools, VideoPicker.DOPick);

        var mover = new GameObject("RecordTestObject");
        var record = mover.AddComponent<RecordTest>();
        record.objectToMove = mover;
        record.targetPosition = new Vector2(5, 3);
        Btn("RecordTestButton", tools, record.TestRecord);
        Btn("WWWTestButton", tools, new GameObject("WWWTest").AddComponent<WWWTest>().TestCall);
        Btn("PlayVideoAdButton", tools, Manager.GetComponent<SuperAwesomeAds>().PlayVideoAd);

        // The pointer test button logs as verbose output, shown while the log toggle is on.
        Obj("VerboseLogToggle", tools).AddComponent<Toggle>().onValueChanged.AddPersistentListener(on => Debug.s_showSpam = on);
        var test = Btn("TestButton", tools).gameObject.AddComponent<TestButton>();
        test.GetComponent<Button>().onClick.AddPersistentListener(test.Click);
        On(test.gameObject, EventTriggerType.PointerEnter, test.Enter);
        On(test.gameObject, EventTriggerType.PointerDown, test.Down);
        On(test.gameObject, EventTriggerType.PointerUp, test.PointerUP);
        On(test.gameObject, EventTriggerType.PointerExit, test.Exit);

        var shots = Manager.GetComponent<ScreenshotRecord>();
        Btn("ScreenshotToggle", tools, shots.ToggleRecord);
        Field("ScreenshotFps", tools).onEndEdit.AddPersistentListener(shots.SetFPS);
        Field("ScreenshotScale", tools).onEndEdit.AddPersistentListener(s => shots.SetScale(float.Parse(s, CultureInfo.InvariantCulture)));
        Btn("ScreenshotCleanup", tools, shots.CleanupScreenshots);

        // The editor's context menus.
        Btn("LoadBlacklistButton", tools, () => NameStory.m_lists.ForEach(l => l.LoadBlacklist()));
        Btn("AssignIDsButton", tools, SceneAssets.AssignIDs);
        VideoPlayer.m_current = VideoPlayer.m_top;
        Btn("SortFramesButton", tools, VideoPlayer.Sort);
    }

    InputField Field(string name, GameObject parent)
    {
        var field = Obj(name, parent).AddComponent<InputField>();
        field.textComponent = Txt(name + "Text", field.gameObject);
        return field;
    }

    static ClipEvent Event(string method)
    {
        var clipEvent = ScriptableObject.CreateInstance<ClipEvent>();
        clipEvent.m_method = method;
        return clipEvent;
    }
}

/// <summary>An animation clip's event at its end: the method runs on the animator's object as its state ends.</summary>
public class ClipEvent : StateMachineBehaviour
{
    public string m_method;

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
        animator.gameObject.SendMessage(m_method, null);
}

/// <summary>The animator controller's default state, entered whenever the object is enabled.</summary>
public class EntryState : MonoBehaviour
{
    public string m_state;

    void OnEnable() => GetComponent<Animator>().SetTrigger(m_state);
}
