/*
 * On Android, fetches Unity's current activity and has its UI thread call the plugin class's
 * static run method with that activity; on other platforms Init returns without doing anything.
 */
using System;
using UnityEngine;

public class TCPlugin {
    public const string Version = "8-1.22";
    private const string pluginClassName = "com.dalbevex.superhottimeshooter.Runable";
    private const string methodName = "run";

    public static void Init() {
        if(Application.platform != RuntimePlatform.Android) {
            return;
        }

        AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject curActivity = activityClass.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaClass pluginClass = new AndroidJavaClass(pluginClassName);
        // Runs later on the UI thread, using the captured class and activity.
        AndroidJavaRunnable runnable  = delegate() {
            pluginClass.CallStatic(methodName, curActivity);
        };

        curActivity.Call("runOnUiThread", runnable);
	}
}
