// Stand-in for the phone's screen recorder plug-in (com.milazo.android.ppg.PluginActivity); written from the project's calls.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace com.milazo.android.ppg
{
    public class PluginActivity
    {
        static readonly PluginActivity instance = new PluginActivity();
        static readonly byte[] placeholderVideo = { 0, 0, 0, 20, (byte)'f', (byte)'t', (byte)'y', (byte)'p', (byte)'i', (byte)'s', (byte)'o', (byte)'m', 0, 0, 2, 0, (byte)'m', (byte)'p', (byte)'4', (byte)'1' };
        static int count;
        public static bool Recording { get; private set; } // host-side
        public static string LastRecording { get; private set; } // host-side: file of the last stop

        static PluginActivity() { Host.OnReset += () => { Recording = false; LastRecording = null; count = 0; }; }

        public static PluginActivity getInstance() => instance;

        public void initialisePluginDependencies(AndroidJavaProxy callback)
        {
            Console.WriteLine("[recorder] initialised");
            callback?.Invoke("onSuccess", new object[] { "" });
        }

        public void startNativeRecording() { Recording = true; Console.WriteLine("[recorder] recording"); }

        // Writes a placeholder video under the persistent folder and answers with its path.
        public void stopNativeRecording(AndroidJavaProxy callback)
        {
            if (!Recording) { Fail(callback, "not recording"); return; }
            Recording = false;
            string path = Path.Combine(Application.persistentDataPath, "native_recording_" + ++count + ".mp4");
            // Always writes the same fixed bytes rather than a capture of the screen.
            File.WriteAllBytes(path, placeholderVideo);
            LastRecording = path;
            Console.WriteLine("[recorder] stopped: " + path);
            callback?.Invoke("onSuccess", new object[] { path });
        }

        // Joins numbered frames (pattern like "%d.png" in dir) and the listed audio into output.
        public void processRecordedFrames(string dir, string pattern, string audioList, string output, string fps, AndroidJavaProxy callback)
        {
            var frame = new Regex("^" + Regex.Escape(pattern).Replace("%d", @"\d+") + "$");
            if (!File.Exists(audioList)) { Fail(callback, "no audio list at " + audioList); return; }
            if (!Directory.Exists(dir) || !Directory.EnumerateFiles(dir).Any(f => frame.IsMatch(Path.GetFileName(f)))) { Fail(callback, "no frames " + pattern + " in " + dir); return; }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(output)));
            // Only checks that the audio list and at least one matching frame exist; nothing is
            // encoded, and the same fixed bytes are written.
            File.WriteAllBytes(output, placeholderVideo);
            Console.WriteLine("[recorder] processed frames at " + fps + " fps into " + output);
            callback?.Invoke("onSuccess", new object[] { output });
        }

        static void Fail(AndroidJavaProxy callback, string message)
        {
            Console.WriteLine("[recorder] error: " + message);
            callback?.Invoke("onError", new object[] { message });
        }
    }
}
