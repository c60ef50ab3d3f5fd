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
            case "press": Report(UIInput.Press(Find(name)), name); break;
            case "enter": Report(UIInput.Enter(Find(name)), name); break;
            case "exit": Report(UIInput.Exit(Find(name)), name); break;
            case "type": Report(UIInput.Type(Find(name), string.Join(' ', words.Skip(2))), name); break;
            case "scroll": Report(UIInput.Scroll(Find(name), new Vector2(Number(words[2]), Number(words[3]))), name); break;
            case "down": Input.SetMouse(Point(words), true); break;
            case "move": Input.SetMouse(Point(words), Input.GetMouseButton(0)); break;
            case "up": Input.SetMouse(Point(words), false); break;
            case "touch": Input.SetTouch(Point(words)); break;
            case "lift": Input.Lift(); break;
            case "wait": Host.Run(Number(name)); break;
            case "look": Look(); break;
            default: m_out.WriteLine("unknown command: " + words[0]); break;
        }
        return true;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Vector3 Point(string[] words) => new Vector3(Number(words[1]), Number(words[2]), 0);

    /// <summary>The active object so named, the newest if there are several.</summary>
    public static GameObject Find(string name) =>
        UnityEngine.Object.FindObjectsOfType<Transform>().LastOrDefault(t => t.gameObject.name == name)?.gameObject;

    void Report(bool done, string name)
    {
        if (!done)
            m_out.WriteLine("no active object named " + name);
    }

    /// <summary>Prints each open screen and popup with its texts and buttons.</summary>
    public void Look()
    {
        foreach (var screen in UnityEngine.Object.FindObjectsOfType<UI_SwitchableScreen>())
        {
            m_out.WriteLine("[" + screen.gameObject.name + "]");
            foreach (var text in screen.GetComponentsInChildren<Text>())
                if (!string.IsNullOrEmpty(text.text) && text.GetComponentInParent<Button>() == null)
                    m_out.WriteLine("  text " + text.gameObject.name + ": " + text.text);
            foreach (var button in screen.GetComponentsInChildren<Button>())
                m_out.WriteLine("  button " + button.gameObject.name + (button.interactable ? "" : " (not interactable)"));
        }
    }
}
