// Stand-in for the Flurry analytics and ads service (Android): sessions and events are written to stderr;
// every ad fetch is answered on the next frame with adNotAvailableForSpaceEvent; showing or removing an ad
// only logs.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FlurryAdPlacement { BOTTOM_CENTER, FULLSCREEN }

public static class FlurryAndroidManager
{
    public static event Action<string> spaceDidReceiveAdEvent;
    public static event Action<string> spaceDidFailToReceiveAdEvent;
    public static event Action<string> adNotAvailableForSpaceEvent;
    public static event Action<string> onAdClosedEvent;
    public static event Action<string> onApplicationExitEvent;
    public static event Action<string> onRenderFailedEvent;
    public static event Action<string> onAdClickedEvent;

    internal static void AdNotAvailable(string space)
    {
        if (adNotAvailableForSpaceEvent != null) adNotAvailableForSpaceEvent(space);
    }
}

public static class FlurryAndroid
{
    static void Log(string message) { Console.Error.WriteLine("Flurry: " + message); }

    public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds) { Log("session started"); }
    public static void logEvent(string eventName) { Log("event " + eventName); }
    public static void logEvent(string eventName, bool isTimed) { Log("event " + eventName + (isTimed ? " (timed)" : "")); }
    public static void logEvent(string eventName, Dictionary<string, string> parameters)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> p in parameters) pairs.Add(p.Key + "=" + p.Value);
        Log("event " + eventName + " {" + string.Join(", ", pairs) + "}");
    }
    public static void endTimedEvent(string eventName) { Log("event ended " + eventName); }

    public static void fetchAdsForSpace(string space, FlurryAdPlacement placement)
    {
        Log("fetch ad " + space + ": no ad");
        // Nothing is requested from Flurry's ad server as the plug-in does: a helper object
        // answers on the next frame that no ad is available, so spaceDidReceiveAdEvent never
        // fires.
        GameObject go = new GameObject("FlurryAdAnswer");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<FlurryAdAnswer>().space = space;
    }
    public static void displayAd(string space, FlurryAdPlacement placement, long timeout) { Log("display ad " + space); }
    public static void removeAd(string space) { Log("remove ad " + space); }
}

/// <summary>Answers an ad fetch on the next frame: no ad.</summary>
public class FlurryAdAnswer : MonoBehaviour
{
    internal string space;

    void Update()
    {
        Destroy(gameObject);
        FlurryAndroidManager.AdNotAvailable(space);
    }
}
