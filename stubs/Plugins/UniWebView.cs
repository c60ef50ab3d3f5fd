// Stand-in for the web view plug-in (UniWebView, its transition edges and insets); written from the project's calls.
using System;
using System.IO;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewEdgeInsets { public int top, left, bottom, right; }

public class UniWebView : MonoBehaviour
{
    public string url;
    public bool autoShowWhenLoadComplete;
    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets();
    public bool shown; // host-side
    bool loading;

    // Finds the page now; the load completes on the next frame, when autoShowWhenLoadComplete is read.
    public void Load()
    {
        string path = url ?? "";
        if (!path.StartsWith("file://")) { Console.WriteLine("[webview] cannot load " + url); return; }
        path = path.Substring(7);
        int hash = path.IndexOf('#');
        if (hash >= 0) path = path.Substring(0, hash);
        if (File.Exists(path)) { loading = true; Console.WriteLine("[webview] loaded " + url); }
        else Console.WriteLine("[webview] no file " + path);
    }

    public void Reload() => Load();

    void Update()
    {
        if (!loading) return;
        loading = false;
        if (autoShowWhenLoadComplete) Show();
    }

    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = true;
        Console.WriteLine("[webview] shown " + url);
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        shown = false;
        Console.WriteLine("[webview] hidden");
    }
}
