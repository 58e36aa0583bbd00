using UnityEngine;
using Xunit;

/// <summary>The game's service code on its stand-ins: the shop, the free Facebook coins, the interstitial ad.</summary>
public class ServiceTests
{
    [Fact]
    public void WithNoStoreTheShopOpensWithAFailureNoticeAndGrantsNothing()
    {
        Play.ToMainMenu();
        Play.Do("click ShopButton", "run 5");
        Assert.NotNull(GameObject.Find("ShopPanel"));
        Assert.Contains("NotificationManager/Notification: SHOP_FAIL_TITLE / SHOP_FAIL_DESCRIPTION", Play.Do("show"));
        Assert.Equal(0, GameDataManager.Instance.Player.Money);
        Assert.False(GameDataManager.Instance.Player.FreeFacebookCoinsClaimed);
    }

    [Fact]
    public void AReachableStoreThatAnswersUnpaidStillGrantsNothing()
    {
        Billing.Available = true;
        try
        {
            Play.ToMainMenu();
            Play.Do("click ShopButton", "run 5");
            Assert.False(InAppManager.Instance.ConnectionFailed);
            Assert.DoesNotContain("SHOP_FAIL", Play.Do("show"));
            Assert.Equal(0, GameDataManager.Instance.Player.Money);
        }
        finally
        {
            Billing.Available = false;
        }
    }

    [Fact]
    public void TheInterstitialPathLetsTheNextSceneThroughWhenNoAdComes()
    {
        Play.ToTour();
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
