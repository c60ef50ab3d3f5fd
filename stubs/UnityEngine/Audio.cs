// Stands in for the engine's audio (clips, sources, listener, mixers), the phone's microphone and its permission dialog; nothing is heard.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float[] data;
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool GetData(float[] data, int offsetSamples)
        {
            if (ReferenceEquals(this, Microphone.clip)) Microphone.Fill();
            int start = offsetSamples * channels;
            Array.Copy(this.data, start, data, 0, Math.Max(0, Math.Min(data.Length, this.data.Length - start)));
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            Array.Copy(data, 0, this.data, start, Math.Max(0, Math.Min(data.Length, this.data.Length - start)));
            return true;
        }

        // host-side: decodes a 16-bit PCM WAV (as SavWav writes); null when it is not one.
        public static AudioClip FromWav(byte[] wav, string name)
        {
            if (wav == null || wav.Length < 12 || BitConverter.ToInt32(wav, 0) != 0x46464952 || BitConverter.ToInt32(wav, 8) != 0x45564157) return null;
            int channels = 0, rate = 0, bits = 0, format = 0;
            for (int pos = 12; pos + 8 <= wav.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(wav, pos, 4);
                int size = BitConverter.ToInt32(wav, pos + 4), body = pos + 8;
                if (id == "fmt ")
                {
                    format = BitConverter.ToInt16(wav, body); channels = BitConverter.ToInt16(wav, body + 2);
                    rate = BitConverter.ToInt32(wav, body + 4); bits = BitConverter.ToInt16(wav, body + 14);
                }
                else if (id == "data")
                {
                    if (format != 1 || bits != 16 || channels < 1) return null;
                    int count = (size < 0 || body + size > wav.Length ? wav.Length - body : size) / 2 / channels;
                    var clip = Create(name, count, channels, rate, false);
                    for (int i = 0; i < clip.data.Length; i++) clip.data[i] = BitConverter.ToInt16(wav, body + i * 2) / 32768f;
                    return clip;
                }
                pos = body + size + (size & 1);
            }
            return null;
        }
    }

    // Plays in simulated (unscaled) time: a non-looping clip ends once its length over |pitch| has passed.
    public class AudioSource : Behaviour
    {
        float position, since; // seconds into the clip at the time 'since'
        bool playing, paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Position => paused ? position : position + (Time.realtimeSinceStartup - since) * Math.Abs(pitch);
        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null) return false;
                if (!loop && Position >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play() { playing = clip != null; paused = false; position = 0; since = Time.realtimeSinceStartup; }
        public void Stop() { playing = paused = false; position = 0; }
        public void Pause() { if (isPlaying) { position = Position; paused = true; } }
        public void UnPause() { if (paused) { paused = false; since = Time.realtimeSinceStartup; } }
        void OnDisable() => Stop(); // as in Unity, switching the source or its object off stops it
    }

    public class AudioListener : Behaviour { }

    // The phone's microphone: it hears Settings.MicrophoneWav (silence without one), as much as the simulated time since Start allows.
    public static class Microphone
    {
        internal static AudioClip clip;
        static float[] heard; // mono samples of the WAV
        static int heardRate;
        static bool recording;
        static float start;
        static long filled;
        static Microphone() { Host.OnReset += () => { clip = null; recording = false; }; }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            heard = Array.Empty<float>(); heardRate = frequency;
            string wav = Settings.MicrophoneWav;
            if (!string.IsNullOrEmpty(wav))
            {
                var src = File.Exists(wav) ? AudioClip.FromWav(File.ReadAllBytes(wav), "wav") : null;
                if (src == null) Console.WriteLine("[microphone] no 16-bit WAV at " + wav + ", recording silence");
                else
                {
                    var all = src.data;
                    heard = new float[src.samples]; heardRate = src.frequency;
                    for (int i = 0; i < heard.Length; i++)
                    {
                        for (int c = 0; c < src.channels; c++) heard[i] += all[i * src.channels + c];
                        heard[i] /= src.channels;
                    }
                }
            }
            recording = true; filled = 0; start = Time.realtimeSinceStartup;
            return clip;
        }

        // Copies what the microphone has heard up to now into the clip; the recording stops when the clip is full (the game never loops it).
        internal static void Fill()
        {
            if (!recording || clip.samples == 0) return;
            long total = clip.samples, now = (long)((Time.realtimeSinceStartup - start) * clip.frequency);
            if (now >= total) { now = total; recording = false; }
            for (long i = filled; i < now; i++)
            {
                long j = i * heardRate / clip.frequency;
                clip.data[i] = j < heard.Length ? heard[j] : 0f;
            }
            filled = now;
        }

        // Unity reports 0 once a non-looping recording has stopped at its end.
        public static int GetPosition(string deviceName) { Fill(); return recording ? (int)filled : 0; }
        public static void End(string deviceName) { Fill(); recording = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; } // host-side
        public AudioMixer audioMixer { get; }
    }
}

namespace UnityEngine.Android
{
    // The phone's permission dialog. Unity's player asks for the manifest's permissions (the microphone) at launch,
    // so the user's answer, Settings.MicrophonePermission, holds from the start; a later request gets the same answer.
    public static class Permission
    {
        public const string Microphone = "android.permission.RECORD_AUDIO";

        public static bool HasUserAuthorizedPermission(string permission) => permission == Microphone && Settings.MicrophonePermission;
        public static void RequestUserPermission(string permission) =>
            Console.WriteLine("[permission] " + permission + (Settings.MicrophonePermission ? " granted" : " denied"));
    }
}
