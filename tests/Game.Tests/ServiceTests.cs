/*
 * Runs the shop, a paid coin pack and the interstitial loading path through the game's own service
 * code. The Billing flags choose how the store answers. Each flag is set only around the steps
 * that need it and cleared in a finally block, because the flags are static and would otherwise
 * carry over into later tests in the same process.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's service code on its stand-ins: the shop, the free Facebook coins, the interstitial ad.</summary>
public class ServiceTests
{
    [Fact]
    public void WithNoStoreTheShopOpensEmptyWithAFailureNotice()
    {
        Billing.Unreachable = true;
        try
        {
            Play.ToMainMenu();
            Play.Do("click ShopButton", "run 5");
            Assert.NotNull(GameObject.Find("ShopPanel"));
            string screen = Play.Do("show");
            Assert.Contains("NotificationManager/Notification: " + Play.T("SHOP_FAIL_TITLE") + " / " + Play.T("SHOP_FAIL_DESCRIPTION"), screen);
            // With the store unreachable, the failure notice shows and no product row is built.
            Assert.DoesNotContain("ShopProduct", screen);
            Assert.False(GameDataManager.Instance.Player.FreeFacebookCoinsClaimed);
        }
        finally
        {
            Billing.Unreachable = false;
        }
    }

    [Fact]
    public void APackTheStoreLeavesUnpaidGrantsNothingAndSaysSo()
    {
        Play.ToMainMenu();
        Play.Do("click ShopButton", "run 5");
        Assert.DoesNotContain(Play.T("SHOP_FAIL_DESCRIPTION"), Play.Do("show"));
        // The row layout is recorded, the shop is closed and reopened, and the layout must match,
        // so reopening does not shift or stack the rows.
        Vector3[] rows = RowPositions();
        Play.Do("click BackButton", "run 5", "click ShopButton", "run 5");
        Assert.Equal(rows, RowPositions());
        // Billing.Pays is left false here, so the store leaves the pack unpaid. The result must be
        // a failure notice, no coins and no counted purchase.
        Play.Do("click " + Play.T("ID_SHOP_COINS_PACK_2"), "run 5");
        Assert.Contains("NotificationManager/Notification: " + Play.T("SHOP_FAIL_TITLE") + " / " + Play.T("SHOP_FAIL_DESCRIPTION"), Play.Do("show"));
        Assert.Equal(0, GameDataManager.Instance.Player.Money);
        Assert.Equal(0, FlurryStatistics.Instance.InAppBoughtCount);
    }

    static Vector3[] RowPositions()
    {
        // Reads the local position of each direct child of the shop grid, in child order.
        return Object.FindObjectOfType<ShopPanel>().Grid.transform.Cast<Transform>().Select(row => row.localPosition).ToArray();
    }

    [Fact]
    public void APaidPackAddsItsCoinsAndTheNextUpgradeIsTheFirstAfterThePurchase()
    {
        Billing.Pays = true;
        try
        {
            Play.ToTour();
            // The pack is found by its localized name, so the command matches the label as the
            // player sees it.
            Play.Do("click ShopButton", "run 5", "click " + Play.T("ID_SHOP_COINS_PACK_1"), "run 5");
        }
        finally
        {
            Billing.Pays = false;
        }
        // The player starts with 0 money, so the pack alone accounts for the 5000. The save holds
        // that value as the string "5000".
        Assert.Equal(5000, GameDataManager.Instance.Player.Money);
        Assert.Equal(1, FlurryStatistics.Instance.InAppBoughtCount);
        Assert.True(FlurryStatistics.Instance.IAPBought);
        Assert.Contains("\"Money\":\"5000\"", DataLoader.LoadData("PlayerInfo"));

        Play.Do("click BackButton", "run 5");
        Play.ToBikes();
        Play.Do("click WHEEL", "run 40", "click BuyButton", "run 5", "click ConfirmBuyButton", "run 60");
        // The wheel's level-2 buy is the first upgrade after the purchase. Recording it also
        // clears the IAPBought flag.
        Assert.Equal("wheel_2", FlurryStatistics.Instance.FirstUpgardeAfterIAP);
        Assert.False(FlurryStatistics.Instance.IAPBought);
    }

    [Fact]
    public void TheInterstitialPathLetsTheNextSceneThroughWhenNoAdComes()
    {
        Play.ToTour();
        // The flags send the Loading scene on to Tour with an interstitial asked for. With no ad
        // arriving, 60 steps must be enough to reach Tour and clear the flag.
        Globals.DISPLAY_INTERSTICIAL = true;
        Globals.SCENE_TO_LOAD = "Tour";
        SceneRedirector.LoadScene("Loading");
        Play.Do("run 5");
        Assert.Equal("Loading", Play.Scene);
        Play.Do("run 60");
        Assert.Equal("Tour", Play.Scene);
        Assert.False(Globals.DISPLAY_INTERSTICIAL);
    }
}
