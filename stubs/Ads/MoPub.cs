// Stand-in for the MoPub ad network's SDK (banner, interstitial, rewarded video). No ads are shown:
// each request is logged, and a rewarded video counts as watched at once.
using System;
using UnityEngine;

public static class MoPub
{
    public static void ShowBanner()
    {
        Debug.Log("[Ads] show banner");
    }

    public static void HideBanner()
    {
        Debug.Log("[Ads] hide banner");
    }

    public static void ShowInterstitialAd()
    {
        Debug.Log("[Ads] interstitial ad shown");
    }

    /// <summary>Reports the video watched to the end and calls back.</summary>
    public static void ShowRewardedVideo(Action onWatched)
    {
        Debug.Log("[Ads] rewarded video watched");
        onWatched();
    }
}
