// Stand-in for the phone's Java player class and its activity (com.unity3d.player.UnityPlayer, android.app.Activity, android.content.Context); written from the project's calls.
namespace android.content { public class Context { } }

namespace android.app
{
    public class Activity : android.content.Context
    {
        static readonly android.content.Context application = new android.content.Context();
        public android.content.Context getApplicationContext() => application;
    }
}

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static android.app.Activity currentActivity = new android.app.Activity();
    }
}
