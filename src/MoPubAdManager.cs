// The game's own ad manager: it decides when an interstitial is due and counts the ads seen in the
// save. Showing the ads is the ad network's part (MoPub, stubs/Ads).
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
        MoPub.ShowBanner();
    }

    public void HideBanner()
    {
        MoPub.HideBanner();
    }

    /// <summary>Shows an interstitial once every InterstitialInterval games started.</summary>
    public void ShowInterstitialAd()
    {
        if (PlayerInfo.Instance.GetInterstitialGameStartCount() < PlayerInfo.Instance.InterstitialInterval)
            return;

        MoPub.ShowInterstitialAd();
        PlayerInfo.Instance.myData.showInterstitialCount++;
        PlayerInfo.Instance.InterstitialGameStartCountReset();
        PlayerInfo.Instance.SaveData();
    }

    /// <summary>Counts the watched video, then calls back with the reward.</summary>
    public void ShowRewardedVideo(Action onWatched)
    {
        MoPub.ShowRewardedVideo(() =>
        {
            PlayerInfo.Instance.myData.showRewardVideoCount++;
            if (!PlayerInfo.Instance.myData.isHaveDoneRewardAds)
            {
                PlayerInfo.Instance.myData.isHaveDoneRewardAds = true;
                // The other order of IapManager's event: a purchase first, then a video.
                if (PlayerInfo.Instance.myData.isHaveDoneInapp)
                {
                    Startup.Instance.SendEvent("IAPRV", "0");
                    FaceBookManager.Instance.LogEvent("IAPRV", 0);
                }
            }
            PlayerInfo.Instance.SaveData();
            onWatched();
        });
    }
}
