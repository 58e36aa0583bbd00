// Stand-in for the Upsight push and marketing service: every call is written to stderr.
using System;

public static class Upsight
{
    static void Log(string message) { Console.Error.WriteLine("Upsight: " + message); }

    public static void init(string appToken, string appSecret, string gcmProjectNumber) { Log("init"); }
    public static void requestAppOpen() { Log("app open"); }
    public static void registerForPushNotifications() { Log("register for push notifications"); }
    public static void sendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate, object options)
    {
        Log("content request " + placementId);
    }
}
