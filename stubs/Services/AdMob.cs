// Stand-in for Google AdMob rewarded video (GoogleMobileAds.Api); the service is not on this machine.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) => RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
    }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class RewardBasedVideoAd
    {
        public static bool NextLoadFails, NextSkipped;
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // Loading succeeds here unless NextLoadFails was set, unlike AdMob, which requests an
            // ad over the network.
            loaded = !NextLoadFails;
            NextLoadFails = false;
            if (!loaded) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            bool skipped = NextSkipped;
            NextSkipped = false;
            Host.Print("ad: admob");
            AdPlayback.Run(() =>
            {
                // The reward and close events come a frame later, with no ad shown.
                if (!skipped) OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
