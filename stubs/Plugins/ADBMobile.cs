// Stand-in for the analytics service's Unity plug-in (com.adobe.mobile.ADBMobile); written from the project's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adobe.mobile
{
    public static class ADBMobile
    {
        public static readonly List<(string name, Dictionary<string, object> data)> Actions = new(); // host-side: tracked actions, in order
        public static bool Collecting { get; private set; } // host-side: lifecycle data being collected

        static ADBMobile() { Host.OnReset += () => { Actions.Clear(); Collecting = false; }; }

        public static void SetContext() => Console.WriteLine("[analytics] context set");
        public static void CollectLifecycleData() { Collecting = true; Console.WriteLine("[analytics] lifecycle collecting"); }
        public static void PauseCollectingLifecycleData() { Collecting = false; Console.WriteLine("[analytics] lifecycle paused"); }

        /// <summary>
        /// Only records and prints the action, where the real plug-in sends it to the analytics
        /// service.
        /// </summary>
        public static void TrackAction(string name, Dictionary<string, object> data)
        {
            var copy = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
            Actions.Add((name, copy));
            Console.WriteLine("[analytics] action " + name + " {" + string.Join(", ", copy) + "}");
        }
    }
}
