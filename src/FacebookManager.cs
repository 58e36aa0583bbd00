using UnityEngine;

/// <summary>
/// Gives the player free coins, once, for liking the game's page; the like is checked through a Facebook
/// login when the shop opens.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
    public const int FREE_COINS = 1000;

    protected FacebookManager() { }

    public void CheckFacebookLike()
    {
        Player player = GameDataManager.Instance.Player;
        if (player.FreeFacebookCoinsClaimed)
            return;
        FB.Login("user_likes", delegate(bool loggedIn)
        {
            if (!loggedIn)
                return;
            player.Money += FREE_COINS;
            player.FreeFacebookCoinsClaimed = true;
            DataSaver.SavePlayer();
        });
    }
}
