// Stands in for the engine's stage: Input, Screen, Camera, Physics with box colliders, textures, sprites, renderers, particles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
namespace UnityEngine {

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
    public TouchPhase phase;
}

public static class Input {
    class Finger { public Vector2 pos, last; public bool began, ended; }
    static Finger finger; // the one finger the host puts down; null when none
    static bool button, buttonBefore;
    static Vector3 mouse;

    public static Vector3 mousePosition => mouse;
    public static bool GetMouseButton(int b) => b == 0 && button;
    public static bool GetMouseButtonDown(int b) => b == 0 && button && !buttonBefore;
    public static bool GetMouseButtonUp(int b) => b == 0 && !button && buttonBefore;
    public static int touchCount => finger == null ? 0 : 1;
    public static Touch[] touches => finger == null ? new Touch[0] : new[] { new Touch { phase =
        finger.ended ? TouchPhase.Ended : finger.began ? TouchPhase.Began : finger.pos != finger.last ? TouchPhase.Moved : TouchPhase.Stationary } };

    // host-side: the mouse (left button) at a screen point; presses and releases show as Down/Up for one frame.
    public static void SetMouse(Vector3 position, bool down) { mouse = new Vector3(position.x, position.y, 0); button = down; }
    // host-side: the finger on the screen (pressed, or moved while down); it also drives the mouse, as on a phone.
    public static void SetTouch(Vector2 position) {
        if (finger == null || finger.ended) finger = new Finger { last = position, began = true };
        finger.pos = position;
        SetMouse(position, true);
    }
    // host-side: the finger leaves the screen; it reports Ended for one frame.
    public static void Lift() {
        if (finger == null) return;
        finger.ended = true;
        SetMouse(mouse, false);
    }
    // host-side: called by the frame loop at the end of each frame.
    public static void EndFrame() {
        buttonBefore = button;
        if (finger != null && finger.ended) finger = null;
        else if (finger != null) { finger.began = false; finger.last = finger.pos; }
    }
    static Input() { Host.OnReset += () => { finger = null; button = buttonBefore = false; mouse = Vector3.zero; }; }
}

public struct Resolution { public int width, height; }

public static class Screen {
    static Screen() { Host.OnReset += () => { width = 1920; height = 1080; }; }
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
    public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
}

// Saves the screen at its current size as a PNG (black: the stand-in draws nothing); as on the phone, the name goes under persistentDataPath.
public static class ScreenCapture {
    public static void CaptureScreenshot(string filename) =>
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
}

// Orthographic only (the stand-in has no perspective): the view is 2*orthographicSize high, aspect times as wide, looking along the transform's forward.
public class Camera : Behaviour {
    public float orthographicSize = 5, nearClipPlane = 0.3f;
    public RenderTexture targetTexture;

    // The first enabled camera on an active object.
    public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled);
    public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
    public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
    public float aspect => (float)pixelWidth / pixelHeight;

    public Ray ScreenPointToRay(Vector3 p) {
        return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
    }
    public Vector3 ScreenToWorldPoint(Vector3 p) {
        float sx = (p.x / pixelWidth * 2 - 1) * orthographicSize * aspect, sy = (p.y / pixelHeight * 2 - 1) * orthographicSize;
        return transform.position + transform.rotation * new Vector3(sx, sy, p.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 w) {
        Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
        return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * pixelWidth, (l.y / orthographicSize + 1) / 2 * pixelHeight, l.z);
    }
    // Nothing is drawn.
    public void Render() { }
}

// Axis-aligned in world space: centred on the transform's position, size scaled by the lossy scale; rotation is ignored.
public class BoxCollider : Component {
    public Vector3 size = Vector3.one;
    internal bool Cast(Ray ray, out float distance) {
        Vector3 s = transform.lossyScale, c = transform.position;
        Vector3 half = new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) / 2;
        float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
        distance = 0;
        for (int i = 0; i < 3; i++) {
            float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(c, i) - Axis(half, i), hi = lo + 2 * Axis(half, i);
            if (MathF.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            tmin = MathF.Max(tmin, MathF.Min(t1, t2)); tmax = MathF.Min(tmax, MathF.Max(t1, t2));
        }
        if (tmin > tmax || tmin < 0) return false; // a ray starting inside a box does not hit it
        distance = tmin;
        return true;
    }
    static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
}

public static class Physics {
    // Nearest collider on an active object along the ray.
    public static bool Raycast(Ray ray, out RaycastHit hit) {
        hit = default;
        bool found = false;
        foreach (BoxCollider c in Object.FindObjectsOfType<BoxCollider>()) {
            if (!c.Cast(ray, out float d)) continue;
            if (found && d >= hit.distance) continue;
            hit = new RaycastHit { point = ray.GetPoint(d), distance = d, transform = c.transform };
            found = true;
        }
        return found;
    }
}

public enum TextureFormat { ARGB32 }
public enum RenderTextureFormat { ARGB32, Default }

public class Texture : Object {
    public int width { get; protected set; }
    public int height { get; protected set; }
}

public class Texture2D : Texture {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
    // Nothing is drawn, so the texture stays blank.
    public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
    public void Apply() { }
    // A real PNG (8-bit RGBA) of the texture's size, blank.
    public byte[] EncodeToPNG() {
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            for (int y = height - 1; y >= 0; y--) {
                z.WriteByte(0);
                z.Write(new byte[width * 4]);
            }
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var ihdr = new byte[13];
        BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 6;
        Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", raw.ToArray()); Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }
    static void BE(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
    static void Chunk(Stream s, string type, byte[] data) {
        var b = new byte[data.Length + 12];
        BE(b, 0, (uint)data.Length);
        for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
        data.CopyTo(b, 8);
        uint crc = 0xFFFFFFFF;
        for (int i = 4; i < 8 + data.Length; i++) {
            crc ^= b[i];
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
        }
        BE(b, 8 + data.Length, ~crc);
        s.Write(b);
    }
}

public class RenderTexture : Texture {
    public static RenderTexture active;
    static RenderTexture() { Host.OnReset += () => active = null; }
    public bool useMipMap;
    public int antiAliasing = 1;
    public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) {
        this.width = width; this.height = height;
    }
}

// A blank placeholder image (only its name is used).
public class Sprite : Object { }

public class MaterialPropertyBlock {
    internal Dictionary<string, float> values = new Dictionary<string, float>();
    public void SetFloat(string name, float value) { values[name] = value; }
    public void SetColor(string name, Color value) { } // nothing is drawn
    public float GetFloat(string name) => values.GetValueOrDefault(name);
}

public class SpriteRenderer : Component {
    public Sprite sprite;
    Dictionary<string, float> block = new Dictionary<string, float>();
    public void GetPropertyBlock(MaterialPropertyBlock p) { p.values = new Dictionary<string, float>(block); }
    public void SetPropertyBlock(MaterialPropertyBlock p) { block = new Dictionary<string, float>(p.values); }
}

// State only: nothing is simulated.
public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
}
}
