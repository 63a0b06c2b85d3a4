// Stand-in for the ad plug-in's scene component: a rewarded video is printed and always finishes.
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static event Action onVideoAdShowFinished;
    public static event Action onVideoAdShowFailed;
    public static event Action onVideoAdShowSkipped;

    public void ShowVideoAds()
    {
        Console.WriteLine("Ads: rewarded video");
        onVideoAdShowFinished?.Invoke();
    }
}
