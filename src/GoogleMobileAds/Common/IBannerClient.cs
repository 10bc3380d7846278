namespace GoogleMobileAds.Common
{
    using GoogleMobileAds.Api;
    using System;

    // This interface contains the raw code for a banner object.
    internal interface IBannerClient
    {
        // Occurs when an ad is received.
        event EventHandler<EventArgs> OnAdLoaded;

        // Occurs when failed to receive an ad.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Occurs when a click overlay is about to return to the application.
        event EventHandler<EventArgs> OnAdOpening;

        // Occurs when the banner is about to close.
        event EventHandler<EventArgs> OnAdClosed;

        // Occurs when an ad will leave the application.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a BannerView Object on PlatformSupport.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a BannerView Object on PlatformSupport.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Performs an async request for an ad to be shown.
        void LoadAd(AdRequest request);

        // Displays a banner that already loaded an ad.
        void ShowBannerView();

        // Hides a banner that already loaded an ad.
        void HideBannerView();

        // Destroys a BannerView on Platform Support.
        void DestroyBannerView();
    }
}  // namespace GoogleMobileAds.Common
