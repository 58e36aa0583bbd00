// Stand-in for the Google Play Games sign-in service: the platform activates but never signs in.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        public static void Activate() { Social.Active = new PlayGamesPlatform(); }

        public void Authenticate(Action<bool> callback, bool silent) { localUser.Authenticate(callback); }
        public bool IsAuthenticated() { return false; }
        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("PlayGames.ShowLeaderboardUI " + leaderboardId + ": not signed in"); }
    }
}
