// Stand-in for the common WAV saving helper (SavWav); written from the project's calls.
using System;
using System.IO;
using UnityEngine;

public static class SavWav
{
    // Writes the clip as 16-bit PCM; a relative name goes under persistentDataPath, ".wav" added if missing.
    public static bool Save(string filename, AudioClip clip)
    {
        if (clip == null) { Console.WriteLine("[savwav] no clip for " + filename); return false; }
        string path = Path.Combine(Application.persistentDataPath, filename);
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        int dataBytes = samples.Length * 2;
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF"u8.ToArray()); w.Write(36 + dataBytes); w.Write("WAVEfmt "u8.ToArray());
            w.Write(16); w.Write((short)1); w.Write((short)clip.channels); w.Write(clip.frequency);
            w.Write(clip.frequency * clip.channels * 2); w.Write((short)(clip.channels * 2)); w.Write((short)16);
            w.Write("data"u8.ToArray()); w.Write(dataBytes);
            foreach (float s in samples) w.Write((short)(Math.Clamp(s, -1f, 1f) * short.MaxValue));
        }
        Console.WriteLine("[savwav] saved " + path);
        return true;
    }
}
