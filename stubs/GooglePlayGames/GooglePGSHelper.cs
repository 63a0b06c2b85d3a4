// Stand-in for the game's Google Play Games sign-in helper: nobody is ever signed in, so the
// after-login flags stay set and the cloud save is only printed.
using System;

public static class GooglePGSHelper
{
    public static bool ShowLeaderboardAfterLogin;
    public static bool SaveAfterLogin;

    public static void Initialise()
    {
    }

    public static void CloudSynchronise(bool load)
    {
        Console.WriteLine("PlayGames: cloud synchronise, load " + load);
    }
}
