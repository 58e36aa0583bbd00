using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the app store: Init connects to the store's billing service; ConnectionFailed
/// tells the shop when it could not. Products lists the coin packs the store offers, and Purchase asks
/// the store for one: a paid pack adds its coins to the player's money.
/// </summary>
public class InAppManager : Singleton<InAppManager>
{
    public bool ConnectionFailed;
    public List<string> Products = new List<string>();

    /// <summary>The coins each pack of the store gives.</summary>
    public static readonly Dictionary<string, int> CoinPacks = new Dictionary<string, int>
    {
        { "ID_SHOP_COINS_PACK_1", 5000 },
        { "ID_SHOP_COINS_PACK_2", 15000 },
        { "ID_SHOP_COINS_PACK_3", 40000 }
    };

    protected InAppManager() { }

    public void Init()
    {
        Billing.Connect(delegate(bool connected)
        {
            ConnectionFailed = !connected;
            Products = connected ? Billing.GetProducts().FindAll(p => CoinPacks.ContainsKey(p)) : new List<string>();
        });
    }

    /// <summary>
    /// Buys the pack: when the store answers paid, its coins go to the player, the purchase is counted
    /// and the player saved; otherwise nothing is granted and the player is told.
    /// </summary>
    public void Purchase(string product)
    {
        Billing.Purchase(product, delegate(bool paid)
        {
            if (!paid)
            {
                Singleton<NotificationManager>.Instance.ShowNotificationFailure(Localization.Localize("SHOP_FAIL_TITLE"), Localization.Localize("SHOP_FAIL_DESCRIPTION"));
                return;
            }
            Singleton<GameDataManager>.Instance.Player.Money += CoinPacks[product];
            Singleton<FlurryStatistics>.Instance.InAppBoughtCount++;
            Singleton<FlurryStatistics>.Instance.IAPBought = true;
            Singleton<SoundManager>.Instance.PlaySound("CASH");
            DataSaver.SavePlayer();
        });
    }
}
