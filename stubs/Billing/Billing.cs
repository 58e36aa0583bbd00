// Stand-in for the app store's billing service: it connects, offers a few coin packs and answers every
// purchase unpaid. Only a test's own call may make it answer paid (Pays) or leave the store unreachable
// (Unreachable).
using System;
using System.Collections.Generic;

public static class Billing
{
    public static bool Unreachable;
    public static bool Pays;

    public static void Connect(Action<bool> onConnected)
    {
        Console.Error.WriteLine("Billing: connect -> " + (Unreachable ? "no store" : "connected"));
        onConnected(!Unreachable);
    }

    /// <summary>The product ids the store offers.</summary>
    public static List<string> GetProducts()
    {
        return new List<string> { "ID_SHOP_COINS_PACK_1", "ID_SHOP_COINS_PACK_2", "ID_SHOP_COINS_PACK_3" };
    }

    /// <summary>Asks the store to buy the product; the answer says whether it was paid.</summary>
    public static void Purchase(string productId, Action<bool> onAnswered)
    {
        Console.Error.WriteLine("Billing: purchase " + productId + " -> " + (Pays ? "paid" : "unpaid"));
        onAnswered(Pays);
    }
}
