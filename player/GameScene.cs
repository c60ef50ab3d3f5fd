// The scene that Unity would load, built in code and wired as the inspector would wire it.
// Each screen's part of the build lives in a partial file of its own (GameScene.*.cs).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Manager carries the global components, Canvas is the root of the UI and Stage is the
    /// world-space backdrop.
    /// </summary>
    public GameObject Manager, Canvas, Stage;
    public Config Config;
    public BackgroundLibrary Backgrounds;
    public UI_ScreenHandler Screens;
    public Startup Startup;
    public RegionalCheck Regional;
    public LocalWebpage Webpage;
    public UI_IntroScreen Home;
    public UI_GameScreenHandler Game;
    public UI_SwitchableScreen GameScreen, TermsPopup, NameScreen, HomeSettings, GameSettings, HelpScreen, BuyPanel;
    public UI_StorySelect MyStories;
    public UI_ShareScreen Share;
    public TutorialUIHandler Tutorials;
    /// <summary>
    /// Created on the first Screen&lt;T&gt; call and then shared by every screen.
    /// </summary>
    AudioLib m_screenSounds;

    /// <summary>Builds the whole scene without messages, wakes it as a scene load does and runs it
    /// until the start-up routine has finished.</summary>
    public static GameScene Start()
    {
        // All building happens between BeginLoad and EndLoad.
        Host.BeginLoad();
        var scene = new GameScene();
        // BuildCore must come first: it makes Manager, Canvas, Screens and the shared screens that
        // every later step uses.
        scene.BuildCore();
        // It must precede BuildSettings, which reads WebviewPanel.
        scene.BuildOnline();
        scene.BuildAssets();
        scene.BuildHome();
        scene.BuildGame();
        scene.BuildStories();
        scene.BuildAgeGate();
        scene.BuildShare();
        scene.BuildSettings();
        scene.BuildTutorials();
        scene.BuildMisc();
        Host.EndLoad();
        Host.Run(2f);
        return scene;
    }

    void BuildCore()
    {
        var camera = new GameObject("Main Camera");
        // The camera sits at z = -10 and the stage at z = 20, so the stage is 30 units in front of
        // it.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Stage = new GameObject("Stage");
        Stage.transform.position = new Vector3(0, 0, 20);
        Stage.AddComponent<SpriteRenderer>();
        // The collider is 40 by 25 units and 0.1 deep, centred on the stage.
        Stage.AddComponent<BoxCollider>().size = new Vector3(40, 25, 0.1f);
        // Canvas is still null while Obj runs here, so the canvas gets no parent.
        Canvas = Obj("Canvas");

        Manager = new GameObject("Manager");
        Config = Manager.AddComponent<Config>();
        // The scene allows three characters, three props, two effects and one full-screen effect.
        Config.m_maxCharacters = 3; Config.m_maxProps = 3; Config.m_maxEffects = 2; Config.m_maxFullScreenEffects = 1;
        Config.m_screenPercentage = 1; Config.m_frameRate = 30;
        // Recording runs at half the screen size and 10 fps, against the 30 fps of normal play.
        Config.m_recordingScreenPercentage = 0.5f; Config.m_recordingFrameRate = 10;
        Config.m_maxSequences = 6; Config.m_maxSequenceTime = 10; Config.m_minAge = 16;

        var audio = Manager.AddComponent<UI_Audio>();
        audio.m_sources = new List<AudioSource>();
        audio.m_mixer = new AudioMixerGroup(new AudioMixer());
        var music = new GameObject("Music");
        music.transform.SetParent(Manager.transform);
        audio.m_music = music.AddComponent<AudioSource>();
        // At 60 seconds the looping music clip holds 44100 × 60 = 2,646,000 samples.
        audio.m_music.clip = Clip("Music", 60);
        audio.m_music.loop = true;

        Manager.AddComponent<LocalisationManager>();
        Startup = Manager.AddComponent<Startup>();
        Regional = Manager.AddComponent<RegionalCheck>();
        // Both region lists start empty here; BuildOnline fills them later.
        Regional.supportedRegions = new List<AdvertisingRegionDataObject>();
        Regional.storeSupportedRegions = new List<StoreRegionDataObject>();
        Manager.AddComponent<Analytics>();
        // The ad and store-link components share the one RegionalCheck.
        Manager.AddComponent<SuperAwesomeAds>().regional = Regional;
        Manager.AddComponent<StoreAndVideoLinkManager>().regional = Regional;
        Manager.AddComponent<DownloadXML>();
        Manager.AddComponent<RecordSequence>();
        // The sequence audio gets its own AudioSource on Manager, apart from the music source on
        // the child object.
        Manager.AddComponent<SequenceAudio>().audioSource = Manager.AddComponent<AudioSource>();
        Manager.AddComponent<RecordFullStory>();
        Manager.AddComponent<ScreenshotRecord>();
        Manager.AddComponent<SceneObjectHandler>();
        Screens = Manager.AddComponent<UI_ScreenHandler>();
        // The list must exist before the first top-level Screen<T> call, which adds to it.
        Screens.m_Screens = new List<GameObject>();
        Webpage = Manager.AddComponent<LocalWebpage>();
        Webpage.webview = Manager.AddComponent<UniWebView>();
        var pointer = Manager.AddComponent<Pointer>();
        pointer.m_background = Stage;
        // This comes after Stage, whose SpriteRenderer becomes the manager's full image.
        BuildBackgrounds(Manager.AddComponent<BackgroundManager>());

        Startup.webpage = Webpage;
        // BuildOnline fills this asset's language list later.
        Startup.languageList = Asset<TermsLanguageList>("TermsLanguageList");

        // Screens that others refer to exist before their insides are built.
        Home = Screen<UI_IntroScreen>("HomeScreen", true);
        GameScreen = Screen<UI_SwitchableScreen>("GameScreen", true);
        Game = GameScreen.gameObject.AddComponent<UI_GameScreenHandler>();
        Game.m_screen = GameScreen;
        MyStories = Screen<UI_StorySelect>("MyStoriesScreen", true);
        NameScreen = Screen<UI_SwitchableScreen>("NameScreen", true);
        Share = Screen<UI_ShareScreen>("ShareScreen", true);
        HomeSettings = Screen<UI_SwitchableScreen>("HomeSettingsScreen", true);
        GameSettings = Screen<UI_SwitchableScreen>("GameSettingsScreen", true);
        HelpScreen = Screen<UI_SwitchableScreen>("HelpScreen", true);
        BuyPanel = Screen<UI_SwitchableScreen>("BuyPanel", true);
        Game.m_homePanel = Home.gameObject;
        Game.m_myStoriesPanel = MyStories.gameObject;
        Game.m_namePanel = NameScreen.gameObject;
        Screens.m_share = Share;
        // TermsPopup keeps the default topLevel of false, so it is not in m_Screens, and it hangs
        // under the canvas.
        TermsPopup = Screen<UI_SwitchableScreen>("TermsPopup");
        Startup.termsAndConditionsPopup = TermsPopup.gameObject;

        var transition = Obj("Transition");
        var transitionAnim = transition.AddComponent<Animator>();
        var timer = ScriptableObject.CreateInstance<UI_TransitionTimer>();
        // This timer is flagged as a transition; the background timer below is flagged isBG
        // instead.
        timer.isTransition = true;
        transitionAnim.AddState("Transition", 1f, timer);
        Screens.m_transitionHandler = transition.AddComponent<UI_TransitionHandler>();

        var tutorials = Obj("Tutorials");
        Tutorials = tutorials.AddComponent<TutorialUIHandler>();
        Tutorials.m_tutorials = new List<TutorialData>();
        Tutorials.m_blocker = Obj("TutorialBlocker", tutorials);
        // A tap on the helper text puts it away with its children.
        var helper = Btn("HelperText", tutorials, null, "Follow the hand");
        Tutorials.m_helperTextAnim = helper.gameObject.AddComponent<Animator>();
        helper.onClick.AddPersistentListener(helper.gameObject.AddComponent<UI_HelperText>().setHelperPanelInActive);
        Tutorials.m_hand = Obj("TutorialHand", tutorials).AddComponent<TutorialHand>();
        Tutorials.m_hand.m_handAnim = Img("HandDisplay", Tutorials.m_hand.gameObject).gameObject.AddComponent<Animator>();
        Screens.m_tutorials = Tutorials;
    }

    /// <summary>The background library: the menu background (id 0) and three stage backgrounds, the
    /// last with an animation that plays in and out.</summary>
    void BuildBackgrounds(BackgroundManager manager)
    {
        Backgrounds = Asset<BackgroundLibrary>("Backgrounds");
        // Each id equals the list index, so m_lib[0] is id 0 and m_lib[3] is the last background.
        for (int i = 0; i < 4; i++)
        {
            var bg = Asset<BackgroundObject>("Background" + i);
            bg.m_id = i;
            bg.m_icon = Blank("BackgroundIcon" + i);
            bg.m_fullImage = Blank("BackgroundImage" + i);
            Backgrounds.m_lib.Add(bg);
        }
        var animation = Host.Prefab("BackgroundAnimation");
        var anim = animation.AddComponent<Animator>();
        var bgTimer = ScriptableObject.CreateInstance<UI_TransitionTimer>();
        bgTimer.isBG = true;
        anim.AddState("Intro", 0.5f);
        // The "Outro" state carries both the background timer and the BGRemover.
        anim.AddState("Outro", 0.5f, bgTimer, ScriptableObject.CreateInstance<BGRemover>());
        animation.AddComponent<UI_BGAnimationHandler>();
        Backgrounds.m_lib[3].m_animation = animation;

        manager.m_library = Backgrounds;
        manager.m_defaultBackground = Backgrounds.m_lib[0];
        manager.m_fullImage = Stage.GetComponent<SpriteRenderer>();
        manager.m_holder = new GameObject("BackgroundHolder").AddComponent<BackgroundHolder>();
    }

    // ---- building blocks ----

    /// <summary>A UI object (with a RectTransform) under parent, or under the canvas.</summary>
    public GameObject Obj(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // With no parent and no canvas the object stays at the root; an explicit parent always
        // wins over the canvas.
        if (parent != null || Canvas != null)
            go.transform.SetParent((parent ?? Canvas).transform, false);
        return go;
    }

    /// <summary>A screen or popup: its switchable-screen component and an Animator whose "Out" state
    /// reports the end of the animation (UI_animScreenClear). Top-level screens join m_Screens; a popup's
    /// clearer does not clear.</summary>
    public T Screen<T>(string name, bool topLevel = false, GameObject parent = null) where T : UI_SwitchableScreen
    {
        var go = Obj(name, parent);
        var anim = go.AddComponent<Animator>();
        anim.AddState("In", 0.5f);
        var clear = ScriptableObject.CreateInstance<UI_animScreenClear>();
        // Popups (topLevel false) get doesNotClear set to true; top-level screens get false.
        clear.doesNotClear = !topLevel;
        anim.AddState("Out", 0.5f, clear);
        go.SetActive(false);
        if (topLevel)
            Screens.m_Screens.Add(go);
        var screen = go.AddComponent<T>();
        // ??= fills m_screenSounds once, so all screens end up with the same AudioLib.
        screen.m_transSounds = m_screenSounds ??= Sounds("ScreenTransition");
        return screen;
    }

    /// <summary>A popup (NAMEPopup) under parent: its text (NAMEText) if given and a close button (NAMEClose).</summary>
    UI_SwitchableScreen Popup(string name, GameObject parent, string text = null)
    {
        // The popup is not top-level, so it lives under parent and stays out of m_Screens.
        var popup = Screen<UI_SwitchableScreen>(name + "Popup", false, parent);
        if (text != null)
            Txt(name + "Text", popup.gameObject, text);
        Btn(name + "Close", popup.gameObject, popup.Close);
        return popup;
    }

    public Button Btn(string name, GameObject parent, UnityAction onClick = null, string label = null)
    {
        // Every button is an Image object, and its sprite is a blank named after the button.
        var go = Img(name, parent).gameObject;
        var button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddPersistentListener(onClick);
        if (label != null)
            Txt(name + "Label", go, label);
        return button;
    }

    /// <summary>An EventTrigger entry on go (its trigger, added if missing) calling call, as set in the inspector.</summary>
    static void On(GameObject go, EventTriggerType id, UnityAction call)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        // The event data is dropped, and call runs without arguments.
        entry.callback.AddPersistentListener(_ => call());
        (go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>()).triggers.Add(entry);
    }

    public Text Txt(string name, GameObject parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public Image Img(string name, GameObject parent)
    {
        var image = Obj(name, parent).AddComponent<Image>();
        // The placeholder sprite takes the object's name.
        image.sprite = Blank(name);
        return image;
    }

    /// <summary>A blank placeholder for missing art.</summary>
    public static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>A silent clip.</summary>
    public static AudioClip Clip(string name, float seconds = 0.5f) =>
        AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    public static T Asset<T>(string name) where T : ScriptableObject
    {
        // Every asset is a new instance, so two calls with the same name give two separate assets.
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    public static AudioLib Sounds(string name)
    {
        var lib = Asset<AudioLib>(name);
        // The library holds one half-second silent clip with the library's name.
        lib.m_clips = new List<AudioClip> { Clip(name) };
        return lib;
    }
}
