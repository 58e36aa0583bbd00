// Stand-in for the app store's billing service: it offers no products and answers every request unpaid.
// Only a test's own call may make the store reachable (Available); a purchase is still never paid.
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

    public static void Purchase(string productId, Action<bool> onPurchased)
    {
        Console.Error.WriteLine("Billing: purchase " + productId + " -> unpaid");
        onPurchased(false);
    }
}
