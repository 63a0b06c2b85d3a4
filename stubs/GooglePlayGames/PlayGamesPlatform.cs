// Stand-in for the Google Play Games sign-in service: nobody is ever signed in, and each call is
// printed.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string id)
        {
            Console.WriteLine("PlayGames: leaderboard " + id);
        }
    }
}
