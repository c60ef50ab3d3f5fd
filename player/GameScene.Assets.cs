// The scene assets that the game screen adds: two characters with expressions, two props, an effect and
// a full-screen effect. Each prefab has recorded parts for move, turn and scale, a body to drag
// (BoxCollider, DragToMove), turn and scale handles in front of the body, and outlines on its sprites;
// characters also have a head, swinging limbs and an expression picker. Also the pointer's parts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// Filled by BuildAssets. BuildBehaviours looks up the Sparkles entry in it, so BuildAssets has
    /// to run first.
    /// </summary>
    public SceneAssetLibrary SceneAssets;
    /// <summary>
    /// These are built once and handed to every character's UI_Emotion, so all characters share one
    /// picker and one button prefab.
    /// </summary>
    GameObject m_emotePicker, m_emoteButton;

    void BuildAssets()
    {
        m_emotePicker = Host.Prefab("EmotePicker");
        m_emotePicker.AddComponent<RectTransform>();
        m_emoteButton = ButtonPrefab("EmoteButton");
        var emote = m_emoteButton.AddComponent<UI_EmoteButton>();
        emote.m_icon = m_emoteButton.GetComponent<Image>();
        // The button's click calls its own UI_EmoteButton, whose icon is the Image that
        // ButtonPrefab added.
        m_emoteButton.GetComponent<Button>().onClick.AddPersistentListener(emote.SetEmote);

        SceneAssets = Asset<SceneAssetLibrary>("SceneAssets");
        SceneAssets.m_objects = new List<SceneAssetObject>();
        // Entries get their ids in call order: Cat is 0, Dog 1, Tree 2, Ball 3, Sparkles 4 and
        // Rain 5. The trailing names are expressions, so Cat gets three and Dog two.
        SceneAsset("Cat", SceneAssetObject.assetType.character, 2, 4, "Happy", "Sad", "Cross");
        SceneAsset("Dog", SceneAssetObject.assetType.character, 2, 4, "Happy", "Sleepy");
        SceneAsset("Tree", SceneAssetObject.assetType.prop, 2, 3);
        SceneAsset("Ball", SceneAssetObject.assetType.prop, 1, 1);
        SceneAsset("Sparkles", SceneAssetObject.assetType.effect, 2, 2);
        SceneAsset("Rain", SceneAssetObject.assetType.fullscreenEffect, 3, 2);

        Manager.GetComponent<SceneObjectHandler>().m_currentList = SceneAssets;
        var pointer = Manager.GetComponent<Pointer>();
        pointer.m_assetDelete = new GameObject("AssetDelete").AddComponent<ParticleSystem>();
    }

    /// <summary>A library entry and its prefab (width x height body); characters get one expression per name.</summary>
    void SceneAsset(string name, SceneAssetObject.assetType type, float width, float height, params string[] emotes)
    {
        var asset = Asset<SceneAssetObject>(name);
        // This is the count before the Add below, so ids run 0, 1, 2 in call order, and reordering
        // the calls renumbers every later entry.
        asset.m_id = SceneAssets.m_objects.Count;
        asset.m_type = type;
        asset.m_icon = Blank(name + "Icon");
        asset.m_introAudio = Clip(name + "Intro");
        asset.m_interactAudio = new List<AudioClip> { Clip(name + "Interact") };
        // Sprites are named from the asset and the expression, e.g. CatHappy and CatHappyOutline.
        // The two lists stay parallel and are empty for assets given no expressions.
        asset.m_emotes = emotes.Select(e => Blank(name + e)).ToList();
        asset.m_emoteOutlines = emotes.Select(e => Blank(name + e + "Outline")).ToList();
        SceneAssets.m_objects.Add(asset);

        var root = asset.m_prefab = Host.Prefab(name);
        root.transform.position = new Vector3(0, 0, 10);
        root.AddComponent<SpawnableAsset>();
        // One RecordedPart is added per propertyType value, so a new enum value gives every prefab
        // another recorded part.
        foreach (RecordedPart.propertyType property in System.Enum.GetValues(typeof(RecordedPart.propertyType)))
            root.AddComponent<RecordedPart>().m_property = property;
        var body = Part("Body", root, 0, 0);
        Outlined(body, name + "Body");
        body.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.2f);
        body.AddComponent<DragToMove>();
        // Handles sit on the body's corners, top right for turning and bottom right for scaling.
        // Tree (2 x 3) puts them at (1, 1.5) and (1, -1.5), each at local z -0.5.
        var turn = Part("RotateHandle", root, width / 2, height / 2, -0.5f);
        turn.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.2f);
        turn.AddComponent<DragToRotate>();
        var scale = Part("ScaleHandle", root, width / 2, -height / 2, -0.5f);
        scale.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.2f);
        scale.AddComponent<DragToScale>();
        // Props, effects and full-screen effects end here; only characters get limbs, a head and
        // expressions.
        if (type != SceneAssetObject.assetType.character)
            return;

        var motion = root.AddComponent<Motion_Handler>();
        motion.m_limbs = new List<Motion_Limb>();
        // Arms sit on the body's sides half a unit up, e.g. Cat's at x -1 and 1, with sprites such
        // as CatLeftArm.
        foreach (var (limb, x) in new[] { ("LeftArm", -width / 2), ("RightArm", width / 2) })
            Outlined(Part(limb, body, x, 0.5f), name + limb).gameObject.AddComponent<Motion_Limb>();
        var emotion = root.AddComponent<UI_Emotion>();
        var head = Part("Head", root, 0, height / 2 - 0.5f);
        // This reads m_emotes[0], so a character needs at least one expression name, and the head
        // starts on the first one. For Cat (height 4) the head is at y 1.5.
        emotion.m_headObject = Outlined(head, asset.m_emotes[0].name);
        emotion.m_headOutline = Outlined(Part("HeadOutline", head, 0, 0), asset.m_emoteOutlines[0].name);
        emotion.m_emoteHolder = Part("EmoteHolder", root, 0, 0).transform;
        // Holders sit a full width out, at the top of the body: Cat's are at (-2, 2) and (2, 2).
        emotion.m_leftHolder = Part("LeftHolder", emotion.m_emoteHolder.gameObject, -width, height / 2).transform;
        emotion.m_rightHolder = Part("RightHolder", emotion.m_emoteHolder.gameObject, width, height / 2).transform;
        emotion.m_emoteUI = m_emotePicker;
        emotion.m_emoteUIButton = m_emoteButton;
    }

    static GameObject Part(string name, GameObject parent, float x, float y, float z = 0)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local values, so the position set next is relative to
        // the parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A sprite with its selection outline.</summary>
    static SpriteRenderer Outlined(GameObject go, string sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = Blank(sprite);
        // Commands.Show prints the _Outline value from this renderer's property block.
        go.AddComponent<SpriteOutline>();
        return renderer;
    }

    /// <summary>A UI button outside the scene (Image, Button), for Instantiate.</summary>
    static GameObject ButtonPrefab(string name)
    {
        var go = Host.Prefab(name);
        go.AddComponent<RectTransform>();
        // The sprite is named after the button, so Commands.Describe lists an image only once the
        // sprite has been swapped for one with another name.
        go.AddComponent<Image>().sprite = Blank(name);
        go.AddComponent<Button>();
        return go;
    }
}
