// The game screen's insides (UI_GameScreenHandler): the background picker, the top bar (scene list,
// stop, hide, home, stories, help), the bottom bar (bin, filter popup, asset list, complete), the
// recording line, the countdown, the popups, the story actions popup and the video player (plain).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    public UI_SwitchableScreen ConfirmPopup, RecordPopup, AudioPermissionPopup;
    public UI_FinishStoryPopup StoryActions;
    public ImageSequencePlayer VideoPlayer;

    /// <summary>
    /// BuildMisc later reads the bottom bar and VideoPlayer built here, so this has to run before
    /// it. Inside, BuildTopBar must come before the story actions are handed to the top bar.
    /// </summary>
    void BuildGame()
    {
        var game = GameScreen.gameObject;
        Game.m_panel = Obj("GamePanel", game).AddComponent<Animator>();
        BuildBackgroundPicker(game);
        BuildTopBar(game);
        BuildBottomBar(game);

        // The recording line holds the fill image, a border object and two microphone icons kept
        // as GameObjects.
        var line = Game.m_recordLine = Obj("RecordingLine", game).AddComponent<UI_GSRecordingLine>();
        line.m_image = Img("RecordingFill", line.gameObject);
        line.m_recordingBorder = Obj("RecordingBorder", line.gameObject);
        line.microphoneOff = Img("MicOff", line.gameObject).gameObject;
        line.microphoneOn = Img("MicOn", line.gameObject).gameObject;

        Game.m_countDownAnim = Obj("Countdown", game).AddComponent<Animator>();
        // Go lasts 3 s and carries UI_GSAnimTimer; Stop has zero length.
        Game.m_countDownAnim.AddState("Go", 3f, ScriptableObject.CreateInstance<UI_GSAnimTimer>());
        Game.m_countDownAnim.AddState("Stop", 0f);

        // Both come from HomePopup, so each greys the stage while open and has a confirm and a
        // cancel button.
        Game.m_returnPopup = HomePopup("ReturnPopup", game);
        Game.m_areyousurePopup = HomePopup("AreYouSurePopup", game);
        // This is a chained assignment: Game.m_confirmPopup and the public ConfirmPopup are one
        // object.
        Game.m_confirmPopup = ConfirmPopup = Screen<UI_SwitchableScreen>("ConfirmPopup", false, game);
        var confirm = ConfirmPopup.gameObject.AddComponent<UI_ConfirmPopup>();
        confirm.m_playScene = Btn("PlaySceneButton", ConfirmPopup.gameObject);
        confirm.m_continue = Btn("ContinueButton", ConfirmPopup.gameObject);
        confirm.m_deleteScene = Btn("DeleteSceneButton", ConfirmPopup.gameObject);
        // This listener is added after HomePopup set m_confirm; this confirm also closes the
        // are-you-sure popup itself.
        Game.m_areyousurePopup.GetComponent<UI_ReturnHomePopup>().m_confirm.onClick.AddPersistentListener(Game.m_areyousurePopup.Close);
        Game.m_recordPopup = RecordPopup = Screen<UI_SwitchableScreen>("RecordPopup", false, game);
        Btn("RecordButton", RecordPopup.gameObject, Game.InitialiseRecording);
        Game.audioPermissionErrorPopup = AudioPermissionPopup = Screen<UI_SwitchableScreen>("AudioPermissionPopup", false, game);
        AudioPermissionPopup.gameObject.AddComponent<UI_MicPermissions>().m_button = Btn("MicPermissionButton", AudioPermissionPopup.gameObject);
        // Persistent listeners run in the order they were added: the popup closes, then the record
        // panel shows.
        Btn("MicPermissionClose", AudioPermissionPopup.gameObject, AudioPermissionPopup.Close).onClick.AddPersistentListener(Game.ShowRecordPanel);

        var actions = Screen<UI_SwitchableScreen>("StoryActionsPopup", false, game).gameObject;
        Game.m_addFinishPopup = StoryActions = actions.AddComponent<UI_FinishStoryPopup>();
        // m_topBarHandler exists only once BuildTopBar has run above.
        Game.m_topBarHandler.m_storyActionsScreen = StoryActions;
        // This relies on Screen having put an Animator on the popup. After In, the Pulse state
        // runs with UI_PulseDone.
        var pulse = actions.GetComponent<Animator>();
        pulse.AddState("Pulse", 0f, ScriptableObject.CreateInstance<UI_PulseDone>());
        pulse.AddExit("In", "Pulse");
        StoryActions.m_continueButton = Btn("StoryContinueButton", actions);
        StoryActions.m_previewImage = Obj("StoryPreview", actions);
        // The preview has a one-second go state with UI_PreviewDone, and it draws its image
        // through a RawImage on the same object.
        StoryActions.m_previewImage.AddComponent<Animator>().AddState("go", 1f, ScriptableObject.CreateInstance<UI_PreviewDone>());
        StoryActions.m_previewImage.AddComponent<UI_StoryActionScreenPreview>().m_image = StoryActions.m_previewImage.AddComponent<RawImage>();
        // The ready and delete popups nest inside the story actions popup, each with its own close
        // or cancel button.
        StoryActions.m_readyPopup = Screen<UI_SwitchableScreen>("ReadyPopup", false, actions);
        Btn("MakeMovieButton", StoryActions.m_readyPopup.gameObject, StoryActions.Record);
        Btn("ReadyPopupClose", StoryActions.m_readyPopup.gameObject, StoryActions.m_readyPopup.Close);
        StoryActions.m_areYouSurePopup = Screen<UI_SwitchableScreen>("DeleteScenePopup", false, actions);
        // This uses the UI_ConfirmPopup built above, so it calls the same ReturnToBackgrounds as
        // the confirm popup.
        Btn("DeleteSceneConfirm", StoryActions.m_areYouSurePopup.gameObject, confirm.ReturnToBackgrounds);
        Btn("DeleteSceneCancel", StoryActions.m_areYouSurePopup.gameObject, StoryActions.m_areYouSurePopup.Close);

        var video = Obj("VideoPlayer", game);
        // The frames, the transition Animator and the sound all sit on the one VideoPlayer object.
        Game.m_videoPlayer = VideoPlayer = video.AddComponent<ImageSequencePlayer>();
        VideoPlayer.m_image = video.AddComponent<Image>();
        VideoPlayer.m_transition = video.AddComponent<Animator>();
        VideoPlayer.m_audio = video.AddComponent<AudioSource>();
        VideoPlayer.m_stopButton = Btn("VideoStopButton", video);
        VideoPlayer.m_pauseButton = Btn("VideoPauseButton", video);
        // This is the pause button's own Image; m_pause and m_play are the two sprites given for
        // it.
        VideoPlayer.m_pauseImage = VideoPlayer.m_pauseButton.image;
        VideoPlayer.m_pause = Blank("Pause");
        VideoPlayer.m_play = Blank("Play");
        // Intro and tail sequences have 30 frames each; BuildMisc later makes m_top the current
        // sequence.
        VideoPlayer.m_top = ImageSequence("Intro");
        VideoPlayer.m_tail = ImageSequence("Tail");
        BuildMovie(game);
    }

    void BuildBackgroundPicker(GameObject game)
    {
        // This reads Backgrounds, so the background library has to be built before BuildGame.
        var picker = Game.m_bgHandler = Obj("BackgroundPicker", game).AddComponent<UI_GSBackgroundHandler>();
        picker.m_view = Obj("BackgroundView", picker.gameObject);
        picker.m_holder = Obj("BackgroundList", picker.m_view).transform;
        picker.m_acceptAndClose = Btn("AcceptBackgroundButton", picker.m_view);
        picker.m_library = Backgrounds;
        picker.m_button = ButtonPrefab("BackgroundButton");
        picker.m_button.AddComponent<Animator>();
        var choice = picker.m_button.AddComponent<UI_BackgroundUpdateButton>();
        choice.m_image = picker.m_button.GetComponent<Image>();
        choice.m_border = Img("Border", picker.m_button);
        choice.m_normal = Blank("BorderNormal");
        choice.m_selected = Blank("BorderSelected");
        choice.m_clip = Clip("BackgroundButtonIn");
        // Each background button's click calls AddBackground on its own UI_BackgroundUpdateButton.
        // Its image is the button's Image, and its border is a child Image with normal and
        // selected sprites.
        picker.m_button.GetComponent<Button>().onClick.AddPersistentListener(choice.AddBackground);
    }

    void BuildTopBar(GameObject game)
    {
        var bar = Game.m_topBarHandler = Obj("TopBar", game).AddComponent<UI_GSTopBar>();
        var go = bar.gameObject;
        bar.m_panel = Obj("TopPanel", go).AddComponent<Animator>();
        // Scene buttons are placed inside the top panel, under its Animator.
        bar.holder = Obj("SceneList", bar.m_panel.gameObject).transform;
        bar.m_recordButton = Btn("StopRecordButton", go);
        bar.m_hideButton = Btn("HideButton", go);
        bar.m_hideButton.gameObject.AddComponent<Animator>();
        bar.m_homeButton = Btn("GameHomeButton", go);
        bar.m_backStories = Btn("StoriesButton", go);
        bar.m_helpButton = Btn("GameHelpButton", go);
        // Off until the game screen's set-up turns them on, as the top bar's own set-up leaves the stop button.
        bar.m_recordButton.gameObject.SetActive(false);
        bar.m_homeButton.gameObject.SetActive(false);
        bar.m_backStories.gameObject.SetActive(false);
        // GameSettings has to exist before BuildGame runs.
        bar.m_gameplaySettings = GameSettings;

        // The scene button prefab has an image, a Mask on the same object as its border mask, and
        // a rollout child with edit, remove and watch buttons.
        bar.buttonPrefab = ButtonPrefab("SceneButton");
        bar.buttonPrefab.AddComponent<Animator>();
        var scene = bar.buttonPrefab.AddComponent<UI_SequenceSelectionButton>();
        scene.image = bar.buttonPrefab.GetComponent<Image>();
        scene.borderMask = bar.buttonPrefab.AddComponent<Mask>();
        scene.m_rollout = Obj("Rollout", bar.buttonPrefab).AddComponent<UI_SequenceSelectionRollout>();
        // The rollout's Animator gets an isOut bool state of 0.3 s with UI_PopupClearer.
        scene.m_rollout.gameObject.AddComponent<Animator>().AddBoolState("isOut", false, 0.3f, ScriptableObject.CreateInstance<UI_PopupClearer>());
        scene.m_rollout.m_edit = Btn("EditSceneButton", scene.m_rollout.gameObject);
        scene.m_rollout.m_delete = Btn("RemoveSceneButton", scene.m_rollout.gameObject);
        scene.m_rollout.m_playback = Btn("WatchSceneButton", scene.m_rollout.gameObject);
        bar.m_placeholder = ButtonPrefab("AddSceneButton");
        bar.m_placeholder.AddComponent<UI_SequenceAddButton>();
    }

    void BuildBottomBar(GameObject game)
    {
        var bar = Game.m_bottomBarHandler = Obj("BottomBar", game).AddComponent<UI_GSBottomBar>();
        // Screen pixels, as the overlay canvas places it: the asset buttons sit 75 px up.
        bar.transform.position = new Vector3(960, 75, 0);
        bar.m_panel = Obj("BottomPanel", bar.gameObject).AddComponent<Animator>();
        var panel = bar.m_panel.gameObject;
        // The CanvasGroup covers the panel and everything under it. The complete button, parented
        // to the bar instead, is outside both it and the panel's Animator.
        bar.m_bar = panel.AddComponent<CanvasGroup>();
        bar.m_binButton = Btn("BinButton", panel);
        // The bin's drag handler gets the bin button's own Image as m_bg.
        var bin = bar.m_binButton.gameObject.AddComponent<UI_GSBinDragHandler>();
        bin.gameObject.AddComponent<Animator>();
        bin.m_bg = bar.m_binButton.image;
        bar.m_filterButton = Btn("FilterButton", panel);
        bar.m_recordingIcon = Img("RecordingIcon", panel).gameObject;
        bar.m_completeButton = Btn("CompleteButton", bar.gameObject);

        var scroll = bar.m_bottomScroll = Obj("AssetScroll", panel).AddComponent<ScrollRect>();
        scroll.vertical = false;
        var view = Obj("Viewport", scroll.gameObject);
        view.AddComponent<Mask>();
        scroll.viewport = (RectTransform)view.transform;
        // Worked sizes: six 300-wide buttons make exactly the 1800-wide list. That is 600 wider
        // than the 1200 viewport, so the list scrolls by up to 600 px.
        scroll.viewport.sizeDelta = new Vector2(1200, 150);
        bar.m_holder = scroll.content = (RectTransform)Obj("AssetList", view).transform;
        scroll.content.sizeDelta = new Vector2(1800, 150);
        scroll.content.gameObject.AddComponent<HorizontalLayoutGroup>(); // the six asset buttons fill the list
        bar.m_buttonPrefab = ButtonPrefab("AssetButton");
        ((RectTransform)bar.m_buttonPrefab.transform).sizeDelta = new Vector2(300, 150);
        var add = bar.m_buttonPrefab.AddComponent<UI_AssetAddButton>();
        // The icon is the button's first child, the part AssetBarScaleElement scales.
        bar.m_buttonPrefab.GetComponent<Button>().image = add.m_iconSlot = Img("AssetIcon", bar.m_buttonPrefab);
        add.m_clip = Clip("AssetButtonIn");
        var click = bar.m_buttonPrefab.AddComponent<ButtonEX>();
        click.m_clip = Sounds("AssetButtonClick");
        // It plays the AssetButtonClick sounds on click, with m_usesTimer off.
        click.m_usesTimer = false;

        var filter = Obj("FilterPopup", panel);
        bar.m_filterPopup = filter.AddComponent<Animator>();
        // Each filter button calls bar.Filter with its own index and hands its Image to the bar,
        // to be paired with the icon sprites below.
        bar.m_props = Btn("FilterProps", filter, () => bar.Filter(0)).image;
        bar.m_characters = Btn("FilterCharacters", filter, () => bar.Filter(1)).image;
        bar.m_effects = Btn("FilterEffects", filter, () => bar.Filter(2)).image;
        bar.m_backgrounds = Btn("FilterBackgrounds", filter, () => bar.Filter(4)).image;
        bar.m_propsSprite = Blank("PropsIcon");
        bar.m_charactersSprite = Blank("CharactersIcon");
        bar.m_effectsSprite = Blank("EffectsIcon");
        bar.m_backgroundsSprite = Blank("BackgroundsIcon");
        bar.m_propsSpriteActive = Blank("PropsIconActive");
        bar.m_charactersSpriteActive = Blank("CharactersIconActive");
        bar.m_effectsSpriteActive = Blank("EffectsIconActive");
        // Every filter has a normal and an Active sprite.
        bar.m_backgroundsSpriteActive = Blank("BackgroundsIconActive");
        bar.m_unselectedColor = Color.grey;
    }

    /// <summary>A popup of UI_ReturnHomePopup: confirm (wired by its Initialise) and cancel.</summary>
    UI_SwitchableScreen HomePopup(string name, GameObject parent)
    {
        // The popup is built closed; the caller gets the popup screen, not the UI_ReturnHomePopup.
        var popup = Screen<UI_SwitchableScreen>(name, false, parent);
        var home = popup.gameObject.AddComponent<UI_ReturnHomePopup>();
        home.m_confirm = Btn(name + "Confirm", popup.gameObject);
        // The popup acts on the game screen handler Game.
        home.m_handler = Game;
        Btn(name + "Cancel", popup.gameObject, popup.Close);
        // Open, it greys the stage until it closes (UI_GreyOut on the state after "In").
        var anim = popup.GetComponent<Animator>();
        anim.AddState("Open", 0f, ScriptableObject.CreateInstance<UI_GreyOut>());
        anim.AddExit("In", "Open");
        return popup;
    }

    /// <summary>
    /// Example: Intro gives sprites Intro00 to Intro29 (the 00 format pads to two digits) and a
    /// one-second clip named Intro.
    /// </summary>
    static ImageSequenceObject ImageSequence(string name)
    {
        var sequence = Asset<ImageSequenceObject>(name);
        // One second at the player's 30 frames a second, as long as the bundled Intro_01/Outro_01.wav.
        sequence.m_sprites = new List<Sprite>();
        for (int i = 0; i < 30; i++)
            sequence.m_sprites.Add(Blank(name + i.ToString("00")));
        sequence.m_clip = Clip(name, 1f);
        return sequence;
    }
}
