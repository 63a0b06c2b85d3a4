// Stand-in for the ad network's SDK: it prints each ad it would show. A video completes unless a
// test sets VideoCompletes to false.
using System;

public class SDKManager
{
    public static readonly SDKManager Instance = new SDKManager();

    public bool VideoCompletes = true;

    public void ShowVideo(Action<bool> done, string id)
    {
        Console.WriteLine("Ads: video " + id);
        done(VideoCompletes);
    }

    public void ShowPage(string id)
    {
        Console.WriteLine("Ads: interstitial " + id);
    }
}
