// Building a scene, through the player's commands: background, asset list and filters, adding
// with caps, selecting, moving, turning, scaling, expressions and the bin.
using System.Linq;
using com.adobe.mobile;
using UnityEngine;
using Xunit;
using static TestScene;

public class BuildSceneTests
{
    /// <summary>The new story's edit screen, after the second background was chosen.</summary>
    static GameScene EditScreen(int memory = 2048)
    {
        // The memory size is set before the scene starts. The per-type caps in the theory below
        // depend on it.
        var scene = TestScene.Start(() => Settings.SystemMemorySize = memory);
        TestScene.Do(TestScene.EditScreen);
        return scene;
    }

    static SpawnableAsset[] Assets() => Object.FindObjectsOfType<SpawnableAsset>();
    /// <summary>
    /// A selected asset shows it through an enabled SpriteOutline.
    /// </summary>
    static bool Selected(SpawnableAsset a) => a.GetComponentInChildren<SpriteOutline>().enabled;
    /// <summary>
    /// This gives the largest limb angle away from rest. Each z angle is wrapped into the range
    /// −180 to 180 before the absolute value: 350 becomes Repeat(530, 360) − 180 = −10, giving 10.
    /// </summary>
    static float Swing(SpawnableAsset a) => a.GetComponentsInChildren<Motion_Limb>().Max(l => Mathf.Abs(Mathf.Repeat(l.transform.localEulerAngles.z + 180, 360) - 180));

