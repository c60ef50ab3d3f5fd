// Typed lines turned into the phone's input: taps and pointer events on named UI objects, the
// mouse and a finger on the stage, waiting, and a look at what is on screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Commands
{
    readonly TextWriter m_out;

    public Commands(TextWriter output)
    {
        m_out = output;
    }

    /// <summary>Runs one command; false on quit.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string name = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "quit": return false;
            case "tap": Report(UIInput.Tap(Find(name)), name); break;
            case "press": Report(Press(Find(name)), name); break;
            case "enter": Report(UIInput.Enter(Find(name)), name); break;
            case "exit": Report(UIInput.Exit(Find(name)), name); break;
            case "type": Report(UIInput.Type(Find(name), Typed(line)), name); break;
            case "scroll": Report(UIInput.Scroll(Find(name), new Vector2(Number(words[2]), Number(words[3]))), name); break;
            case "down": Leave(); Input.SetMouse(Point(words), true); break;
            case "move": Input.SetMouse(Point(words), Input.GetMouseButton(0)); break;
            case "up": Input.SetMouse(Point(words), false); break;
            case "touch": if (!Input.GetMouseButton(0)) Leave(); Input.SetTouch(Point(words)); break;
            case "lift": Input.Lift(); break;
            case "wait": Host.Run(Number(name)); break;
            case "pause": case "resume": Host.ApplicationPause(words[0] == "pause"); break;
            case "look": Look(); break;
            case "show": Show(line.Trim().Substring(4).Trim()); break;
            default: m_out.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    // A finger pressing a button is down where the button is (an overlay canvas is in screen pixels).
    static bool Press(GameObject go)
    {
        if (go != null && go.activeInHierarchy)
            Input.SetMouse(go.transform.position, true);
        return UIInput.Press(go);
    }

    // A new press on the stage: the pointer is no longer over the UI object it last entered.
    static void Leave()
    {
        if (EventSystem.current != null && EventSystem.current.pointerOverObject != null)
            UIInput.Exit(EventSystem.current.pointerOverObject);
    }

    // What follows "type NAME " as it was typed, spaces kept.
    static string Typed(string line)
    {
        string rest = line.TrimStart().Substring(4).TrimStart();
        int cut = rest.IndexOf(' ');
        return cut < 0 ? "" : rest.Substring(cut + 1);
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Vector3 Point(string[] words) => new Vector3(Number(words[1]), Number(words[2]), 0);

    /// <summary>The active object so named, the newest if there are several; NAME#N is the N-th so named (oldest first).</summary>
    public static GameObject Find(string name)
    {
        string[] parts = (name ?? "").Split('#');
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == parts[0]).ToList();
        int n = parts.Length > 1 ? int.Parse(parts[1]) - 1 : found.Count - 1;
        return n >= 0 && n < found.Count ? found[n].gameObject : null;
    }

    void Report(bool done, string name)
    {
        if (!done)
            m_out.WriteLine("no active object named " + name);
    }

    /// <summary>Prints each open screen and popup with its texts and buttons, then the tutorial overlay,
    /// the movie and the stage.</summary>
    public void Look()
    {
        foreach (var screen in UnityEngine.Object.FindObjectsOfType<UI_SwitchableScreen>())
        {
            m_out.WriteLine("[" + screen.gameObject.name + "]");
            // A popup inside this screen is listed on its own.
            foreach (var text in screen.GetComponentsInChildren<Text>())
                if (text.enabled && !string.IsNullOrEmpty(text.text) && text.GetComponentInParent<Button>() == null && text.GetComponentInParent<UI_SwitchableScreen>() == screen)
                    m_out.WriteLine("  text " + text.gameObject.name + ": " + text.text);
            foreach (var button in screen.GetComponentsInChildren<Button>())
                if (button.GetComponentInParent<UI_SwitchableScreen>() == screen)
                    m_out.WriteLine(Describe(button));
        }
        // The tutorial overlay: its helper text, the hand's state, the blocker and the background shown.
        if (UnityEngine.Object.FindObjectOfType<TutorialUIHandler>() is TutorialUIHandler tut)
        {
            string shown = (tut.m_helperTextAnim.currentState is string text ? " text " + text : "")
                + (tut.m_hand.m_handAnim.currentState is string hand ? " hand " + hand : "") + (tut.m_blocker.activeSelf ? " blocker" : "")
                + string.Concat(tut.m_tutorials.Where(t => t.m_background.activeInHierarchy).Select(t => " background " + t.m_background.name));
            if (shown != "")
                m_out.WriteLine("[tutorial]" + shown);
        }
        // The movie while it plays: the video player's frame, a transition under way, the voice and the music's volume.
        var video = UnityEngine.Object.FindObjectOfType<ImageSequencePlayer>();
        if (video != null || RecordFullStory.Instance.playing)
        {
            var voice = RecordSequence.Instance.audioHandler.audioSource;
            var music = UI_Audio.Instance.m_music;
            m_out.WriteLine("[movie]" + (video != null ? " frame " + video.m_image.sprite?.name : "") + (UI_TransitionHandler.s_isTransitioning ? " transition" : "")
                + (voice.isPlaying ? " voice " + voice.clip.name : "") + string.Format(CultureInfo.InvariantCulture, " music {0:0.##}", music.isPlaying ? music.volume : 0));
        }
        // The stage: each placed asset, and buttons outside every screen (a character's expression picker).
        var assets = UnityEngine.Object.FindObjectsOfType<SpawnableAsset>();
        var stage = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => !b.GetComponentInParent<UI_SwitchableScreen>()).ToList();
        if (assets.Length + stage.Count > 0)
            m_out.WriteLine("[stage]");
        foreach (var asset in assets)
        {
            var t = asset.transform;
            var face = asset.GetComponent<UI_Emotion>();
            m_out.WriteLine(string.Format(CultureInfo.InvariantCulture, "  asset {0} at {1:0.##} {2:0.##} turned {3:0} scale {4:0.##}{5}{6}",
                asset.name, t.position.x, t.position.y, t.eulerAngles.z, t.localScale.x, face ? " face " + face.m_headObject.sprite.name : "",
                SceneObjectHandler.Instance.m_currentSelection == asset.gameObject ? " (selected)" : ""));
        }
        foreach (var button in stage)
            m_out.WriteLine(Describe(button));
    }

    /// <summary>One active object close up: place, turn, scale, size, colour, sprite, outline, animator state, particles playing,
    /// the camera's grey screen, and its children in drawing order (inactive ones marked).</summary>
    void Show(string name)
    {
        var go = Find(name);
        if (go == null) { Report(false, name); return; }
        var t = go.transform;
        var r = t as RectTransform;
        var graphic = go.GetComponent<Graphic>();
        var sprite = go.GetComponent<SpriteRenderer>();
        var block = new MaterialPropertyBlock();
        sprite?.GetPropertyBlock(block);
        static string F(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
        m_out.WriteLine(name + F(": at {0:0.##} {1:0.##} turned {2:0} scale {3:0.##}", t.localPosition.x, t.localPosition.y, t.localEulerAngles.z, t.localScale.x)
            + (r != null ? F(" size {0:0.##} {1:0.##}", r.sizeDelta.x, r.sizeDelta.y) : "")
            + (graphic != null ? F(" colour {0:0.##} {1:0.##} {2:0.##}", graphic.color.r, graphic.color.g, graphic.color.b) : "")
            + ((go.GetComponent<Image>()?.sprite ?? sprite?.sprite) is Sprite s ? " sprite " + s.name : "")
            + (sprite != null ? F(" outline {0:0.##}", block.GetFloat("_Outline")) : "")
            + (go.GetComponent<Animator>()?.currentState is string state ? " state " + state : "")
            + (go.GetComponent<ParticleSystem>()?.isPlaying == true ? " playing" : "")
            + (go.GetComponent<CameraShake>()?.m_greyScale == true ? " grey" : "")
            + string.Concat(Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject)
                .Select((c, i) => (i == 0 ? " children " : " ") + c.name + (c.activeSelf ? "" : " (off)"))));
    }

    static string Describe(Button button) => "  button " + button.gameObject.name + (button.interactable ? "" : " (not interactable)")
        + (button.image != null && button.image.sprite != null && button.image.sprite.name != button.gameObject.name ? " image " + button.image.sprite.name : "")
        + (button.GetComponentInChildren<Text>() is Text label && label.text != "" ? " label " + label.text : "")
        + (button.image != null && button.image.color.r < 0.5f ? " (dimmed)" : "");
}
