// Stand-in for the video ad service's Unity plug-in (SuperAwesome.SAVideoAd); written from the project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SuperAwesome
{
    public static class SAVideoAd
    {
        static readonly HashSet<int> available = new();
        public static readonly List<int> Played = new(); // host-side: placements played, in order
        public static bool TestMode, ParentalGate = true, CloseAtEnd; // host-side: options as set

        static SAVideoAd()
        {
            Host.OnReset += () => { available.Clear(); Played.Clear(); TestMode = CloseAtEnd = false; ParentalGate = true; };
        }

        public static void SetAdAvailable(int placement, bool on) { if (on) available.Add(placement); else available.Remove(placement); } // host-side

        public static void enableTestMode() => TestMode = true;
        public static void disableParentalGate() => ParentalGate = false;
        public static void setOrientationLandscape() { }
        public static void disableBackButton() { }
        public static void disableCloseButton() { }
        public static void enableCloseAtEnd() => CloseAtEnd = true;

        public static bool hasAdAvailable(int placement) => available.Contains(placement);

        /// <summary>
        /// Only records the placement; no ad is shown, unlike the real plug-in, which plays the
        /// video ad.
        /// </summary>
        public static void play(int placement)
        {
            Played.Add(placement);
            Console.WriteLine("[ads] playing placement " + placement);
        }
    }
}
