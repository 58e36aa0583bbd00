// Stand-in for the Facebook sign-in service: the player is never logged in.
using System;

public static class FB
{
    public static void Login(string scope, Action<bool> onLoggedIn)
    {
        Console.Error.WriteLine("Facebook: login (" + scope + ") -> not logged in");
        onLoggedIn(false);
    }
}