    [Fact]
    public void NewStoryBackgroundThenAddMoveAndCompleteToTheRecordPanel()
    {
        var scene = TestScene.Start();
        TestScene.Do("tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 2");
        Assert.EndsWith("/story_1.story", RecordSequence.Instance.currentStoryFilepath);
        // There are four background buttons, and accepting stays off until one is chosen.
        Assert.Equal(4, scene.Game.m_bgHandler.m_buttons.Count);
        Assert.False(scene.Game.m_bgHandler.m_acceptAndClose.interactable);

        // Button #4 gives background id 3, which has an animation handler; the second background
        // has none.
        TestScene.Do("tap BackgroundButton(Clone)#4", "wait 1");
        var holder = BackgroundManager.Instance.m_holder;
        Assert.Equal(3, RecordSequence.Instance.currentSequence.backgroundId);
        Assert.Equal("BackgroundImage3", scene.Stage.GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(holder.GetComponentInChildren<UI_BGAnimationHandler>());
        TestScene.Do("tap BackgroundButton(Clone)#2", "wait 1");
        Assert.Null(holder.GetComponentInChildren<UI_BGAnimationHandler>());
        Assert.True(scene.Game.m_bgHandler.m_acceptAndClose.interactable);

        TestScene.Do("tap AcceptBackgroundButton", "wait 1");
        var scroll = scene.Game.m_bottomBarHandler.m_bottomScroll;
        // The bar sits away from its left end right after accepting, and at its left end after the
        // wait and the first asset tap.
        Assert.NotEqual(0f, scroll.horizontalNormalizedPosition);
        TestScene.Do("wait 2", "tap AssetButton(Clone)#1", "wait 1");
        Assert.Equal(0f, scroll.horizontalNormalizedPosition);
        Assert.Equal(6, scene.Game.m_bottomBarHandler.m_spawnedItems.Count);
        var cat = Assets().Single();
        Vector3 start = cat.transform.position;
        Assert.InRange(start.x, -1f, 1f);
        Assert.Equal(0f, start.y);

        // The pointer goes down half a unit right and up of the cat, then moves to 1.5 and 1. The
        // cat follows by the same offset of (1, 0.5) and swings its limbs while dragged.
        TestScene.Do("down " + At(start, 0.5f, 0.5f), "move " + At(start, 1.5f, 1f));
        Assert.True((start + new Vector3(1, 0.5f, 0) - cat.transform.position).magnitude < 1e-3f);
        Assert.True(Selected(cat) && Swing(cat) > 1);
        // Releasing deselects the cat, and after two seconds the limbs are back at rest.
        TestScene.Do("up " + At(start, 1.5f, 1f), "wait 2");
        Assert.False(Selected(cat));
        Assert.Equal(0f, Swing(cat));

        TestScene.Do("tap CompleteButton", "wait 1");
        Assert.True(scene.RecordPopup.gameObject.activeInHierarchy);
        Assert.Equal(UI_GameScreenHandler.currentPhase.recordPanel, scene.Game.m_phase);
    }

    [Theory]
    [InlineData(2048, 3, 3, 2, 1)]
    [InlineData(512, 1, 1, 1, 1)]
    public void EachTypeGreysItsButtonsAtItsCapUntilOneIsDeleted(int memory, int characters, int props, int effects, int fullScreen)
    {
        var scene = EditScreen(memory);
        var buttons = scene.Game.m_bottomBarHandler.m_spawnedItems.Select(b => b.GetComponent<UnityEngine.UI.Button>()).ToArray();
        // For each type, cap − 1 taps leave its button usable and the next tap reaches the cap.
        // With 2048 MB that is three characters, three props, two effects and one full-screen
        // asset.
        foreach (var (button, cap) in new[] { (1, characters), (3, props), (5, effects), (6, fullScreen) })
        {
            for (int i = 0; i < cap - 1; i++)
                TestScene.Do($"tap AssetButton(Clone)#{button}");
            Assert.True(buttons[button - 1].interactable);
            TestScene.Do($"tap AssetButton(Clone)#{button}");
        }
        Assert.Equal(characters + props + effects + fullScreen, Assets().Length);
        // Buttons 2 and 4 were never tapped yet are greyed too, so a cap covers more than its own
        // button.
        Assert.Equal(new[] { false, false, false, false, false, false }, buttons.Select(b => b.interactable));
        Assert.Equal(Color.grey, buttons[1].image.color);

        // A tap on a greyed button adds nothing.
        TestScene.Do("tap AssetButton(Clone)#2");
        Assert.Equal(characters + props + effects + fullScreen, Assets().Length);
        Vector3 cat = Assets().First(a => a.m_data.name == "Cat").transform.position;
        // Deleting one cat re-enables buttons 1 and 2 only, and restores button 2's white colour.
        TestScene.Do("down " + At(cat), "tap BinButton", "up " + At(cat));
        Assert.Equal(new[] { true, true, false, false, false, false }, buttons.Select(b => b.interactable));
        Assert.Equal(Color.white, buttons[1].image.color);
    }

    [Fact]
    public void FiltersListOnlyTheirTypesHighlightTheirIconOrOpenTheBackgrounds()
    {
        var scene = EditScreen();
        var bar = scene.Game.m_bottomBarHandler;
        foreach (var (filter, icons) in new[] { ("Props", "TreeIcon BallIcon"), ("Characters", "CatIcon DogIcon"), ("Effects", "SparklesIcon RainIcon") })
        {
            // Each filter lists just its two icons, and its Active icon is the only white one.
            TestScene.Do("tap FilterButton", "tap Filter" + filter);
            Assert.Equal(icons, string.Join(" ", bar.m_spawnedItems.Select(b => b.GetComponent<UI_AssetAddButton>().m_iconSlot.sprite.name)));
            Assert.Equal(new[] { filter + "IconActive" }, new[] { bar.m_props, bar.m_characters, bar.m_effects, bar.m_backgrounds }
                .Where(i => i.color == Color.white).Select(i => i.sprite.name));
        }
        TestScene.Do("tap FilterButton", "tap FilterBackgrounds", "wait 1");
        Assert.True(scene.Game.m_bgHandler.m_view.activeInHierarchy);
        Assert.Equal(UI_GameScreenHandler.currentPhase.backgrounds, scene.Game.m_phase);
        // Analytics logs the filters in tap order, with backgrounds as "other".
        Assert.Equal(new[] { "prop", "character", "effect", "other" },
            ADBMobile.Actions.Where(a => a.name == "filter_objects").Select(a => (string)a.data["filter_selected"]));
    }

    [Fact]
    public void DraggingOffAnAssetButtonSpawnsAtThePointerOnlyWhenReleasedAboveTheBar()
    {
        EditScreen();
        // A drag that ends inside the bar (y 75 to 70) spawns nothing.
        TestScene.Do("press AssetButton(Clone)#3", "down 960 75", "move 960 70", "exit AssetButton(Clone)#3", "up 960 70", "wait 1");
        Assert.Empty(Assets());
        // While the button is still held above the bar, a "draggable" object exists but no asset
        // yet. Only the release spawns the tree at the pointer.
        TestScene.Do("press AssetButton(Clone)#3", "down 960 75", "move 420 864", "exit AssetButton(Clone)#3", "wait 1");
        Assert.Empty(Assets());
        Assert.NotNull(Commands.Find("draggable"));
        TestScene.Do("up 420 864", "wait 1");
        var tree = Assets().Single();
        Assert.InRange(tree.transform.position.x, -6f, -4f);
        // The third argument is a precision of two decimal places.
        Assert.Equal(3f, tree.transform.position.y, 2);
        Assert.Null(Commands.Find("draggable"));
    }

    [Fact]
    public void PressSelectsReleaseDeselectsAndHoldingAPreviouslySelectedCharacterPicksExpressions()
    {
        var scene = EditScreen();
        TestScene.Do("tap AssetButton(Clone)#1", "wait 1");
        var cat = Assets().Single();
        var bin = scene.Game.m_bottomBarHandler.m_binButton.GetComponent<Animator>();
        string at = At(cat.transform.position);
        // A held press selects the cat, grows the bin and plays the cat's sound. A first press
        // opens no expressions.
        TestScene.Do("down " + at, "wait 0.3");
        Assert.True(Selected(cat) && bin.GetBool("isBig"));
        Assert.Contains(UI_Audio.Instance.m_sources, s => s.clip.name == "CatInteract" && s.isPlaying);
        Assert.Null(Commands.Find("EmoteButton(Clone)"));
        TestScene.Do("up " + at);
        Assert.False(Selected(cat) || bin.GetBool("isBig"));
        Assert.Null(SceneObjectHandler.Instance.m_currentSelection);

        // Pressing the cat again once it has been selected before opens three expression buttons.
        // Button #2 sets emote 1 (zero-based), the sad head and outline, and an analytics entry.
        TestScene.Do("down " + at, "wait 0.3", "up " + at);
        Assert.Equal(3, Object.FindObjectsOfType<UI_EmoteButton>().Length);
        TestScene.Do("tap EmoteButton(Clone)#2");
        var face = cat.GetComponent<UI_Emotion>();
        Assert.Equal(1, face.m_currentEmote);
        Assert.Equal("CatSad", face.m_headObject.sprite.name);
        Assert.Equal("CatSadOutline", face.m_headOutline.sprite.name);
        Assert.Equal("CatSad", ADBMobile.Actions.Last(a => a.name == "expression_selected").data["expression_texture"]);
        // A tap elsewhere closes the expressions.
        TestScene.Do("down 200 900", "up 200 900");
        Assert.Empty(Object.FindObjectsOfType<UI_EmoteButton>());
    }

    [Fact]
    public void AFastDragOpensNoExpressionsAndASteadyDragSwingsTheLimbsLessAsItGoesOn()
    {
        EditScreen();
        TestScene.Do("tap AssetButton(Clone)#1", "wait 1");
        var cat = Assets().Single();
        Vector3 p = cat.transform.position;
        // Each move steps a further step units to the left of p.
        string[] Drag(float step, int from, int to) => Enumerable.Range(from, to - from + 1).Select(i => "move " + At(p, -step * i)).ToArray();
        // The down, up, down sequence gives the cat a prior selection, which would otherwise open
        // expressions on release. A fast drag of 0.3 per move still opens none.
        TestScene.Do("down " + At(p), "up " + At(p), "down " + At(p));
        TestScene.Do(Drag(0.3f, 1, 6));
        Assert.Empty(Object.FindObjectsOfType<UI_EmoteButton>());

        p = cat.transform.position;
        TestScene.Do("up " + At(p), "wait 2", "down " + At(p));
        // With a slow drag of 0.02 per move, the swing after 60 moves is at least one degree less
        // than after 15, but still above one.
        TestScene.Do(Drag(0.02f, 1, 15));
        float early = Swing(cat);
        TestScene.Do(Drag(0.02f, 16, 60));
        Assert.InRange(Swing(cat), 1, early - 1);
    }

    [Fact]
    public void TheBinDeletesTheSelectedAssetAndCompleteNeedsOneLeft()
    {
        var scene = EditScreen();
        var complete = scene.Game.m_bottomBarHandler.m_completeButton;
        // The bin tap deletes nothing here. The new prop stays, so Complete is usable.
        TestScene.Do("tap AssetButton(Clone)#3", "tap BinButton", "wait 1");
        Assert.Single(Assets());
        Assert.True(complete.interactable);
        Vector3 at = Assets()[0].transform.position;
        // The prop is dragged one unit right onto the bin and released there. It is deleted, and
        // the delete effect plays at the release point, at + right.
        TestScene.Do("down " + At(at), "move " + At(at, 1), "enter BinButton", "up " + At(at, 1), "exit BinButton", "wait 1");
        Assert.Empty(Assets());
        Assert.Equal(0, SceneObjectHandler.Instance.m_propCount);
        Assert.True(Pointer.Instance.m_assetDelete.isPlaying);
        Assert.True((at + Vector3.right - Pointer.Instance.m_assetDelete.transform.position).magnitude < 1e-3f);
        Assert.False(complete.interactable);
    }

    [Fact]
    public void TouchOnTheHandlesTurnsAndScalesWithTheLimbsHeldStill()
    {
        EditScreen();
        TestScene.Do("tap AssetButton(Clone)#1", "wait 1");
        var cat = Assets().Single();
        Vector3 c = cat.transform.position;
        // The second touch lies on the same line from the centre as the first, three times as far
        // out, and gives a scale of 2.
        TestScene.Do("touch " + At(c, 1, -2), "touch " + At(c, 3, -6));
        Assert.Equal(2f, cat.transform.localScale.x);
        Assert.True(Motion_Handler.m_isScaling);
        TestScene.Do("lift", "wait 0.5", "touch " + At(c, 2, 4), "touch " + At(c, -4, 0));
        // Touches at (2, 4) and then (−4, 0) are 63.43° and 180° from the centre. The turn is 180
        // − 63.43 = 116.57°, checked to one decimal place.
        Assert.Equal(180f - Mathf.Atan2(4, 2) * Mathf.Rad2Deg, cat.transform.eulerAngles.z, 1);
        Assert.True(Motion_Handler.m_isRotating);
        TestScene.Do("lift", "wait 0.5");
        Assert.False(Motion_Handler.m_isRotating);
        // Turning and scaling leave the cat's position unchanged.
        Assert.True((c - cat.transform.position).magnitude < 1e-3f);
    }
}
