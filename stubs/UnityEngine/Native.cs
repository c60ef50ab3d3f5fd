// Stands in for the engine's native side that plug-in libraries call back: UnitySendMessage.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class UnityPlayerNative
    {
        delegate void SendMessageFn(string obj, string method, string arg);
        static readonly SendMessageFn send = UnitySendMessage; // kept alive while the library holds it

        [DllImport("Plugin")] static extern void SetUnityPlayer(SendMessageFn send, string video);

        // The named active object's SendMessage(method, arg).
        public static void UnitySendMessage(string obj, string method, string arg) => GameObject.Find(obj)?.SendMessage(method, arg);

        // host-side: on app start, the native library "Plugin" gets the engine's UnitySendMessage and the phone's picked video.
        internal static void Start() => SetUnityPlayer(send, Settings.PickedVideo);
    }
}
