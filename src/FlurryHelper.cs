/*
 * Thin wrappers over the Flurry Android plugin. A timed event starts as a logEvent call with the
 * timed flag set to true and ends by name with endTimedEvent.
 */
using System.Collections.Generic;

public static class FlurryHelper
{
    public static void StartSession()
    {
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", true, false);
    }

    public static void LogEvent(string evt)
    {
        FlurryAndroid.logEvent(evt);
    }

    public static void LogEvent(string evt, Dictionary<string, string> parameters)
    {
        FlurryAndroid.logEvent(evt, parameters);
    }

    public static void StartTimedEvent(string evt)
    {
        FlurryAndroid.logEvent(evt, true);
    }

    public static void StopTimedEvent(string evt)
    {
        FlurryAndroid.endTimedEvent(evt);
    }
}
