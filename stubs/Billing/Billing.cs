// Stand-in for the app store's billing service: it offers no products, so nothing is ever paid for.
// Only a test's own call may make the store reachable (Available).
using System;
using System.Collections.Generic;

public static class Billing
{
    public static bool Available;

    public static void Connect(Action<bool> onConnected)
    {
        Console.Error.WriteLine("Billing: connect -> " + (Available ? "connected" : "no store"));
        onConnected(Available);
    }

    public static List<string> GetProducts()
    {
        return new List<string>();
    }
}
