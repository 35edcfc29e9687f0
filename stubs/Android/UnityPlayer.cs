// Stand-in for the Java class com.unity3d.player.UnityPlayer on the device: it holds the app's activity,
// which UnityCallAndroid reaches through AndroidJavaClass/AndroidJavaObject.
using UnityEngine;

namespace Android
{
    public static class UnityPlayer
    {
        public static Activity currentActivity;

        /// <summary>Starts the app's Java side: the activity, known to AndroidJavaClass under its Java name.</summary>
        public static void Install()
        {
            currentActivity = new Activity();
            AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer));
            Engine.FrameEnded -= Activity.Deliver;
            Engine.FrameEnded += Activity.Deliver;
        }
    }
}
