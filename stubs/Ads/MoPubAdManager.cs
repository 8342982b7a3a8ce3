// Stand-in for the ad network's manager component (banners, interstitials, rewarded videos). No ads
// are shown: each request is logged, and a rewarded video counts as watched at once.
using System;
using UnityEngine;

public class MoPubAdManager : MonoBehaviour
{
    public static MoPubAdManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void ShowBanner()
    {
        Debug.Log("[Ads] show banner");
    }

    public void HideBanner()
    {
        Debug.Log("[Ads] hide banner");
    }

    public void ShowInterstitialAd()
    {
        Debug.Log("[Ads] interstitial ad shown");
    }

    /// <summary>Reports the video watched to the end and calls back with the reward.</summary>
    public void ShowRewardedVideo(Action onWatched)
    {
        Debug.Log("[Ads] rewarded video watched");
        onWatched();
    }
}
