// Stand-in for Google Mobile Ads' InterstitialAd: written from this project's callers, not from Google's code.
// LoadAd loads at once (reported as an "ad" happening); Show reports an "ad" happening and the ad is closed at once
// (OnAdClosed); a shown ad is used up.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Engine.Report("ad", "interstitial loaded (" + adUnitId + ")");
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Report("ad", "interstitial");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
