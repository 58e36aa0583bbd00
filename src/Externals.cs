/*
 * Forwards a package name to the static RateApp method of an Android Java class, which is created
 * once when this class is first used.
 */
using UnityEngine;

public static class Externals
{
    private static string packageName = "fr.selrolor.UnityTools";
    private static AndroidJavaClass _ExtraUtils = new AndroidJavaClass(packageName + ".ExtraUtils");

    public static void DisplayRateapp(string packageName)
    {
        _ExtraUtils.CallStatic("RateApp", packageName);
    }
}
