// Stand-in for the phone's media scanner (android.media.MediaScannerConnection); written from the project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace android.media
{
    public class MediaScannerConnection
    {
        public static readonly List<string> Scanned = new(); // host-side: paths scanned, in order

        static MediaScannerConnection() { Host.OnReset += Scanned.Clear; }

        public static void scanFile(object context, string[] paths, string[] mimeTypes, object callback)
        {
            foreach (var p in paths) { Scanned.Add(p); Console.WriteLine("[media scanner] scanned " + p); }
        }
    }
}
